/*
 * Defines package type bytes, all from 0xF0 upward, and a global message exit. GlobalRef.AddMsg
 * builds a message from a code and a parameter. If a broadcaster is set, it either broadcasts the
 * message at once or adds it for later; with no broadcaster set, the message is dropped.
 */
using VelriFen.WorkFlow;

namespace VelriFen.NetWork
{
    /// <summary>
    /// DCCCientSyncDispather 用的包类型(ProtocalBag.MsgType)
    /// </summary>
    public static class WXUCommand
    {
        /// <summary>服务器已收到(内容为空)</summary>
        public const byte RD = 0xF0;
        public const byte COMMAND_ERROR = 0xF1;
        public const byte MACINFOMATION = 0xF2;
        public const byte COMMANDFASTFUC = 0xF3;
        public const byte DATARECORDFILES = 0xF4;
        public const byte DATARECFILEDATAS = 0xF5;
    }

    /// <summary>
    /// 全局消息出口: AddMsg 把消息码交给 msgBroadcastor(立即广播或稍后广播)
    /// </summary>
    public class GlobalRef
    {
        public static GlobalRef globalRef = new GlobalRef();
        public IMsgBroadCastor msgBroadcastor;

        public void AddMsg(int msgCode, object para = null, bool bBroadcastNow = false)
        {
            if (msgBroadcastor == null) return;
            CMsg msg = new CMsg(msgCode, para, null);
            if (bBroadcastNow) msgBroadcastor.BroadcastMsg(msg);
            else msgBroadcastor.AddMsg(msg);
        }
    }
}
