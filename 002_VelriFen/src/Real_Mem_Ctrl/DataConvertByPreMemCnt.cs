/*
 * Puts the value of a control's first parameter cell in place of p0 in an expression.
 */
using System.Text.RegularExpressions;
using VelriFen.ControllerFrame;

namespace VelriFen.Real_Mem_Ctrl
{
    /// <summary>
    /// 按控件的第一个参数地址换算参数式
    /// </summary>
    public class DataConvertByPreMemCnt
    {
        protected MemsManager mems;

        public DataConvertByPreMemCnt(MemsManager mems)
        {
            this.mems = mems;
        }

        /// <summary>
        /// 式中的p0换成preCnt所指单元的值；preCnt为null（控件没有参数地址）时原样返回
        /// </summary>
        public string convertByPreMemCnt(PreMemContent preCnt, string exp)
        {
            if (preCnt == null) return exp;
            // Only the whole word p0 is replaced, so "p01" stays as it is; "p0*10" with the cell
            // holding 7 gives "7*10".
            return Regex.Replace(exp, "\\bp0\\b", m => mems.SearchMemUnit(preCnt.MemName, preCnt.Addr).Value.ToString());
        }
    }
}
