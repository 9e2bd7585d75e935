namespace VelriFen.Win32
{
    /// <summary>
    /// Win32 virtual-key codes of the mouse buttons, modifier and lock keys asked of GetKeyState.
    /// </summary>
    public enum VirtualKeys : int
    {
        LButton = 0x01,
        RButton = 0x02,
        MButton = 0x04,
        Shift = 0x10,
        Control = 0x11,
        Menu = 0x12,
        CapsLock = 0x14,
        NumLock = 0x90,
        Scroll = 0x91
    }
}
