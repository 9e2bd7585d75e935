/*
 * The label shows the unit's memVal as its own string when that string is non-empty, otherwise
 * MemUnit.GetStrC(memVal, 12); with no unit bound, the label is empty.
 */
using System.Collections;
using VelriFen.LittleDB.MemDB;

namespace VelriFen.ControllerFrame.Controllers.ConRefObj
{
    public class LabelViewDirect : LabelViewCon
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override string GetText(Hashtable ctrlDic)
        {
            string value = this.memUnit != null ?  this.memUnit.memVal.ToString() : null;
            if ( value != null && value != "")
            return value;
            else
            {
                return this.memUnit != null ? "" + MemUnit.GetStrC(memUnit.memVal, 12) : "";
            }
        }
    }
}
