using System.Collections;
using VelriFen.LittleDB.MemDB;

namespace VelriFen.ControllerFrame.MemBaseEx.ControllersLocal
{
    public class LabelViewSignPercent : VelriFen.ControllerFrame.Controllers.ConRefObj.LabelViewCon
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override string GetText(Hashtable ctrlDic)
        {
            string s = MemUnit.GetStrC(memUnit.memVal,(int)numericForm1.scaleUp);
            return s + " %";
        }
    }
}
