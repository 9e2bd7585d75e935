/********************************************************************
	created:	2013年11月26日
	filename: 	ScrollExUpdownLabelsMmUnit.cs
*********************************************************************/
using System;
using System.Collections;
using System.Windows.Forms;


using VelriFen.CtrlEx.LocalCtrlEx;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.WorkFlow;
using VelriFen.CtrlEx.MemBaseEx;
using VelriFen.PrimitiveModule;
using VelriFen.ControllerFrame.MemBaseEx.Controllers;


namespace VelriFen.ControllerFrame.MemBaseEx.ControllersLocal
{
    /// <summary>
    /// Group controller whose number box and slider show millimetres while the memory address holds
    /// raw units. The number box Tag is the factor, so millimetres = memory value × Factor.
    /// </summary>
    public class ScrollExUpdownLabelsMmUnit : ScrollExUpdownLabelBase
    {
        public override void LoadNumericUpdown(Control ctrl, Hashtable ctrlDic)
        {
            MachineUnitNumUpDown nuDown = (MachineUnitNumUpDown)ctrl;
            string key;
            SubGroup sg;

            key = nuDown.Name.Split('_')[1];

            sg = (SubGroup)ctrlDic[EnumCtrlDicKey.SUBGROUP];
            // If the group has no slider yet, ranges and starting values come from the machine
            // unit's capability table. After the prefix, the control name split on '_' must have
            // one part per table row. Each row needs fields 1 to 5: value, maximum, minimum,
            // factor and display name.
            if (null == sg.scroll)//尝试由配置信息中获取
            {

                object[] param = nuDown.Name.Split('_');
                int capabilityDim = nuDown.MachineUnit.CapabilityList.FieldNames.Length;
                int itemDim = nuDown.MachineUnit.CapabilityList.Length;
                int sgIndex;

                if (param.Length - 1 == itemDim)
                {

                    object[] paraS = new object[capabilityDim];

                    for (int iLoop = 0; iLoop < itemDim; iLoop++)
                    {
                        // Column 0 takes the name part after the prefix; the other columns come
                        // from capability fields keyed "1", "2" and so on.
                        paraS[0] = param[iLoop + 1];

                        for (int j = 1; j < capabilityDim; j++)
                            paraS[j] = nuDown.MachineUnit.CapabilityList[iLoop][j.ToString()];

                        sgIndex = SubGroupInSgs.FindSg((SubGroup[])ctrlDic[EnumCtrlDicKey.SUBGROUPS], (string)paraS[0]);
                        // Rows with no subgroup of that name are skipped. Example: value 100 with
                        // factor 0.5 sets the box to 50 mm. The factor stays in Tag for Factor and
                        // GetInterval.
                        if (sgIndex >= 0)
                        {
                            ((SubGroup[])ctrlDic[EnumCtrlDicKey.SUBGROUPS])[sgIndex].value = Convert.ToDouble(paraS[1]);
                            ((SubGroup[])ctrlDic[EnumCtrlDicKey.SUBGROUPS])[sgIndex].upDown.Maximum = Convert.ToDecimal(paraS[2]);
                            ((SubGroup[])ctrlDic[EnumCtrlDicKey.SUBGROUPS])[sgIndex].upDown.Minimum = Convert.ToDecimal(paraS[3]);
                            ((SubGroup[])ctrlDic[EnumCtrlDicKey.SUBGROUPS])[sgIndex].upDown.Value = (decimal)(((SubGroup[])ctrlDic[EnumCtrlDicKey.SUBGROUPS])[sgIndex].value * Convert.ToDouble(paraS[4]));
                            ((SubGroup[])ctrlDic[EnumCtrlDicKey.SUBGROUPS])[sgIndex].upDown.Tag = paraS[4];

                            string str;

                            str = paraS[5].ToString();


                            ((SubGroup[])ctrlDic[EnumCtrlDicKey.SUBGROUPS])[sgIndex].upDown.Name = str;
                            ((SubGroup[])ctrlDic[EnumCtrlDicKey.SUBGROUPS])[sgIndex].label.Tag = str;


                        }
                    }
                }
                // After the table is read, the control is attached to the first subgroup of the
                // array, not to the SUBGROUP entry.
                sg = ((SubGroup[])ctrlDic[EnumCtrlDicKey.SUBGROUPS])[0];

            }
            
            sg.upDown = nuDown;

        }

