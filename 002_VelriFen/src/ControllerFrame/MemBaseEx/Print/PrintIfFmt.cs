using System.Collections;
using VelriFen.LittleDB.MemDB;
using VelriFen.ControllerFrame.Controllers.ConRefObj;

namespace VelriFen.ControllerFrame.MemBaseEx.Print
{
    public class PrintIfFmt : LabelViewSignPrint
    {
        /// <summary>
        /// Supplies the text after the equals sign for conditional formatting.
        /// </summary>
        protected override string GetStrAfterEqual(Hashtable ctrlDic, MemUnit unit)
        {
            return null;
        }
    }
}
