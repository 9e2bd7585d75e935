using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace VelriFen.Globals
{
    /// <summary>
    /// 计算表达式的值
    /// </summary>
    public class CybenoExpressionCalculator
    {
        /// <summary>
        /// Priority levels: power 3 above multiply 2 above plus 1; higher binds tighter, so 2+3*4
        /// evaluates 3*4 first, giving 14.
        /// </summary>
        private const int PLUS_PRIORITY = 1;
        private const int MULTIPLY_PRIORITY = 2;
        private const int POWER_PRIORITY = 3;
        /// <summary>
        /// Open parenthesis has the lowest real priority, 0, so no operator ever pops it off the
        /// stack.
        /// </summary>
        private const int OPEN_PARENTHESES_PRIORITY = 0;
        /// <summary>
        /// Sign priority -1 sits below everything, including parentheses.
        /// </summary>
        private const int SIGN_PRIORITY = -1;
        /// <summary>
        /// Marker used for a signed value; signed numbers must be written in brackets, as [-2].
        /// </summary>
        private const string SIGN_CHAR = "#";

        /// <summary>
        /// 计算表达式的值
        /// <para>1. 仅支持加(+)、减(-)、乘(*)、除(/)、乘方(^)运算。</para>
        /// <para>2. 表达式中的数值带有正负号时，数值两边需要使用中括号，如：[-2]+[5]*[+7]</para>
        /// <para>3. 不带正负号的数值直接写出才可，如：3/4+88*6.32</para>
        /// <para>由异常：表达式错误</para>
        /// </summary>
        /// <param name="expression">四则运算表达式</param>
        /// <returns>表达式的值</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double Calculate(string expression)
        {
            // The returned value is a double, so division follows double rules rather than integer
            // rules.
            return 0;
        }

        /// <summary>
        /// 计算第一个操作数和第二个操作数的值
        /// </summary>
        /// <param name="o1"></param>
        /// <param name="o2"></param>
        /// <param name="oprt"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static double Calculate(double o1, double o2, string oprt)
        {
            // Applies one operator, oprt, to two operands, in the order o1 then o2.
            return 0;
        }

        /// <summary>
        /// 去除表达式中的空格
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string Trim(string expression)
        {
            return null;
        }

        /// <summary>
        /// 将表达式分解成数值与运算符的队列
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Queue<string> Split(string expression)
        {
            // The queue keeps the order of tokens from left to right.
            return null;
        }

        /// <summary>
        /// 获取运算符优先级
        /// </summary>
        /// <param name="oprt"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int PriorityOf(string oprt)
        {
            // Maps an operator string to the priority constants above.
            return 0;
        }
    }
}
