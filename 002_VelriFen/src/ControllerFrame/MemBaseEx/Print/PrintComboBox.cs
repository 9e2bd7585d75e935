using System;
using System.Collections;
using VelriFen.LittleDB.MemDB;

namespace VelriFen.ControllerFrame.MemBaseEx.Print
{
    public class PrintComboBox : LabelViewSignPrint
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override string GetStrAfterEqual(Hashtable ctrlDic, MemUnit unit)
        {
            string res = base.GetStrAfterEqual(ctrlDic, unit);
            foreach (ListItem li in attachedComboBoxCon.mbCombo.Items)
            {
                if (((EnumComboItem)li.data).EnumVal == Convert.ToInt32(res))
                    return ((EnumComboItem)li.data).EnumValDescribe;
            }
            return "";
        }
    }
}