        //滑块与数字框同范围
        public override void LoadScrollBarEx(Control ctrl, Hashtable ctrlDic)
        {
            // LoadNumericUpdown must have run for this group first, because the slider copies the
            // number box range, truncated to whole numbers.
            SubGroup sg = (SubGroup)ctrlDic[EnumCtrlDicKey.SUBGROUP];
            double interval = 1;
            sg.scroll = ctrl;
            ctrl.GetType().GetProperty("Minimum").SetValue(ctrl, (int)sg.upDown.Minimum, null);
            ctrl.GetType().GetProperty("Maximum").SetValue(ctrl, (int)sg.upDown.Maximum, null);
            // SmallChange is one number-box step in millimetres. Example: Increment 0.5 with Tag
            // 0.1 gives an interval of 5 units; times 0.1 that is 0.5, which truncates to 0 and is
            // raised to 1.
            if (GetInterval(sg.upDown, ctrlDic, ref interval))
                ctrl.GetType().GetProperty("SmallChange").SetValue(ctrl, Math.Max(1, (int)(interval * Factor(sg))), null);
        }

        //以毫米显示
        public override string GetLabelText(Hashtable ctrlDic)
        {
            SubGroup sg = (SubGroup)ctrlDic[EnumCtrlDicKey.SUBGROUP];
            // Example: value 123 with factor 0.5 gives "61.5 mm".
            return sg.value * Factor(sg) + " mm";
        }

        /// <summary>
        /// 数字框的Tag为内存值到毫米的系数（能力表第4列），没有时为1
        /// </summary>
        protected static double Factor(SubGroup sg)
        {
            return sg.upDown.Tag == null ? 1 : Convert.ToDouble(sg.upDown.Tag);
        }

        //坐标刷新：控件显示毫米值
        protected override void CoordinateFlash(object sender)
        {
            object key = GetGroupKey(sender);
            SubGroup sg = (SubGroup)htForSubGs[key];
            // Setting the box Value raises its ValueChanged. ValueChangedByUser ignores that only
            // while bLoading is set. The slider gets the truncated value, so 12.7 mm puts it at
            // 12.
            double mm = sg.value * Factor(sg);
            sg.upDown.Value = (decimal)mm;
            if (sg.scroll != null)
                sg.scroll.GetType().GetProperty("Value").SetValue(sg.scroll, (int)mm, null);
            string text = GetLabelText(ctrlDics[key]);
            if (sg.label != null && !string.IsNullOrEmpty(text))
                sg.label.Text = text;
        }

        public override double GetOldB(object sender, SubGroup sg)
        {

            return sg.value;
        }

        //C2：控件的新值（毫米），C：组当前的内存值
        public override void GetOldAndNewValue(object sender, SubGroup sg, ref double C2, ref double C)
        {
            C2 = ValueOf(sender);
            C = sg.value;
        }

        //根据C1获取B1数值
        public override double ComputeNB1fromNC1(object sender, SubGroup sg)
        {
            // Millimetres become whole memory units. Example: 12.34 mm with factor 0.1 gives
            // 123.4, which rounds to 123. Math.Round rounds halves to even, so 2.5 becomes 2.
            return Math.Round(ValueOf(sender) / Factor(sg));
        }

        //前台控件先按照C1和B1进行绘制，待数字框和滑块呢小数值发生变化再发送指令
        public override bool NeedSendMsg2Sender(object sender, SubGroup sg, double NB, double C, double B)
        {

            // C is the group value from before this change, so a message goes out only when the
            // rounded memory value moves. With factor 0.1, going from 12.30 mm to 12.34 mm keeps
            // 123 and sends nothing.
            return (C != NB);
        }

        public override void SaveChangedValue(object sender, ScrollExUpdownLabelBase.SubGroup sg)
        {
            base.SaveChangedValue(sender, sg);

        }


        //数字框一步对应的内存值
        public override bool GetInterval(Control ctrl, Hashtable ctrlDic, ref double interval)
        {
            NumericUpDown upDown = ctrl as NumericUpDown;
            if (upDown == null)
                return false;
            // One box step in memory units is Increment divided by the factor. The method returns
            // false for any control that is not a NumericUpDown.
            interval = (double)upDown.Increment / (upDown.Tag == null ? 1 : Convert.ToDouble(upDown.Tag));
            return true;
        }

        //比较C1进度是否超过XX1   &&  比较C2进度是否超过XX2
        public override bool CmpNBandB(object sender, ScrollExUpdownLabelBase.SubGroup sgTrigger, double NB, double B)
        {
            // The check is made in millimetres against the box limits. Example: with limits 0 to
            // 50 and factor 0.1, NB 600 is 60 mm, so it is rejected and the group value stays
            // unchanged.
            double mm = NB * Factor(sgTrigger);

            return mm >= (double)sgTrigger.upDown.Minimum && mm <= (double)sgTrigger.upDown.Maximum;
        }

    }
}
