/*
 * Thin helpers for the network code: an int to and from four bytes through BitConverter, plus
 * logging. On a little-endian machine IntToByteArray(258) gives 02 01 00 00, and ByteArrayToInt
 * reads that back from any start index. CDebug.Assert only logs a failed condition; execution
 * continues.
 */
using System;
using AppCommonClassLibrary.AppCommonClass;

namespace VelriFen.NetWork
{
    /// <summary>
    /// 网络报文用的辅助函数; 整数按小端字节序(与 BitConverter 相同)
    /// </summary>
    public static class MyFunction
    {
        public static int ByteArrayToInt(byte[] bytes, int startIndex)
        {
            return BitConverter.ToInt32(bytes, startIndex);
        }

        public static byte[] IntToByteArray(int value)
        {
            return BitConverter.GetBytes(value);
        }

        public static void WriteLog(string msg)
        {
            Log.Info(msg);
        }
    }

    /// <summary>
    /// 调试断言: 条件不成立时写入错误日志
    /// </summary>
    public static class CDebug
    {
        public static void Assert(bool condition, string msg)
        {
            if (!condition)
            {
                Log.Error(msg);
            }
        }
    }
}
