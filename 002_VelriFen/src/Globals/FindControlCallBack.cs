using System.Windows.Forms;

namespace VelriFen.Globals
{
    /// <summary>
    /// 枚举控件时对每个找到的控件的回调
    /// </summary>
    public delegate void FindControlCallBack(Control ctrl);
}
