/*
 * Drives a Label as a three-value switch of "0", "1" and "2". Each memory-change message is
 * recorded as the note, and MemChangedControl then sets the text from the old value in the control
 * dictionary and the note's new value.
 */
using System.Windows.Forms;
using System.Collections;
using VelriFen.WorkFlow;
using VelriFen.Globals;
using VelriFen.ControllerFrame.MemUIRefEx;

namespace VelriFen.ControllerFrame.Controllers
{
    public class LabelViewSwitchCon : MemChangedCon
    {
        public override void AddUIEle(object ctrl, System.Collections.Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            // The cycle in MemChangedControl assumes the label starts at "0".
            GM.ThrowOnFalse((ctrl as Label).Text == "0");
        }

        public override void MsgHandlerBody(CMsg msg)
        {
            // 内存变化消息的附注（没有时以地址的新值做成）先记下，切换时要看新值
            MemChangedMsg mMsg = msg as MemChangedMsg;
            if (mMsg != null && mMsg.ctrlDic != null)
            {
                AddRecord(msg.note ?? MemberMsgNote.FromCtrlDic(mMsg.ctrlDic, msg.from));
            }
            base.MsgHandlerBody(msg);
        }

        protected override void MemChangedControl(object ctrl, System.Collections.Hashtable ctrlDic)
        {
            Label label = ctrl as Label;
            // With no recorded note the label is left as it is.
            if (label != null && note != null)
            {
                // A GetOldValInCtrl result of "0" gives "1". A result of "1" with NewVal "0" gives
                // "2". Anything else, such as "1" with "5", resets the label to "0".
                if(GetOldValInCtrl(ctrlDic) == "0")
                    label.Text = "1";
                else if(GetOldValInCtrl(ctrlDic) == "1"&&(note as MemberMsgNote).NewVal == "0")
                    label.Text = "2";
                else
                    label.Text = "0";
            }
        }
    }
}
