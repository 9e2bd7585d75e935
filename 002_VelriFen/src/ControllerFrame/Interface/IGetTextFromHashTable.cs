/*
 * Contracts for turning a control's table into display text and for formatting a value's text.
 */
using System.Collections;

namespace VelriFen.ControllerFrame.Interface
{
    /// <summary>
    /// 由控件表给出显示文字
    /// </summary>
    public interface IGetTextFromHashTable
    {
        string GetTextFromCtrlDic(Hashtable ctrlDic);
    }

    /// <summary>
    /// 控件表中"&lt;控制器类名&gt;Format"项：把值的文字格式化成显示的文字
    /// </summary>
    public interface IGetFormatHandler
    {
        object FormatHandler(string value);
    }
}
