/*
 * Lists the icon kinds a message box can show, starting with None.
 */
namespace VelriFen.Frms
{
    /// <summary>
    /// 消息框图标种类（CusMsgBox.SetIcon）
    /// </summary>
    public enum XMessageBoxIcon
    {
        None,
        Error,
        Information,
        Question,
        Warning
    }
}
