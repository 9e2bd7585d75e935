using System;
namespace VelriFen.Win32
{
    /// <summary>
    /// Field order and types must match the native mouse hook structure, because the struct is
    /// filled from unmanaged memory by layout (MSLLHOOKSTRUCT of WH_MOUSE_LL).
    /// </summary>
    public struct MouseHookStruct
    {
        public POINT Point;
        public uint MouseData;
        public uint Flags;
        public uint Time;
        public UIntPtr ExtraInfo;
    }
}
