/*
 * Checks or unchecks, from one Button or CheckBox, the check boxes collected from a panel that is
 * looked up by a name prefix in a panel dictionary. A Button switches between select-all and
 * cancel-all by its text. A CheckBox copies its own state to all of the collected boxes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Collections;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.Globals;

namespace VelriFen.ControllerFrame.MemBaseEx.ControllersLocal
{
    public class SelAllOrCancelAllMsg : ControlClickCon
    {
        /// <summary>
        /// Prefix-to-Panel table read from cBtnPanelDic in AddUIEle and reused on every click.
        /// </summary>
        private Hashtable htBtnPanels;
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            GM.ThrowOnFalse(ctrl is Button || ctrl is CheckBox);
            GM.ThrowOnFalse(ctrlDic.ContainsKey(MemoryTable.cNamesPrefix));
            GM.ThrowOnFalse(ctrlDic.ContainsKey(MemoryTable.cBtnPanelDic));
            string strPrefix = ctrlDic[MemoryTable.cNamesPrefix] as string;
            GM.ThrowOnFalse(!string.IsNullOrWhiteSpace(strPrefix));
            // A prefix with no Panel fails here, at setup, rather than on the first click.
            GM.RefGetFromProOrField(ctrlDic, MemoryTable.cBtnPanelDic, out htBtnPanels);
            GM.ThrowOnFalse(htBtnPanels.ContainsKey(strPrefix) && htBtnPanels[strPrefix] is Panel);
        }

        private List<CheckBox> GetChkBox(object sender)
        {
            GM.ThrowOnFalse(sender is Button || sender is CheckBox);
            GM.ThrowOnFalse(control is Button || control is CheckBox);
            GM.ThrowOnFalse(htBusiVars.ContainsKey(MemoryTable.cNamesPrefix));
            string strPrefix = htBusiVars[MemoryTable.cNamesPrefix] as string;
            GM.ThrowOnFalse(!string.IsNullOrWhiteSpace(strPrefix));
            GM.ThrowOnFalse(htBtnPanels.ContainsKey(strPrefix) && htBtnPanels[strPrefix] is Panel);
            Panel panel = htBtnPanels[strPrefix] as Panel;
            List<CheckBox> chkBoxes = new List<CheckBox>();
            // Direct CheckBox children count, and so does the first control of each child Panel
            // when it is a CheckBox. Deeper nesting and other controls are skipped. A child Panel
            // must hold at least one control.
            foreach (var t in panel.Controls)
            {
                if (t is CheckBox)
                {
                    chkBoxes.Add(t as CheckBox);
                    continue;
                }
                Panel p = t as Panel;
                if (p == null)
                    continue;
                if (p.Controls[0] is CheckBox)
                {
                    // The clicking control must not be one of the collected check boxes.
                    GM.ThrowOnFalse(p.Controls[0] != control);
                    chkBoxes.Add(p.Controls[0] as CheckBox);
                }
            }
            return chkBoxes;
        }
        public override void ControlClickCon_Click(object sender, EventArgs e)
        {
            List<CheckBox> chkBoxes = GetChkBox(sender);
            if (sender is Button)    
            {
                Button btn = sender as Button;
                // Text without "取消全选" means select all. "全选" checks every box and becomes "取消全选",
                // and the next click unchecks them and turns it back into "全选".
                bool bSelAll = !btn.Text.Contains("取消全选");
                foreach (var chk in chkBoxes)
                    chk.Checked = bSelAll;
                if(bSelAll)
                    btn.Text = btn.Text.Replace("全选", "取消全选");
                else
                    btn.Text = btn.Text.Replace("取消全选", "全选");
            }
            else if (sender is CheckBox)
            {
                CheckBox chk = sender as CheckBox;
                foreach (var chkBox in chkBoxes)
                    chkBox.Checked = chk.Checked;
            }
        }
        
    }
}
