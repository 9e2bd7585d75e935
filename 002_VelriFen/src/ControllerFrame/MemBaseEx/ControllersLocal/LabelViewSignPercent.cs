/*
 * Shows a unit's value followed by " %", formatted by MemUnit.GetStrC with a digit count that is
 * derived from the unit's ScalingFactor on every call.
 */
using System.Collections;
using VelriFen.LittleDB.MemDB;

namespace VelriFen.ControllerFrame.MemBaseEx.ControllersLocal
{
    public class LabelViewSignPercent : VelriFen.ControllerFrame.Controllers.ConRefObj.LabelViewCon
    {
        /// <summary>
        /// 显示格式：scaleUp为放大的位数，由寄存器定义单元的变换系数而来（0.1为1，0.01为2）
        /// </summary>
        protected struct NumericForm
        {
            public double scaleUp;
        }

        protected NumericForm numericForm1
        {
            get
            {
                NumericForm nf = new NumericForm();
                // Only factors strictly between 0 and 1 give digits: 0.01 gives -log10 = 2, and
                // 0.5 gives 0.301, which rounds to 0. A factor of 0, of 1 or above, or a negative
                // one leaves scaleUp at 0.
                if (memUnit.ScalingFactor > 0 && memUnit.ScalingFactor < 1)
                    nf.scaleUp = System.Math.Round(-System.Math.Log10(memUnit.ScalingFactor));
                return nf;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override string GetText(Hashtable ctrlDic)
        {
            string s = MemUnit.GetStrC(memUnit.memVal,(int)numericForm1.scaleUp);
            return s + " %";
        }
    }
}
