/*
 * Connects the bus to the UI. A memory-changed message that names its source control, through
 * SingleCtrl or keepCtrls, is forwarded to the other controllers, and that is how the bus receives
 * writes. Every message still goes through base handling. ShowMems and ShowLink are called from
 * the bus thread and run their work on the main form's thread.
 */
using System.Collections;
using System.Collections.Generic;

using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.MemUIRefEx;
using VelriFen.WorkFlow;

namespace VelriFen.ModbusBus
{
    /// <summary>
    /// 总线（CModbusBus）的控制器：控件改了的寄存器（带着发出变化的控件的内存变化消息）转给总线
    /// （MsgToOtherController）写往控制器；总线读到的变化在界面线程经内存变化消息刷新控件；
    /// 所绑定的控件（标签）显示链接状态
    /// </summary>
    public class ModbusBusCon : ControllerBase
    {
        public override void MsgHandlerBody(CMsg msg)
        {
            MemChangedMsg mMsg = msg as MemChangedMsg;
            if (mMsg != null && (mMsg.SingleCtrl != null || mMsg.keepCtrls != null))
            {
                BroadMsgToOtherControllers(mMsg);
            }
            base.MsgHandlerBody(msg);
        }

        public void ShowMems(List<Hashtable> ctrlDics)
        {
            InvokeWaitCallBackOnMainForm(delegate(object o)
            {
                foreach (Hashtable ctrlDic in ctrlDics)
                {
                    // Each table is cloned, so every message gets its own copy of the control
                    // table.
                    SendMemChangeMsg((Hashtable)ctrlDic.Clone(), (object)null);
                }
            }, null);
        }

        public void ShowLink(CModbusBus bus)
        {
            InvokeWaitCallBackOnMainForm(delegate(object o)
            {
                if (control != null)
                {
                    control.Text = bus.LinkName + (bus.Linked ? ": linked" : ": link lost");
                }
            }, null);
        }
    }
}
