//将NumericUpDown、ScrollBarEx与Label捆绑，随内存变化刷新显示
using System;
using System.Collections;
using System.Windows.Forms;
using VelriFen.ControllerFrame.Controllers;

using VelriFen.LittleDB.MemDB;
using VelriFen.UCs;
using VelriFen.WorkFlow;
using VelriFen.PrimitiveModule;

namespace VelriFen.ControllerFrame.MemBaseEx.Controllers
{
    public class ScrollExUpdownLabelsCon : MemChangedCon
    {
        /// <summary>
        /// Maps the control passed to AddUIEle, which is the group key, to its SubGroup.
        /// GetGroupKey searches it so any member of a group leads back to the key.
        /// </summary>
        protected Hashtable htForSubGs = new Hashtable();
        protected Object obj;

        /// <summary>
        /// The value field is the group's current value. CoordinateFlash pushes it to the number
        /// box, the slider and the label.
        /// </summary>
        public class SubGroup
        {
            public NumericUpDown upDown;
            public ScrollBarEx scroll;
            public Label label;
            public double value;
        }

        /// <summary>
        /// 控件表的EnumCtrlDicKey.SUBGROUP给出这一组（数字框、滑块、标签）
        /// </summary>
        public override void AddUIEle(Object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            // The SUBGROUP entry must be present, because AddCtrlMoment reads its members straight
            // away.
            AddCtrlMoment(ctrl, (SubGroup)ctrlDic[EnumCtrlDicKey.SUBGROUP], ctrlDic);
        }

        //移除和两个事件相关联的处理方法
        public override void RemoveUIEle(Object ctrl)
        {
            // An unregistered control gives null, so no handlers are removed but the base removal
            // still runs.
            SubGroup sg = htForSubGs[ctrl] as SubGroup;
            if (sg != null)
            {
                // Removing with a new delegate works because delegates compare equal when target
                // and method match.
                sg.scroll.ValueChanged -= new EventHandler(scroll_ValueChanged);
                sg.upDown.ValueChanged -= new EventHandler(upDown_ValueChanged);
                htForSubGs.Remove(ctrl);
            }
            base.RemoveUIEle(ctrl);
        }

        /// <summary>
        /// 滑块的范围跟数字框一样
        /// </summary>
        protected virtual void AddCtrlMoment(Object ctrl, ScrollExUpdownLabelsCon.SubGroup sg, Hashtable ctrlDic)
        {
            htForSubGs[ctrl] = sg;
            // The slider range is copied from the number box with the decimals truncated, for
            // example 0.5 to 100.9 becomes 0 to 100. Handlers are attached only afterwards, so any
            // event raised while setting the range does not reach UserChanged.
            sg.scroll.Minimum = (int)sg.upDown.Minimum;
            sg.scroll.Maximum = (int)sg.upDown.Maximum;
            sg.scroll.ValueChanged += new EventHandler(scroll_ValueChanged);
            sg.upDown.ValueChanged += new EventHandler(upDown_ValueChanged);
        }

        /// <summary>
        /// 超出数字框范围的值抛出ArgumentOutOfRangeException，组内控件不变
        /// </summary>
        protected override void MemChangedControl(Object ctrl, Hashtable ctrlDic)
        {
            SubGroup sg = htForSubGs[ctrl] as SubGroup;
            if (sg == null) return;
            // A null memory value reads as 0. For example, a stored 42 becomes 42.0.
            double value = (double)((MemAddress)ctrlDic["memAddress"]).ValueT.Value.GetValueOrDefault();
            // Setting Value raises ValueChanged, which reaches UserChanged unless bLoading is set.
            // The number box is set before sg.value, so a rejected value leaves the group as it
            // was.
            sg.upDown.Value = (decimal)value;
            sg.value = value;
            CoordinateFlash(ctrl);
        }

        //数字框的值写入内存，并通知其它控件
        public virtual void SaveNumericUpDown(NumericUpDown ctrl, Hashtable ctrlDic)
        {
            ((MemAddress)ctrlDic["memAddress"]).ValueT.Value = (ulong)ctrl.Value;
            // Sent after the memory write, with the number box as the sender.
            SendMemChangeMsg(ctrlDic, (object)ctrl);
        }
        
        public virtual String GetLabelText(Hashtable ctrlDic)
        {
            // The default label text is the group value as text, for example 12.5 gives "12.5".
            return ((SubGroup)ctrlDic[EnumCtrlDicKey.SUBGROUP]).value.ToString();
        }

