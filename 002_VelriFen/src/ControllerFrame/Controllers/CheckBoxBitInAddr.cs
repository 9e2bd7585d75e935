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
        /// 按地址值的第BitAddr位选中与否，选中时红字
        /// </summary>
        protected override void MemChangedControl(object ctrl, Hashtable ctrlDic)
        {
            if (ctrl is CheckBox)
            {
                MemAddress ma = (MemAddress)ctrlDic["memAddress"];
                (ctrl as CheckBox).Checked = (((ma.ValueT.Value ?? 0) >> ma.BitAddr) & 1) == 1;
                AfterChkChanged(ctrl);
            }
        }

        protected override void CheckBoxCon_CheckedChanged(object sender, EventArgs e)
        {
            base.CheckBoxCon_CheckedChanged(sender, e);
        }

        /// <summary>
        /// 只改地址值里的第BitAddr位，其它位不变
        /// </summary>
        protected override ulong CheckedValue(CheckBox chk, MemAddress ma)
        {
            ulong bit = 1UL << ma.BitAddr;
            return chk.Checked ? (ma.ValueT.Value ?? 0) | bit : (ma.ValueT.Value ?? 0) & ~bit;
        }
    }
}
