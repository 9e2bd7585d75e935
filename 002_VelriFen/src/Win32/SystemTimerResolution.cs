/*
 * Declares winmm's timeBeginPeriod and timeEndPeriod, which request and release a system timer
 * resolution in milliseconds; each begin call is paired with an end call using the same value.
 */
using System.Runtime.InteropServices;

namespace VelriFen.Win32
{
    public class SystemTimerResolution
    {
        [DllImport("winmm", EntryPoint = "timeBeginPeriod")]
        public static extern void timeBeginPeriod(int t);
        [DllImport("winmm", EntryPoint = "timeEndPeriod")]
        public static extern void timeEndPeriod(int t);
    }
}
