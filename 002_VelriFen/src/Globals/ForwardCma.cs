/*
 * Wraps a message for delivery to another process, copying its type and origin and carrying the
 * whole message as the payload.
 */
using VelriFen.WorkFlow;
using VelriFen.ControllerFrame.MemUIRefEx;

namespace VelriFen.Globals
{
    /// <summary>
    /// 转给别的进程（控件表的ServerProcessName）的消息：原消息放在paramObj，目的进程名放在to
    /// </summary>
    public class ForwardCma
    {
        /// <summary>
        /// Must be set before MakeCMsg is called.
        /// </summary>
        public CMsg msg;

        public CMsg MakeCMsg()
        {
            CMsg m = new CMsg();
            m.type = msg.type;
            m.from = msg.from;
            m.paramObj = msg;
            MemChangedMsg mMsg = msg as MemChangedMsg;
            if (mMsg != null && mMsg.ctrlDic != null)
            {
                // Only memory-change messages with a control table get a destination here.
                m.to = mMsg.ctrlDic["ServerProcessName"];
            }
            return m;
        }
    }
}
