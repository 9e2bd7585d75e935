/*
 * Field layout of the Win32 message structure, for native calls that fill in or read a message.
 */
using System;

namespace VelriFen.Win32
{
    public struct MSG
    {
        public IntPtr HWND;

        public UInt32 MESSAGE;

        public IntPtr WPARAM;

        public IntPtr LPARAM;

        public UInt32 Time;

        public POINT PT;
    }
}
