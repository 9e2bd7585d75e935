/*
 * Prints each bound address as a padded name, an equals sign and a value. Subclasses change the
 * value text through GetStrAfterEqual or the unit lookup through GetUnit.
 */
using System;
using System.Collections;
using VelriFen.LittleDB.MemDB;
using VelriFen.ControllerFrame.Controllers.ConRefObj;

namespace VelriFen.ControllerFrame.MemBaseEx.Print
{
    public class LabelViewSignPrint : LabelViewCon
    {
        /// <summary>
        /// Width the name is padded to; at 0 the name is not padded.
        /// </summary>
        protected int leftEqualLen;

        /// <summary>
        /// "名字 = 值"：名字为寄存器定义单元的同义符（没有单元时为控件名），补足leftEqualLen位
        /// </summary>
        protected override String GetText(Hashtable ctrlDic)
        {
            MemUnit unit = null;
            GetUnit(ctrlDic, ref unit);
            // Without a unit, the table's instanceName is used, which ParseEntry sets to the
            // entry's own name.
            string name = unit != null ? unit.sign : (string)ctrlDic["instanceName"];
            // Example: name Temp with leftEqualLen 6 and value 25 gives "Temp   = 25".
            return name.PadRight(leftEqualLen) + " = " + GetStrAfterEqual(ctrlDic, unit);
        }

        //控件表的地址在寄存器定义中的单元，没有时为null
        protected virtual void GetUnit(Hashtable ctrlDic, ref MemUnit unit)
        {
            // Takes the controller's memUnit whatever the table; an override can look up a unit
            // per table.
            unit = memUnit;
        }

        //等号后为地址的原值（整数）
        protected virtual string GetStrAfterEqual(Hashtable ctrlDic, MemUnit unit)
        {
            // A missing value prints as 0 through GetValueOrDefault.
            return Convert.ToString(((MemAddress)ctrlDic["memAddress"]).ValueT.Value.GetValueOrDefault());
        }
    }
}
