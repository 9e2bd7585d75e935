/*
 * Evaluates one condition. Variables are substituted first, if asked; the text is then read either
 * as a bare value or as a single comparison between two arithmetic expressions, with the
 * arithmetic done by CybenoExpressionCalculator.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;

namespace VelriFen.Globals
{
    /// <summary>
    /// 单个条件的计算器：比较两个四则运算表达式，如 "a+1>=2"，结果为 "True"/"False"
    /// </summary>
    public class BoolCalculator
    {
        /// <summary>
        /// Two-character operators come first in the alternation, so "&gt;=" is never split as
        /// "&gt;".
        /// </summary>
        private static readonly Regex rCompare = new Regex("(>=|<=|==|!=|=|>|<)");

        /// <summary>
        /// 本计算器负责的条件在条件表达式中的名字
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// bNoParse 为 false 时，先用 para（IDictionary：变量名 -> 值）替换表达式中的变量
        /// </summary>
        public string Calculate(string expression, bool bNoParse, object para)
        {
            IDictionary vars = para as IDictionary;
            if (!bNoParse && vars != null)
            {
                foreach (DictionaryEntry de in vars)
                    expression = Regex.Replace(expression, "\\b" + Regex.Escape(de.Key.ToString()) + "\\b", Convert.ToString(de.Value, CultureInfo.InvariantCulture));
            }
            bool bRst;
            // Splitting stops at the first operator. Because the pattern captures, the operator
            // comes back between the sides: "3+1>=2" gives "3+1", ">=", "2".
            string[] parts = rCompare.Split(expression, 2);
            if (parts.Length == 1)
            {
                // Without an operator, "true" or "false" in any case parses directly; other text
                // is computed, and any nonzero result is True.
                if (!bool.TryParse(expression.Trim(), out bRst))
                    bRst = CybenoExpressionCalculator.Calculate(expression) != 0;
                return bRst.ToString();
            }
            double o1 = CybenoExpressionCalculator.Calculate(parts[0]);
            double o2 = CybenoExpressionCalculator.Calculate(parts[2]);
            switch (parts[1])
            {
                case ">=": bRst = o1 >= o2; break;
                case "<=": bRst = o1 <= o2; break;
                case ">": bRst = o1 > o2; break;
                case "<": bRst = o1 < o2; break;
                case "!=": bRst = o1 != o2; break;
                // Both "==" and "=" fall through to this case, which compares the doubles exactly.
                default: bRst = o1 == o2; break;
            }
            return bRst.ToString();
        }
    }
}
