/*
 * Names one memory cell by memory name and address. It is built either from the idx-th rAddr match
 * in a control's parameter expressions or from a single address string.
 */
using System.Text.RegularExpressions;
using VelriFen.ControllerFrame;

namespace VelriFen.Real_Mem_Ctrl
{
    /// <summary>
    /// 控件所指的一个内存单元：内存名与地址
    /// </summary>
    public class PreMemContent
    {
        public string MemName;
        public int Addr;

        /// <summary>
        /// 控件cCnt的参数式中（按出现次序）第idx个地址
        /// </summary>
        public PreMemContent(CtrlContent cCnt, int idx, MemsManager mems)
            : this(CalculateEngine.rAddr.Matches(string.Join("|", cCnt.ctrlCfg.ParaExps))[idx])
        {
        }

        /// <summary>
        /// "HOLDTREGR10:R" gives MemName "HOLDTREG" and Addr 10.
        /// </summary>
        protected PreMemContent(Match m)
        {
            MemName = m.Groups[1].Value;
            Addr = int.Parse(m.Groups[2].Value);
        }

        /// <summary>
        /// 地址文字（如HOLDTREGR10:R）所指的单元；不是地址时为null
        /// </summary>
        public static PreMemContent Parse(string addr)
        {
            // Null becomes "", so the match fails and Parse returns null. The first address
            // anywhere in the text is used, so "x+HOLDTREGR3:R" gives HOLDTREG and 3.
            Match m = CalculateEngine.rAddr.Match(addr ?? "");
            return m.Success ? new PreMemContent(m) : null;
        }
    }
}
