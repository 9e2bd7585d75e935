/*
 * Evaluates parameter and condition expressions in three passes. rAddr matches are replaced by
 * register values from MemsManager, and 0x hex literals by decimal text. The result then goes to
 * BoolCalculator when it contains <, > or =, and to CybenoExpressionCalculator otherwise.
 * CarryoutObjCalExp runs the whole chain and can first gate it with boolCalFun.
 */
using System;
using System.Text.RegularExpressions;
using VelriFen.ControllerFrame;
using VelriFen.Globals;

namespace VelriFen.Real_Mem_Ctrl
{
    /// <summary>
    /// 参数式的计算：地址换成内存值，十六进制数换成十进制数，再算四则运算或条件（条件真为1，假为0）
    /// </summary>
    public class CalculateEngine
    {
        /// <summary>
        /// 式中的寄存器地址：内存名R地址:R，如HOLDTREGR10:R
        /// </summary>
        public static readonly Regex rAddr = new Regex("\\b([A-Za-z_]+)R(\\d+):R\\b");
        /// <summary>
        /// Any &lt;, &gt; or = marks the text as a condition rather than arithmetic.
        /// </summary>
        protected static readonly Regex rCompare = new Regex("[<>=]");
        protected Func<string, object, bool> boolCalFun;
        protected MemsManager mems;

        /// <summary>
        /// boolCalFun(条件式, mems)为false时条件为假；为null时不限制
        /// </summary>
        public CalculateEngine(Func<string, object, bool> boolCalFun, MemsManager mems)
        {
            this.boolCalFun = boolCalFun;
            this.mems = mems;
        }

        /// <summary>
        /// 没有的寄存器（内存块不存在或地址不可读）引发ArgumentException
        /// </summary>
        public string ReplaceAddressToMemValue(string exp)
        {
            return rAddr.Replace(exp, m =>
            {
                // The greedy letter run backs off to the last R before the digits, so
                // "HOLDTREGR10:R" gives memory "HOLDTREG" and address 10.
                IMemUnit unit = mems.SearchMemUnit(m.Groups[1].Value, int.Parse(m.Groups[2].Value));
                if (unit == null)
                {
                    throw new ArgumentException("寄存器不存在：" + m.Value);
                }
                return unit.Value.ToString();
            });
        }

        public string CvtAllAddintoDecNum(string exp)
        {
            // Word boundaries keep a hex literal whole, so 0x1F becomes 31; more than 16 hex
            // digits overflow UInt64 and throw.
            return Regex.Replace(exp, "\\b0[xX]([0-9A-Fa-f]+)\\b", m => Convert.ToUInt64(m.Groups[1].Value, 16).ToString());
        }

        public double CarryoutDecCalExp(string exp)
        {
            if (rCompare.IsMatch(exp))
            {
                // The calculator's text answer must parse as True or False, or bool.Parse throws.
                return bool.Parse(new BoolCalculator().Calculate(exp, true, null)) ? 1 : 0;
            }
            return CybenoExpressionCalculator.Calculate(exp);
        }

        /// <summary>
        /// 条件式给出真假（bool）；其余的式给出显示数值的格式"{0}"
        /// </summary>
        public object CarryoutObjCalExp(string exp)
        {
            // An expression that is not a condition returns the placeholder format string, not a
            // number.
            if (!rCompare.IsMatch(exp))
            {
                return "{0}";
            }
            // boolCalFun is checked first and short-circuits, so a rejected condition is false
            // without any register lookup.
            return (boolCalFun == null || boolCalFun(exp, mems)) && CarryoutDecCalExp(CvtAllAddintoDecNum(ReplaceAddressToMemValue(exp))) != 0;
        }
    }
}
