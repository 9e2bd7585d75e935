using System;
using System.Collections;

using VelriFen.Comm;
using AppCommonClassLibrary.Comm;
using VelriFen.LittleDB.MemDB;
using VelriFen.Globals;
using VelriFen.ControllerFrame.Print;

namespace VelriFen.ControllerFrame.MemBaseEx.Print
{
    public class PrintTextBox : LabelViewSignPrint
    {
        /// <summary>
        /// Always returns the same fixed label, whatever ctrlDic and unit hold.
        /// </summary>
        protected override String GetStrAfterEqual(Hashtable ctrlDic, MemUnit unit)
        {
            return  "参数: ";
        }
    }
}
