/*
 * Binds two WinForms pickers to memory units. numUpDownHourMin recomputes a NumericUpDown's
 * Minimum and Maximum from the limits of the unit under HourR on every value change, and on memory
 * change loads the HourL unit's scaled value into it. DatetimePickerHourMin writes a picked date
 * and time into six consecutive input registers and sends them as one block. In both, AddUIEle
 * must run first: it registers the units with the base class and throws when none are usable.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;

using AppCommonClassLibrary.AppCommonClass;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.Win32;
using VelriFen.WorkFlow;
using VelriFen.ControllerFrame.MemBase;
using VelriFen.LittleDB.MemDB;
using VelriFen.LittleDB;
using VelriFen.Comm;
using VelriFen.Globals;
using VelriFen.Frms;
using static VelriFen.ControllerFrame.MemBase.MemUnitPartners;

namespace VelriFen.ControllerFrame.MemBaseEx.Controllers
{
    public class numUpDownHourMin : MemChangedCon
    {
        public override void AddUIEle(Object ctrl, Hashtable ctrlDic)
        {
            if (!RegisterMemUnits(ctrl, ctrlDic))
            {
                throw new Exception("未得到可用的UI元素组件");
            }
            NumericUpDown valueR = ctrlDic[HourOrMinuteCon.HourR] as NumericUpDown;
            // The handler goes on the control stored under HourR in the registered table, and
            // RemoveUIEle detaches it through the same key.
            valueR.ValueChanged += new EventHandler(upDown_Value0Changed);
        }
        public override void RemoveUIEle(Object ctrl)
        {
            NumericUpDown valueR = ctrlDics[ctrl][HourOrMinuteCon.HourR] as NumericUpDown;
            // A fresh delegate removes the one added earlier, because delegates compare equal by
            // target and method.
            valueR.ValueChanged -= new EventHandler(upDown_Value0Changed);
        }

        void upDown_Value0Changed(object sender, EventArgs e)
        {
            NumericUpDown valueL = sender as NumericUpDown;
            Hashtable dicUI2MemElePartner = CreateDicUI2MemElePartner(valueL);
            MemUnit memun = dicUI2MemElePartner[HourOrMinuteCon.HourR] as MemUnit;
            // With no HourR unit in the rebuilt table, the limits stay as they are.
            if (memun ==null) { return; }
            FrmBase form = valueL.FindForm() as FrmBase;
            long memLLongVal, memRLongVal;
            // The two limits are derived from the unit's Unit text; when that fails, the control
            // keeps its current range.
            if (!CtrlLongAnalyseUnit2Long(memun.Unit, form.WorkFlow.log, dicUI2MemElePartner, out memLLongVal, out memRLongVal))
            {
                return;
            }

            // A changed minimum also resets the value to that minimum.
            if (valueL.Minimum != memLLongVal)
            {
                valueL.Minimum = memLLongVal;
                // Setting Minimum and Value here raises ValueChanged again, but on that nested
                // call Minimum already equals the new limit, so the reset does not repeat.
                valueL.Value = valueL.Minimum;

            }
            valueL.Maximum = memRLongVal;
            // Example: limits 0 and 59 with the value at 0 give Maximum 59 and move the value to
            // 59, while limits 1 and 12 leave the value at the reset minimum 1.
            if (valueL.Minimum == 0 && valueL.Value == 0)
            {
                valueL.Value = memRLongVal;
            }
        }

        public override void MsgHandlerBody(CMsg msg)
        {
            base.MsgHandlerBody(msg);
        }

        protected override void MemChangedControl(Object ctrl, Hashtable ctrlDic)
        {
            NumericUpDown valueL = ctrl as NumericUpDown;
            ctrlDic = CreateDicUI2MemElePartner(valueL);
            MemUnit unit = (MemUnit)ctrlDic[HourOrMinuteCon.HourL];
            MemUnit right = (MemUnit)ctrlDic[HourOrMinuteCon.HourR];
            Color clr;
            FrmBase form = valueL.FindForm() as FrmBase;
            // The code goes on when either unit is a parameter item; the second check runs only if
            // the first one fails.
            if (!form.ConSer.IsParameterItem(unit, out clr) &&
                !form.ConSer.IsParameterItem(right, out clr))
            { return; }
            // Only the HourL unit is kept and shown; HourR serves only in the check above.
            form.ConSer.DBUnitKeepInMind(unit, form.WorkFlow.log);

            // The kept raw value, scaled; the cast drops the fraction, so 2.7 becomes 2. A result
            // outside Minimum..Maximum throws ArgumentOutOfRangeException.
            valueL.Value = (Int32)(unit.memVal * unit.ScalingFactor);
        }
    }

    public class  DatetimePickerHourMin : MemChangedCon
    {
        public override void AddUIEle(Object ctrl, Hashtable ctrlDic)
        {
            if (!RegisterMemUnits(ctrl, ctrlDic))
            {
                throw new Exception("未得到可用的UI元素组件");
            }
            DateTimePicker dtpk = ctrl as DateTimePicker;
            // Unlike numUpDownHourMin, the handler is attached to the picker itself.
            dtpk.ValueChanged +=new EventHandler(dtpk_ValueChanged);
        }
        public override void RemoveUIEle(Object ctrl)
        {
            ((DateTimePicker)ctrl).ValueChanged -= new EventHandler(dtpk_ValueChanged);
        }

        void dtpk_ValueChanged(object sender, EventArgs e)
        {
            DateTimePicker dtpk = sender as DateTimePicker;
            Hashtable dicUI2MemElePartner = CreateDicUI2MemElePartner(dtpk);
            // A picker with no partner table writes nothing.
            if (dicUI2MemElePartner == null || dicUI2MemElePartner.Count == 0) { return; }
            FrmBase form = dtpk.FindForm() as FrmBase;
            // The form's title shows the picked value in the current culture's default format.
            form.Text = dtpk.Value.ToString();

            int idY = dtpk.Value.Year;
            int idM = dtpk.Value.Month;
            int idD = dtpk.Value.Day;
            int idh = dtpk.Value.Hour;
            int idm = dtpk.Value.Minute;
            int ids = dtpk.Value.Second;
            // The six registers start at the picker's own unit (HourL).
            int idBase = ((MemUnit)dicUI2MemElePartner[HourOrMinuteCon.HourL]).Offset;

            // Registers are written in the order year, month, day, hour, minute, second; with
            // idBase 100 they land at 100 to 105.
            MemAddress mad = new MemAddress(MemAddress.AddressType.INPREG, idBase);
            ModbusMapProc.SetRegisterValue(form.WorkFlow, mad.Offset, idY);

            mad = new MemAddress(MemAddress.AddressType.INPREG, idBase + 1);
            ModbusMapProc.SetRegisterValue(form.WorkFlow, mad.Offset, idM);

            mad = new MemAddress(MemAddress.AddressType.INPREG, idBase + 2);
            ModbusMapProc.SetRegisterValue(form.WorkFlow, mad.Offset, idD);

            mad = new MemAddress(MemAddress.AddressType.INPREG, idBase + 3);
            ModbusMapProc.SetRegisterValue(form.WorkFlow, mad.Offset, idh);

            mad = new MemAddress(MemAddress.AddressType.INPREG, idBase + 4);
            ModbusMapProc.SetRegisterValue(form.WorkFlow, mad.Offset, idm);

            mad = new MemAddress(MemAddress.AddressType.INPREG, idBase + 5);
            ModbusMapProc.SetRegisterValue(form.WorkFlow, mad.Offset, ids);

            // Stepping back five from the sixth address reaches the first one again, so SetMem
            // sends the six registers just filled as one block.
            MemAddress addr = new MemAddress(mad.AddrType, mad.Offset - 5);
            RealNetWorkMemIO.SetMem(form.WorkFlow, addr, 6);
           
        }

        public override void MsgHandlerBody(CMsg msg)
        {
            // Messages are dropped here, because this override does not pass them on to the base
            // handler.
            ;
        }

        protected override void MemChangedControl(Object ctrl, Hashtable ctrlDic)
        {
            DateTimePicker dtpk = ctrl as DateTimePicker;
            ctrlDic = CreateDicUI2MemElePartner(dtpk);
            // Units without HourL are skipped; otherwise the unit is only kept, and the picker's
            // shown value is not changed here.
            if (!ctrlDic.ContainsKey(HourOrMinuteCon.HourL)) { return; }
            MemUnit unit = (MemUnit)ctrlDic[HourOrMinuteCon.HourL];
            Color clr;
            FrmBase form = dtpk.FindForm() as FrmBase;
            if (!form.ConSer.IsParameterItem(unit, out clr))
            { return; }

            form.ConSer.DBUnitKeepInMind(unit, form.WorkFlow.log);
        }
    }


}
