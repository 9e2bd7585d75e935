/*
 * Holds one display-condition string and evaluates it against register memory through
 * CalculateEngine. SetMemConForBoolCal must run before either member is used, because every
 * address lookup goes through the stored MemsManager.
 */
using VelriFen.ControllerFrame;

namespace VelriFen.Real_Mem_Ctrl
{
    /// <summary>
    /// 显示条件：如(HOLDTREGR3:R>0)&amp;(HOLDTREGR4:R==1)；地址在设定内存（SetMemConForBoolCal）后取值
    /// </summary>
    public class BoolExpression
    {
        protected string code;
        protected MemsManager mems;

        public BoolExpression(string code)
        {
            this.code = code;
        }

        public void SetMemConForBoolCal(MemsManager mems)
        {
            this.mems = mems;
        }

        /// <summary>
        /// 地址换成内存值、外加一层括号的条件式
        /// </summary>
        public string simplifiedConditionStr
        {
            get
            {
                // Addresses are replaced before hex literals are converted; for example
                // "(HOLDTREGR3:R>0)" with register 3 holding 5 yields "((5>0))".
                CalculateEngine cE = new CalculateEngine(null, mems);
                return "(" + cE.CvtAllAddintoDecNum(cE.ReplaceAddressToMemValue(code)) + ")";
            }
        }

        /// <summary>
        /// 一个操作数（如5>=3，或不为0的数）的真假
        /// </summary>
        public bool SimpleConditionFun(string operand)
        {
            // A condition evaluates to 1 or 0, and an arithmetic result counts as true when it is
            // not zero.
            return new CalculateEngine(null, mems).CarryoutDecCalExp(operand) != 0;
        }
    }
}