        /// <summary>
        /// 控件所在的组登记时的控件（htForSubGs的键）
        /// </summary>
        protected object GetGroupKey(Object member)
        {
            foreach (DictionaryEntry de in htForSubGs)
            {
                SubGroup sg = (SubGroup)de.Value;
                // These are reference comparisons, so member must be the very instance registered.
                // The first matching group wins.
                if (de.Key == member || sg.upDown == member || sg.scroll == member || sg.label == member)
                    return de.Key;
            }
            // Null means the sender belongs to no registered group.
            return null;
        }
     
        //处理消息部分
        #region "处理消息部分"

        public override void MsgHandlerBody(CMsg msg)
        {            
            // The message is passed to the base handler unchanged.
            base.MsgHandlerBody(msg);
        }

        protected void scroll_ValueChanged(Object sender, EventArgs e)
        {
            // The slider's int value is widened to double.
            UserChanged(sender, ((ScrollBarEx)sender).Value);
        }

        /// <summary>
        /// 用户改了组内一个控件：组内其它控件跟着变，值写入内存
        /// </summary>
        private void UserChanged(Object sender, double newValue)
        {
            object key = GetGroupKey(sender);
            // While bLoading is set, the ValueChanged events raised by CoordinateFlash's own
            // writes come back here and return at once instead of looping.
            if (bLoading || key == null) return;
            SubGroup sg = (SubGroup)htForSubGs[key];
            double oldValue = sg.value;
            // An override can adjust both values by reference; the base version leaves them alone.
            GetOldAndNewValue(sender, sg, ref oldValue, ref newValue);
            // Equal values stop here, for example when the slider moves to 30 while the group
            // already holds 30, so memory is not rewritten.
            if (oldValue == newValue) return;
            sg.value = newValue;
            bLoading = true;
            try
            {
                CoordinateFlash(sender);
            }
            finally
            {
                // The flag is cleared even if CoordinateFlash throws. In that case the exception
                // skips the save below.
                bLoading = false;
            }
            // Memory is written from the number box, which CoordinateFlash has just set to
            // newValue. The ulong cast drops any fraction.
            SaveNumericUpDown(sg.upDown, ctrlDics[key]);
        }

        public virtual void GetOldAndNewValue(Object sender, SubGroup sg, ref double oldValue, ref double newValue)
        {
            return;
        }

        //组内控件按组的值刷新
        protected virtual void CoordinateFlash(Object sender)
        {
            object key = GetGroupKey(sender);
            SubGroup sg = (SubGroup)htForSubGs[key];
            // The number box keeps the fraction but the slider is truncated, so 37.8 shows as 37.8
            // and 37.
            sg.upDown.Value = (decimal)sg.value;
            sg.scroll.Value = (int)sg.value;
            // The label text comes from GetLabelText, given the control table registered under the
            // group key.
            sg.label.Text = GetLabelText(ctrlDics[key]);
        }

        protected void upDown_ValueChanged(Object sender, EventArgs e)
        {
            UserChanged(sender, (double)((NumericUpDown)sender).Value);
        }

        #endregion
    }//end of ScrollExUpdownLabelsCon

    /// <summary>
    /// Marks the slider with BackUsedShowPercent and shows the label as the value's percentage of
    /// the number box range.
    /// </summary>
    public class ScrollExUpdownLabelsPercentCon : ScrollExUpdownLabelsCon
    {
        protected override void AddCtrlMoment(Object ctrl, ScrollExUpdownLabelsCon.SubGroup sg, Hashtable ctrlDic)
        {
            base.AddCtrlMoment(ctrl, sg, ctrlDic);
            sg.scroll.BackUsedShowPercent = true;
        }

        //标签显示值在数字框范围中的百分比
        protected override void CoordinateFlash(Object sender)
        {
            // The base sets the label text first, and this override then replaces it.
            base.CoordinateFlash(sender);
            SubGroup sg = (SubGroup)htForSubGs[GetGroupKey(sender)];
            double range = (double)(sg.upDown.Maximum - sg.upDown.Minimum);
            // With Minimum 20, Maximum 220 and value 70, the range is 200 and (70 - 20) * 100 /
            // 200 gives "25%". A zero range gives "0%". Math.Round rounds halves to even, so 12.5
            // shows as "12%".
            sg.label.Text = (range == 0 ? 0 : Math.Round((sg.value - (double)sg.upDown.Minimum) * 100 / range)) + "%";
        }
    }//end of ScrollExUpdownLabelsPercentCon
} //end of VelriFen.ControllerFrame.MemBaseEx.Controllers
