/*
 * Delivers a message down a control tree. BroadcastMsg records the sender in msg.from, then walks
 * the sender's own form. A sender that is not on a form hands the message to MainStream instead,
 * which walks all open forms back through HandOn.
 */
using System.Windows.Forms;

using VelriFen.WorkFlow;

namespace VelriFen.Globals
{
    /// <summary>
    /// 控件之间的消息传递关系：控件发出的消息传给同一窗体中的其他消息处理者；
    /// 不在窗体上的发送者的消息交给主消息流广播
    /// </summary>
    public class TransRelController
    {
        private static readonly TransRelController instance = new TransRelController();

        public static TransRelController Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// 以ctrl为发送者广播消息
        /// </summary>
        public void BroadcastMsg(object ctrl, CMsg msg)
        {
            msg.from = ctrl;
            Form form = ctrl is Control ? ((Control)ctrl).FindForm() : null;
            if (form == null)
            {
                MainStream.Instance.BroadcastMsg(msg);
            }
            else
            {
                HandOn(form, msg);
            }
        }

        /// <summary>
        /// 把消息交给ctrl及其子控件中的消息处理者，发送者除外
        /// </summary>
        internal void HandOn(Control ctrl, CMsg msg)
        {
            IMsgHandler handler = ctrl as IMsgHandler;
            // The sender is skipped, but its children are still visited below, so handlers nested
            // inside the sender do receive the message.
            if (handler != null && !ctrl.Equals(msg.from))
            {
                handler.MsgHandler(msg);
            }
            foreach (Control child in ctrl.Controls)
            {
                HandOn(child, msg);
            }
        }
    }
}
