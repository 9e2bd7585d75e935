using System.Runtime.InteropServices;

namespace VelriFen.Win32
{
    /// <summary>
    /// Win32 POINT: x and y of a point in pixels.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int X;
        public int Y;
    }
}
