/*
 * Extends the check-box binding so the text is red while checked and uses the system text colour
 * otherwise. The colour is refreshed after both memory-driven updates and user clicks.
 */
using System;
using System.Collections;

using System.Drawing;
using System.Windows.Forms;

namespace VelriFen.ControllerFrame.Controllers
{ 
    /// <summary>
    /// 包含对某个Bit位的操作。不过作为CommonClass中的类，还是减少耦合较好，如需包含情景使用ClientGwController类。
    /// </summary>
    public class CheckBoxSelRed : CheckBoxCon
    {
       

        protected override void MemChangedControl(object ctrl, Hashtable ctrlDic)
        {
            base.MemChangedControl(ctrl, ctrlDic);
            if (ctrl is CheckBox)
            {
                AfterChkChanged(ctrl);
            }
        }

        /// <summary>
        /// 写入地址后按选中与否改字色
        /// </summary>
        protected override void CheckBoxCon_CheckedChanged(object sender, EventArgs e)
        {
            base.CheckBoxCon_CheckedChanged(sender, e);
            // This runs even when the base handler returned early for bLoading or a read-only
            // restore, so the colour always follows the current Checked state.
            AfterChkChanged(sender);
        }
        /// <summary>
        /// 选中时红字，否则为默认的字色
        /// </summary>
        protected virtual void AfterChkChanged(object chkBox)
        {
            CheckBox chk = (CheckBox)chkBox;
            chk.ForeColor = chk.Checked ? Color.Red : SystemColors.ControlText;
        }

    }
}
