using System;
using System.Collections;

using VelriFen.Comm;
using VelriFen.LittleDB.MemDB;
using VelriFen.Globals;
using VelriFen.ControllerFrame.Print;

namespace VelriFen.ControllerFrame.MemBaseEx.Print
{
    public class PrintTextBox : LabelViewSignPrint
    {
        /// <summary>
        /// The fixed label "参数: " followed by the value.
        /// </summary>
        protected override String GetStrAfterEqual(Hashtable ctrlDic, MemUnit unit)
        {
            return  "参数: " + base.GetStrAfterEqual(ctrlDic, unit);
        }
    }
}
