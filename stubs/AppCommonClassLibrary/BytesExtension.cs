// Stand-in for the byte-array extension BytesSubArr of the outside library AppCommonClassLibrary
// (not served by any registry).
using System;

namespace AppCommonClassLibrary.AppCommonClass
{
    public static class BytesExtension
    {
        /// <summary>
        /// A copy of count bytes of arr from start.
        /// </summary>
        public static byte[] BytesSubArr(this byte[] arr, int start, int count)
        {
            byte[] sub = new byte[count];
            Array.Copy(arr, start, sub, 0, count);
            return sub;
        }
    }
}
