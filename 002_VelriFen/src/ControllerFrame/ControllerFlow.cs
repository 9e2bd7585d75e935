/*
 * Queues messages for a flow and passes them on to its root control. AddMsg only stores a message.
 * The parameterless BroadcastMsg drains the queue and hands each message, in order, to CtrlRoot. A
 * root that is not an IMsgBroadCastor gets nothing, and the message is lost.
 */
using System.Windows.Forms;
using VelriFen.WorkFlow;

namespace VelriFen.ControllerFrame
{
    /// <summary>
    /// 控制器所属的流程（ControllerBase.ParentFlow）：模块号ModCode（InfoDics按它取控件表），
    /// 所管的控件树CtrlRoot（通常是窗体）。AddMsg先存下消息，BroadcastMsg()再把存下的消息
    /// 依次交给CtrlRoot（它是IMsgBroadCastor时，如FrmBaseController）
    /// </summary>
    public class ControllerFlow : IMsgBroadCastor
    {
        public object ModCode;
        public Control CtrlRoot;
        /// <summary>
        /// The queue is thread-safe, so AddMsg may be called from worker threads while the draining
        /// happens elsewhere.
        /// </summary>
        protected CThreadSafeQueue<CMsg> msgs = new CThreadSafeQueue<CMsg>();

        public void AddMsg(CMsg msg)
        {
            msgs.Enqueue(msg);
        }

        public void BroadcastMsg(CMsg msg)
        {
            IMsgBroadCastor root = CtrlRoot as IMsgBroadCastor;
            if (root != null)
            {
                root.BroadcastMsg(msg);
            }
        }

        public void BroadcastMsg()
        {
            CMsg msg;
            // The loop drains until the queue is empty, including messages added while it runs.
            while (msgs.TryDequeue(out msg))
            {
                BroadcastMsg(msg);
            }
        }
    }
}
