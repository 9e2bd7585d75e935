/*
 * Checks that the texts given as input0, input1 and so on all have the same length, and that this
 * length equals len when paras holds it.
 */
using System.Collections;
using System.Runtime.CompilerServices;

namespace VelriFen.ControllerFrame.UIValidate.UIValidator
{
    public class UIInputEqualLenValidator : ValidateProcessorBase
    {

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Validate(Hashtable paras, bool silent = false)
        {
            // 输入的文字（"input0","input1"..）长度须相等，给了"len"时还须等于len
            int len = paras.ContainsKey("len") ? System.Convert.ToInt32(paras["len"]) : -1;
            // The loop stops at the first index where GetPara returns null, so with no inputs the
            // result is true.
            for (int i = 0; GetPara("input" + i, paras) != null; i++)
            {
                int n = GetPara("input" + i, paras).ToString().Length;
                if (len >= 0 && n != len)
                {
                    if (!silent)
                    {
                        FormMsgBox.ShowError(paras["input" + i] + ": " + len);
                    }
                    return false;
                }
                // From the first input on, len is the length to match: with no len, input0 "abc"
                // then input1 "abcd" gives 3 and then 4, which differs, so the result is false.
                len = n;
            }
            return true;
        }
    }
}
