/*
 * Ties a check box to one memory address in both directions. An incoming memory change sets
 * Checked from the stored value. A user change writes CheckedValue into the address and sends a
 * memory-change message, unless bLoading is set or the control is read-only. Subclasses override
 * CheckedValue and MemChangedControl to change what is written and what is shown.
 */
using VelriFen.WorkFlow;
using System;
using System.Collections;
using System.Windows.Forms;

namespace VelriFen.ControllerFrame.Controllers
{
    /// <summary>
    /// 包含对某个Bit位的操作。不过作为CommonClass中的类，还是减少耦合较好，如需包含情景使用ClientGwController类。
    /// </summary>
    public class CheckBoxCon : MemChangedCon
    {
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            // The handler is attached after base registration. RemoveUIEle can detach it with a
            // fresh delegate because delegates compare equal by target and method.
            base.AddUIEle(ctrl, ctrlDic);
            ((CheckBox)ctrl).CheckedChanged += new EventHandler(CheckBoxCon_CheckedChanged);
        }

        public override void RemoveUIEle(object ctrl)
        {
            ((CheckBox)ctrl).CheckedChanged -= new EventHandler(CheckBoxCon_CheckedChanged);
            base.RemoveUIEle(ctrl);
        }

        public override void MsgHandlerBody(CMsg msg)
        {
            base.MsgHandlerBody(msg);
        }

        /// <summary>
        /// 通过指令直接触发配置Client，而非在main中集中处理触发
        /// 所以用CM_MEM_CHANGED命令的同时，又不显式触发特定的函数。
        /// </summary>
        protected override void MemChangedControl(object ctrl, Hashtable ctrlDic)
        {
            // Any nonzero value checks the box. Setting Checked here raises CheckedChanged, which
            // returns at once only while bLoading is set.
            if ((ctrl as CheckBox) != null)
            {
                (ctrl as CheckBox).Checked = Convert.ToBoolean((ctrlDic["memAddress"] as MemAddress).GetValueT().Value);
            }
        }

        /// <summary>
        /// 选中与否写入地址的值：选中为1，否则为0
        /// </summary>
        protected virtual ulong CheckedValue(CheckBox chk, MemAddress ma)
        {
            return chk.Checked ? 1UL : 0UL;
        }

        /// <summary>
        /// 当控件发生变化的时候触发。 2016年9月23日开始，不再修改字环境变量，通过保存配置，触发事件反射到Client中，Client来触发 配置变化的事件。把逻辑集中在一个地方。
        /// </summary>
        protected virtual void CheckBoxCon_CheckedChanged(object sender, EventArgs e)
        {
            if (bLoading) return;
            Hashtable ctrlDicSignal = ctrlDics[sender];
            MemAddress ma = (MemAddress)ctrlDicSignal["memAddress"];
            // For a read-only control the click is undone by redrawing from the address. bLoading
            // is raised meanwhile, so the CheckedChanged raised by that redraw returns at its
            // first line instead of writing.
            if (uiElePsr.JustRead(ctrlDicSignal))
            {
                // 只读的控件不写，控件恢复为地址的值
                bLoading = true;
                try
                {
                    MemChangedControl(sender, ctrlDicSignal);
                }
                finally
                {
                    bLoading = false;
                }
                return;
            }
            // Only writable controls get here. The address is updated before the message is sent,
            // so receivers read the new value.
            ma.ValueT.Value = CheckedValue((CheckBox)sender, ma);
            SendMemChangeMsg(ctrlDicSignal, sender);
        }
    }
}
