using System.Windows.Forms;

namespace VelriFen.Globals
{
    /// <summary>
    /// 窗体各控件共用的提示
    /// </summary>
    public class ToolTipContainer : ToolTip
    {
    }
}
