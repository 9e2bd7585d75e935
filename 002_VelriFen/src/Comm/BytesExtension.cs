using System;

namespace VelriFen.Comm
{
    public static class BytesExtension
    {
        /// <summary>
        /// arr 中自 start 起 len 个字节的副本
        /// </summary>
        public static byte[] BytesSubArr(this byte[] arr, int start, int len)
        {
            byte[] sub = new byte[len];
            Array.Copy(arr, start, sub, 0, len);
            return sub;
        }
    }
}
