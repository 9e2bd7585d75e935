/*
 * Declares one interface whose single member, MimicClick, takes no arguments and returns nothing.
 */
namespace VelriFen.UCs.Inteface
{
    /// <summary>
    /// 可用程序模拟用户点击的控件
    /// </summary>
    public interface IMimicClick
    {
        void MimicClick();
    }
}
