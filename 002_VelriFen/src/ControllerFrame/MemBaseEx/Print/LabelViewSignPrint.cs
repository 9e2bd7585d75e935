using System;
using System.Collections;
using VelriFen.LittleDB.MemDB;
using VelriFen.ControllerFrame.Controllers.ConRefObj;

namespace VelriFen.ControllerFrame.MemBaseEx.Print
{
    /// <summary>
    /// Label controller whose text is built from a memory unit and a part after an equals sign.
    /// </summary>
    public class LabelViewSignPrint : LabelViewCon
    {
        /// <summary>
        /// Length of the text kept to the left of the equals sign.
        /// </summary>
        protected int leftEqualLen;

        protected override String GetText(Hashtable ctrlDic)
        {
            return "";
        }

        protected virtual void GetUnit(Hashtable ctrlDic, MemUnit unit)
        {
        }

        protected virtual string GetStrAfterEqual(Hashtable ctrlDic, MemUnit unit)
        {
            return "";
        }
    }
}
