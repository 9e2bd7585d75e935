/*
 * Layout form that records the object currently selected as the layout target.
 */
using System.Windows.Forms;

namespace VelriFen.UCs
{
    /// <summary>
    /// 布局窗体：targetOBJ为当前布局的目标（点击UCBorderClrPannel时选中它）
    /// </summary>
    public class FormLayoutCons : Form
    {
        public object targetOBJ;
    }
}
