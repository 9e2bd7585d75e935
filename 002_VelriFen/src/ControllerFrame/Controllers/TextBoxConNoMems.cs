/*
 * Makes a read-only TextBox editable only while it has focus, and publishes the box being edited
 * in the common dictionary under cCurSwitchTextBoxCon. GotFocus opens editing and sets that entry.
 * LostFocus, or Return through KeyPress, closes editing, clears the entry and recolors the boxes.
 * Incoming messages are only recorded as notes.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using VelriFen.WorkFlow;
using VelriFen.Globals;

namespace VelriFen.ControllerFrame.Controllers
{
    public class TextBoxConNoMems : ControllerBase
    {
        public override void AddUIEle(object ctrl, System.Collections.Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            AddTips(control as TextBox, "用于获取键盘输入所在级机的IP！");
            (ctrl as TextBox).KeyPress += new KeyPressEventHandler(TextBoxCon_KeyPress);
            (ctrl as TextBox).LostFocus += new EventHandler(TextBoxCon_LostFocus);
            // The box must start read-only, since only GotFocus lifts that.
            GM.ThrowOnFalse((ctrl as TextBox).ReadOnly);
            (ctrl as TextBox).GotFocus += new EventHandler(TextBoxCon_GotFocus);
        }

        public override void RemoveUIEle(object ctrl)
        {
            (ctrl as TextBox).KeyPress -= new KeyPressEventHandler(TextBoxCon_KeyPress);
            (ctrl as TextBox).LostFocus -= new EventHandler(TextBoxCon_LostFocus);
            (ctrl as TextBox).GotFocus -= new EventHandler(TextBoxCon_GotFocus);
            base.RemoveUIEle(ctrl);
        }

        protected virtual void TextBoxCon_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                // Return ends editing as if focus were lost, though focus itself stays put.
                // Blanking KeyChar and setting Handled keep the key out of the text.
                TextBoxCon_LostFocus(sender, null);
                e.KeyChar = (char)0;
                e.Handled = true;
            }
        }

        protected virtual void TextBoxCon_LostFocus(object sender, EventArgs e)
        {
            (sender as TextBox).ReadOnly = true;
            GM.RefCommonDic()[MemoryTable.cCurSwitchTextBoxCon] = null;
            // The controller's own box first goes light blue with TabIndex 1. The box that lost
            // focus then ends light green with TabIndex 0, so when that is the own box, this step
            // is overwritten.
            control.BackColor = GM.GetLightBlue();
            control.TabIndex = 1;
            if (sender != control)
            {
                (sender as Control).TabIndex = 0;
                (sender as Control).BackColor = GM.GetLightGreen();
            }
            else
            {
                control.TabIndex = 0;
                control.BackColor = GM.GetLightGreen();
            }
        }

        protected virtual void TextBoxCon_GotFocus(object sender, EventArgs e)
        {
            (sender as TextBox).ReadOnly = false;
            GM.RefCommonDic()[MemoryTable.cCurSwitchTextBoxCon] = sender as TextBox;
        }

        public override void MsgHandlerBody(CMsg msg)
        {
            AddRecord(msg.note);
        }
    }
}
