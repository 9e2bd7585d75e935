/*
 * Holds a rectangle as X, Y, Width and Height integers.
 */
using System.Windows.Forms;

namespace VelriFen.Win32
{
    public struct RECT
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;
    }
}
