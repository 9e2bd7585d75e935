/*
 * Turns text into a digit string by writing each character's code in the chosen base.
 */
using System;
using System.Text;

namespace VelriFen
{
    /// <summary>
    /// 报文文本转换帮助
    /// </summary>
    public static class tempHelp
    {
        /// <summary>
        /// 把文本的每个字符写成 toBase 进制的两位数字，"AB",16 -> "4142"
        /// </summary>
        public static string ConvertHexToString(string str, int toBase)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char ch in str)
                sb.Append(Convert.ToString(ch, toBase).PadLeft(2, '0'));
            return sb.ToString();
        }
    }
}
