/*
 * Keeps only the low 16 bits, so 70000 becomes 4464, then returns two bytes.
 */
using System;

namespace VelriFen.Globals
{
    /// <summary>
    /// 整数按short存成消息属性的字节（低字节在前）
    /// </summary>
    public static class IntShort
    {
        public static byte[] GetMem(int value)
        {
            return BitConverter.GetBytes((short)value);
        }
    }
}
