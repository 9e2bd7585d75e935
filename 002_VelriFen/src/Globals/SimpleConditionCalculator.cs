/*
 * Evaluates condition strings made of parenthesised operands joined by ")&(" and ")|(", such as
 * "(a)&(b)|(c)". A caller stores the expression, sets the operand function with SetDelegate, and
 * calls ScriptParaReplacing to turn every non-literal operand into True or False. It then calls
 * SimpleConditionCalculateDelegate to evaluate the rewritten text. Calculate splits the text into
 * a queue of bools and a list of joining operators, then folds them strictly left to right, with
 * no precedence between & and |. When an operand does not parse as a bool, Calculate passes it to
 * the calculators in boolCalculators instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using VelriFen.WorkFlow;
using VelriFen.Globals;

namespace VelriFen.Globals
{
    /// <summary>
    /// 简单条件计算器
    /// </summary>
    public partial class SimpleConditionCalculator
    {
        /// <summary>
        /// 分割符号
        /// </summary>
        protected const string SIGN_CHAR = "#";

        /// <summary>
        /// Calculators consulted in list order for operands that are not True or False; the
        /// Calculators property reads and replaces this same list.
        /// </summary>
        public List<BoolCalculator> boolCalculators = new List<BoolCalculator>();

        /// <summary>
        /// Joining operators in the order they were found, rebuilt at the start of each Calculate
        /// call and consumed front first during evaluation.
        /// </summary>
        private List<string> oprt;

        public List<BoolCalculator> Calculators
        {
            get { return boolCalculators; }
            set { boolCalculators = value; }
        }

        /// <summary>
        /// 条件式（各操作数在括号里，以&amp;、|相连）与操作数的计算函数
        /// </summary>
        protected string expression;
        /// <summary>
        /// Maps an operand name to its truth value during ScriptParaReplacing; it must be set
        /// through SetDelegate before that call whenever an operand is not a bool literal.
        /// </summary>
        protected Func<string, bool> conditionFun;

        public SimpleConditionCalculator()
        {
        }

        public SimpleConditionCalculator(string expression)
        {
            this.expression = expression;
        }

        public void SetDelegate(Func<string, bool> conditionFun)
        {
            this.conditionFun = conditionFun;
        }

        /// <summary>
        /// 式中不是True/False的操作数换成计算函数给出的真假
        /// </summary>
        public void ScriptParaReplacing()
        {
            // pos moves past each replacement so a later operand with the same text is found after
            // the earlier one: in "(x)&(x)", replacing the first x with True gives "(True)&(x)"
            // and pos 5, so the next search finds the second x at 8.
            int pos = 0;
            bool b;
            foreach (string operand in Split(Trim(expression)))
            {
                int i = expression.IndexOf(operand, pos, StringComparison.Ordinal);
                // bool.TryParse ignores case, so "true" or "FALSE" stay as written; any other
                // operand is replaced by the delegate's result, which bool.ToString writes as True
                // or False.
                string r = bool.TryParse(operand, out b) ? operand : conditionFun(operand).ToString();
                expression = expression.Substring(0, i) + r + expression.Substring(i + operand.Length);
                pos = i + r.Length;
            }
        }

        /// <summary>
        /// 代入后的条件式的真假（装箱的bool），para交给Calculate
        /// </summary>
        public object SimpleConditionCalculateDelegate(object para)
        {
            // bNoParse is passed as true, and para is forwarded unchanged to any BoolCalculator
            // the evaluation falls back to.
            return Calculate(expression, true, para);
        }

        /// <summary>
        /// 对已经赋值的表达式中的变量，如FF~I226,=>a=FF~I226 -> 执行计算表达式，并将结果返回
        /// </summary>
        /// <param name="expression">计算表达式</param>
        /// <returns>bool计算结果</returns>
        public bool Calculate(String expression, bool bNoParse, object para)
        {
            expression = Trim(expression);

            oprt = new List<string>();
            Queue<bool> operands = new Queue<bool>();

            //1.首先分割操作数与操作符
            bool isSimpleConditionExpress = true;
            while (expression.Length > 0)
            {
                int indexAnd = expression.IndexOf(")&(");
                int indexOr = expression.IndexOf(")|(");
                if (indexOr != -1 && indexOr < indexAnd) indexAnd = -1;//先出现的操作符先分割

                if (indexAnd == -1 && indexOr == -1)
                {
                    // The last piece, still in its own parentheses, must parse as "True" or
                    // "False" in this path, or bool.Parse throws.
                    operands.Enqueue(bool.Parse(Trim(expression)));
                    if (oprt.Count > 0 && oprt[oprt.Count - 1] == "(")
                    {
                        oprt.RemoveAt(oprt.Count - 1);
                    }
                    break;
                }

                // The operand lies between the last '(' before the operator and the operator's own
                // ')': in "(True)&(False)" the operator starts at 5, the '(' at 0 gives start 1,
                // and the text taken is "True".
                int nLeftParenthesis = 1 + expression.LastIndexOf("(", (indexAnd == -1 ? indexOr : indexAnd));

                try
                {
                    bool operand = bool.Parse(expression.Substring(nLeftParenthesis, expression.IndexOf(")", (indexAnd == -1 ? indexOr : indexAnd)) - nLeftParenthesis));
                    operands.Enqueue(operand);
                }
                catch (System.Exception ex)
                {
                    // From here on, the text is not treated as a pure bool expression: the
                    // operators found so far are not applied, and the result is whichever operand
                    // was enqueued first.
                    isSimpleConditionExpress = false;

                    int index = 0;
                    string simpleOperand = null;
                    if (nLeftParenthesis != -1 && expression.IndexOf(")", (indexAnd == -1 ? indexOr : indexAnd)) != -1)
                    {
                        simpleOperand = expression.Substring(nLeftParenthesis, expression.IndexOf(")", (indexAnd == -1 ? indexOr : indexAnd)) - nLeftParenthesis);
                    }
                    else
                    {
                        break;
                    }
                    do
                    {
                        // Each calculator, starting at index 0, gets the same operand text, and
                        // its string result must parse as a bool or bool.Parse throws.
                        bool operand = bool.Parse(this.boolCalculators[index].Calculate(simpleOperand, bNoParse, para));
                        operands.Enqueue(operand);

                        int i = FirstMatchIndexOf(expression, this.boolCalculators[index].Name);
                        int j = i + this.boolCalculators[index].Name.Length;
                        if (i + 5 < expression.Length)
                        {
                            expression = expression.Substring(j);
                            index++;
                            continue;
                        }
                        else if ((i == 0 || expression[i - 1] == '(') && (j == expression.Length || expression[j] == ')'))
                        {
                            expression = "";
                            index++;
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    while (expression.Length > 0);
                    // The fallback ends the split loop, so operands after the failing one are not
                    // read.
                    break;
                }

                // Operators are stored in the order they occur, one fewer than the operands when
                // the split finishes normally.
                oprt.Add((indexAnd == -1 ? ")|(" : ")&("));
                // Skips ")&" or ")|" and keeps the '(' of the next operand.
                expression = expression.Substring(indexAnd == -1 ? indexOr + 2 : indexAnd + 2);
            }

            if (isSimpleConditionExpress)
            {
                //2.根据优先级计算表中的结果
                while (operands.Count > 0 && oprt.Count > 0)
                {
                    // The fold is strictly left to right with no precedence:
                    // "(True)|(False)&(False)" gives True|False = True, then True&False = False.
                    bool operand = Calculate(operands.Dequeue(), operands.Dequeue(), oprt[0]);
                    oprt.RemoveAt(0);
                    operands.Enqueue(operand);
                    // 中间结果移回队首，与下一个操作数按从左到右的顺序计算
                    for (int k = 1; k < operands.Count; k++) operands.Enqueue(operands.Dequeue());
                }
            }

            // Peek returns the single folded value, or the first operand on the fallback path; it
            // throws InvalidOperationException if nothing was enqueued.
            return operands.Peek();
        }

        /// <summary>
        /// Any operator other than the two joins yields false.
        /// </summary>
        protected virtual bool Calculate(bool o1, bool o2, string oprt)
        {
            switch (oprt)
            {
                case ")&(":
                    return o1 && o2;
                case ")|(":
                    return o1 || o2;
            }
            return false;
        }

        protected virtual string Trim(string expression)
        {
            if (expression == null)
            {
                return expression;
            }
            do
            {
                expression = expression.Trim();
                // Strips outer parentheses repeatedly when they match each other; "((a))" becomes
                // "a", "(a)&(b)" stays. An empty string after trimming throws on expression[0].
                if (expression[0] == '(' && expression[expression.Length - 1] == ')' && ClosingIndexOf(expression) == expression.Length - 1)
                {
                    expression = expression.Substring(1, expression.Length - 2);
                }
                else
                    break;
            }
            while (true);
            return expression;
        }

        /// <summary>
        /// 与首个'('配对的')'的位置，无配对时为-1
        /// </summary>
        protected static int ClosingIndexOf(string expression)
        {
            // Depth counts open parentheses: for "(a)&(b)" it reaches 1 at index 0 and drops to 0
            // at the ')' at 2, so 2 is returned, and Trim compares it with the last index and
            // keeps that text whole.
            int depth = 0;
            for (int i = 0; i < expression.Length; i++)
            {
                if (expression[i] == '(')
                    depth++;
                else if (expression[i] == ')' && --depth == 0)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// 计算器名称在表达式中首次出现的位置，未出现时为-1
        /// </summary>
        protected static int FirstMatchIndexOf(string expression, string name)
        {
            // Null or empty names give -1; the search is ordinal and case-sensitive.
            return string.IsNullOrEmpty(name) ? -1 : expression.IndexOf(name, StringComparison.Ordinal);
        }

        protected virtual Queue<String> Split(string expression)
        {
            // Produces the operand texts in order, using the same splitting rule as Calculate;
            // only the last piece has its parentheses stripped by Trim, and an empty string ends
            // the loop at once.
            Queue<string> operands = new Queue<string>();

            while (expression.Length > 0)
            {
                int indexAnd = expression.IndexOf(")&(");
                int indexOr = expression.IndexOf(")|(");
                if (indexOr != -1 && indexOr < indexAnd) indexAnd = -1;//先出现的操作符先分割

                if (indexAnd == -1 && indexOr == -1)
                {
                    operands.Enqueue(Trim(expression));
                    break;
                }

                int nLeftParenthesis = 1 + expression.LastIndexOf("(", (indexAnd == -1 ? indexOr : indexAnd));

                operands.Enqueue(expression.Substring(nLeftParenthesis, expression.IndexOf(")", (indexAnd == -1 ? indexOr : indexAnd)) - nLeftParenthesis));

                expression = expression.Substring(indexAnd == -1 ? indexOr + 2 : indexAnd + 2);
            }

            return operands;
        }

        protected virtual int PriorityOf(string oprt)
        {
            // Ranks arithmetic operators 1, comparisons 2 and the two joins 3; any other text
            // ranks 0.
            switch (oprt)
            {
                case "+":
                    return 1;
                case "-":
                    return 1;
                case "*":
                    return 1;
                case "/":
                    return 1;
                case ">":
                    return 2;
                case "<":
                    return 2;
                case ">=":
                    return 2;
                case "<=":
                    return 2;
                case "==":
                    return 2;
                case "=":
                    return 2;
                case "!=":
                    return 2;
                case "~=":
                    return 2;
                case ")&(":
                    return 3;
                case ")|(":
                    return 3;
            }
            return 0;
        }
    }
}
