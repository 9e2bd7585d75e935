/*
 * Routes messages on the UI side, through one shared static instance. OnMsgHandler runs a
 * handler's body on the thread that owns it when the handler is a control. BroadcastMsg walks
 * every open form through TransRelController.HandOn, which skips the sender.
 */
using System;
using System.Windows.Forms;

using VelriFen.WorkFlow;

namespace VelriFen.Globals
{
    /// <summary>
    /// 程序的主消息流（界面线程）：消息处理体在处理者的界面线程上执行；
    /// 广播的消息送到所有打开窗体中的消息处理者
    /// </summary>
    public class MainStream
    {
        private static readonly MainStream instance = new MainStream();

        public static MainStream Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// 在处理者所属的界面线程上执行它的消息处理体
        /// </summary>
        public void OnMsgHandler(IMsgHandler handler, CMsg msg)
        {
            Control ctrl = handler as Control;
            if (ctrl != null && ctrl.InvokeRequired)
            {
                // Invoke blocks until the body has run on the UI thread, so the caller continues
                // only after handling has finished.
                ctrl.Invoke(new Action<CMsg>(handler.MsgHandlerBody), msg);
            }
            else
            {
                handler.MsgHandlerBody(msg);
            }
        }

        /// <summary>
        /// 把消息送给所有打开窗体（含其子控件）中的消息处理者，发送者除外
        /// </summary>
        public void BroadcastMsg(CMsg msg)
        {
            // Copying OpenForms first means a handler that opens or closes a form does not disturb
            // the loop.
            foreach (Form form in new System.Collections.ArrayList(Application.OpenForms))
            {
                TransRelController.Instance.HandOn(form, msg);
            }
        }
    }
}
