/*
 * Binds a check box to bit 0 of a memory address. The box is checked and shown in red when that
 * bit is set. Ticking or clearing the box rewrites only that bit, then the inherited handler
 * stores the value and sends it.
 */
using System;
using System.Collections;

using System.Windows.Forms;

namespace VelriFen.ControllerFrame.Controllers
{
    /// <summary>
    /// 包含对某个Bit位的操作。不过作为CommonClass中的类，还是减少耦合较好，如需包含情景使用ClientGwController类。
    /// </summary>
    public class CheckBoxBitInAddr : CheckBoxSelRed
    {
        /// <summary>
        /// 按地址的值的最低位选中与否（位地址的值已只是它那一位），选中时红字
        /// </summary>
        protected override void MemChangedControl(object ctrl, Hashtable ctrlDic)
        {
            if (ctrl is CheckBox)
            {
                // This replaces the inherited refresh instead of extending it. A null address
                // value reads as 0, so the box is cleared.
                MemAddress ma = (MemAddress)ctrlDic["memAddress"];
                (ctrl as CheckBox).Checked = ((ma.ValueT.Value ?? 0) & 1) == 1;
                AfterChkChanged(ctrl);
            }
        }

        protected override void CheckBoxCon_CheckedChanged(object sender, EventArgs e)
        {
            base.CheckBoxCon_CheckedChanged(sender, e);
        }

        /// <summary>
        /// 只改地址的值的最低位（位地址即它那一位），其它位不变
        /// </summary>
        protected override ulong CheckedValue(CheckBox chk, MemAddress ma)
        {
            ulong bit = 1UL;
            // Example: a stored 6 (binary 110) becomes 7 when checked, and a stored 7 becomes 6
            // when cleared. Null counts as 0.
            return chk.Checked ? (ma.ValueT.Value ?? 0) | bit : (ma.ValueT.Value ?? 0) & ~bit;
        }
    }
}
