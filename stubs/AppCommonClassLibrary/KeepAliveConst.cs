// Stand-in for AppCommonClassLibrary.AppCommonClass.KeepAliveConst of the outside library
// AppCommonClassLibrary (not served by any registry): fills the 12-byte argument of
// Socket.IOControl(IOControlCode.KeepAliveValues, ...).
using System;

namespace AppCommonClassLibrary.AppCommonClass
{
    public static class KeepAliveConst
    {
        /// <summary>
        /// inValue gets onoff, time (ms before the first probe) and interval (ms between probes),
        /// each a little-endian uint32; outValue receives the socket's answer.
        /// </summary>
        public static void setKeepAliveVals(byte[] inValue, byte[] outValue, bool on, uint timeMs, uint intervalMs)
        {
            BitConverter.GetBytes(on ? 1u : 0u).CopyTo(inValue, 0);
            BitConverter.GetBytes(timeMs).CopyTo(inValue, 4);
            BitConverter.GetBytes(intervalMs).CopyTo(inValue, 8);
        }
    }
}
