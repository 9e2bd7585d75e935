/*
 * Evaluates arithmetic with +, -, *, / and ^ using one operand stack and one operator stack.
 * Calculate strips spaces, and Split turns the text into a token queue. Before an operator is
 * pushed, every stacked operator of higher or equal priority is folded through Reduce; for "^"
 * this applies only to higher priority. A "#" sentinel of lowest priority sits at the stack
 * bottom, so the folding stops there. An unclosed "(" or a wrong operand count raises
 * FormatException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace VelriFen.Globals
{
    /// <summary>
    /// 计算表达式的值
    /// </summary>
    public class CybenoExpressionCalculator
    {
        private const int PLUS_PRIORITY = 1;
        private const int MULTIPLY_PRIORITY = 2;
        private const int POWER_PRIORITY = 3;
        /// <summary>
        /// Ranks below every operator, so folding stops at "(". PriorityOf also returns this value
        /// for numbers, which is how Calculate tells operands from operators.
        /// </summary>
        private const int OPEN_PARENTHESES_PRIORITY = 0;
        /// <summary>
        /// The sentinel ranks lowest, so no operator is ever folded past it.
        /// </summary>
        private const int SIGN_PRIORITY = -1;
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
            Queue<string> tokens = Split(Trim(expression));
            Stack<double> operands = new Stack<double>();
            Stack<string> oprts = new Stack<string>();
            // While the sentinel stays at the bottom, Peek never meets an empty stack.
            oprts.Push(SIGN_CHAR);
            while (tokens.Count > 0)
            {
                string token = tokens.Dequeue();
                if (token == "(")
                {
                    oprts.Push(token);
                }
                else if (token == ")")
                {
                    // If the sentinel is reached before any "(", the ")" has no partner, and the
                    // Pop below throws.
                    while (oprts.Peek() != "(" && oprts.Peek() != SIGN_CHAR)
                        Reduce(operands, oprts);
                    if (oprts.Pop() != "(")
                        throw new FormatException("表达式错误");
                }
                else if (PriorityOf(token) > OPEN_PARENTHESES_PRIORITY)
                {
                    // 乘方右结合，其余左结合
                    while (PriorityOf(oprts.Peek()) > PriorityOf(token) || (token != "^" && PriorityOf(oprts.Peek()) == PriorityOf(token)))
                        Reduce(operands, oprts);
                    // Example 2-3+4: when "+" arrives, the stacked "-" has equal priority and is
                    // folded first, giving (2-3)+4 = 3. For 2^3^2, the second "^" leaves the first
                    // on the stack, so the result is 2^(3^2) = 512.
                    oprts.Push(token);
                }
                else
                {
                    // Bracketed values keep their sign, so "[-2]" arrives here as "-2". The
                    // invariant culture makes "." the decimal point on any system.
                    operands.Push(double.Parse(token, NumberStyles.Float, CultureInfo.InvariantCulture));
                }
            }
            // Folds whatever is left; a "(" still on the stack was never closed.
            while (oprts.Peek() != SIGN_CHAR)
            {
                if (oprts.Peek() == "(")
                    throw new FormatException("表达式错误");
                Reduce(operands, oprts);
            }
            // Exactly one value must remain. "(3)(4)" leaves two values and an empty expression
            // leaves none, so both are rejected.
            if (operands.Count != 1)
                throw new FormatException("表达式错误");
            return operands.Pop();
        }

        /// <summary>
        /// 弹出一个运算符与两个操作数，结果压回操作数栈
        /// </summary>
        private static void Reduce(Stack<double> operands, Stack<string> oprts)
        {
            // Too few operands means a dangling operator, as in "2+" or "*3".
            if (operands.Count < 2)
                throw new FormatException("表达式错误");
            // The top of the stack is the right operand, so for 8-2 it pops 2 first and computes
            // 8-2 = 6.
            double o2 = operands.Pop();
            operands.Push(Calculate(operands.Pop(), o2, oprts.Pop()));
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
            switch (oprt)
            {
                case "+":
                    return o1 + o2;
                case "-":
                    return o1 - o2;
                case "*":
                    return o1 * o2;
                case "/":
                    return o1 / o2;
                case "^":
                    return Math.Pow(o1, o2);
            }
            throw new FormatException("表达式错误");
        }

        /// <summary>
        /// 去除表达式中的空格
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string Trim(string expression)
        {
            return expression.Replace(" ", "");
        }

        /// <summary>
        /// 将表达式分解成数值与运算符的队列
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Queue<string> Split(string expression)
        {
            Queue<string> tokens = new Queue<string>();
            int i = 0;
            while (i < expression.Length)
            {
                char ch = expression[i];
                // Each sign is its own token, so "-2" makes "-" an operator with no left operand;
                // a signed value needs the bracket form.
                if ("+-*/^()".IndexOf(ch) >= 0)
                {
                    tokens.Enqueue(ch.ToString());
                    i++;
                }
                else if (ch == '[')
                {
                    // 带符号的数值：[-2] -> -2
                    int end = expression.IndexOf(']', i);
                    if (end < 0)
                        throw new FormatException("表达式错误");
                    // The text between the brackets is taken as it is and left for double.Parse to
                    // check, so "[+7]" yields "+7".
                    tokens.Enqueue(expression.Substring(i + 1, end - i - 1));
                    i = end + 1;
                }
                else if (char.IsDigit(ch) || ch == '.')
                {
                    int start = i;
                    // Digits and dots are gathered greedily: "3.5" becomes one token, and so does
                    // "1.2.3", which double.Parse then rejects.
                    while (i < expression.Length && (char.IsDigit(expression[i]) || expression[i] == '.'))
                        i++;
                    tokens.Enqueue(expression.Substring(start, i - start));
                }
                else
                {
                    throw new FormatException("表达式错误");
                }
            }
            return tokens;
        }

        /// <summary>
        /// 获取运算符优先级
        /// </summary>
        /// <param name="oprt"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int PriorityOf(string oprt)
        {
            switch (oprt)
            {
                case "+":
                case "-":
                    return PLUS_PRIORITY;
                case "*":
                case "/":
                    return MULTIPLY_PRIORITY;
                case "^":
                    return POWER_PRIORITY;
                case "(":
                    return OPEN_PARENTHESES_PRIORITY;
                case SIGN_CHAR:
                    return SIGN_PRIORITY;
            }
            // Numbers and other non-operators share the open-parenthesis priority, so Calculate
            // treats them as operands.
            return OPEN_PARENTHESES_PRIORITY;
        }
    }
}
