using System.Collections.Generic;

namespace VelriFen.NetWork
{
    /// <summary>
    /// 网络工作流之间、以及发给界面的消息码(CMsg.msg)
    /// </summary>
    public static class MsgCommonWithNet
    {
        public const int CONNECT_SQL_OK = 0x1001;
        /// <summary>已连上服务器, wParam 为连接信息(IP:端口)</summary>
        public const int LINK_OK = 0x1002;
        public const int DISCONNECTED = 0x1003;
        public const int LOGINED_OK = 0x1004;
        /// <summary>收到服务器的数据包, lParam 为 ProtocalBagsPara</summary>
        public const int RECEIVED_PROTOCAL_BAGS = 0x1005;
        /// <summary>逐个交给界面处理的数据包, wParam 为 ProtocalBag</summary>
        public const int MSG_PROCESS_PROTOCAL_BAG = 0x1006;
    }

    /// <summary>
    /// RECEIVED_PROTOCAL_BAGS 消息的参数
    /// </summary>
    public class ProtocalBagsPara
    {
        public List<ProtocalBag> bags;
    }
}
