using System.Windows.Forms;

namespace VelriFen.Real_Mem_Ctrl
{
    /// <summary>
    /// 消息列表：与内存之间没有Mem->View、View->Mem的交互，不占内存段
    /// </summary>
    public class MessageList : ListView
    {
    }
}
