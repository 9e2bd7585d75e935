/*
 * Prints the description of a combo option instead of the raw value. The base text is converted to
 * an integer and matched against each item's EnumComboItem value; the first match returns its
 * EnumValDescribe, and an empty string is returned when nothing matches.
 */
using System;
using System.Collections;
using VelriFen.LittleDB.MemDB;

namespace VelriFen.ControllerFrame.MemBaseEx.Print
{
    public class PrintComboBox : LabelViewSignPrint
    {
        /// <summary>
        /// 所附的下拉框：mbCombo的各项为ListItem，其data（EnumComboItem）给出值的说明
        /// </summary>
        public class AttachedCombo
        {
            public System.Windows.Forms.ComboBox mbCombo;
        }

        public AttachedCombo attachedComboBoxCon = new AttachedCombo();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override string GetStrAfterEqual(Hashtable ctrlDic, MemUnit unit)
        {
            string res = base.GetStrAfterEqual(ctrlDic, unit);
            foreach (ListItem li in attachedComboBoxCon.mbCombo.Items)
            {
                // Convert.ToInt32 throws on text that is not a number, and every item in mbCombo
                // must be a ListItem whose data is an EnumComboItem, or the casts fail.
                if (((EnumComboItem)li.data).EnumVal == Convert.ToInt32(res))
                    return ((EnumComboItem)li.data).EnumValDescribe;
            }
            return "";
        }
    }
}
