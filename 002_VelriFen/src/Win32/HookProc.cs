namespace VelriFen.Win32
{
    /// <summary>
    /// Hook procedure given to SetWindowsHookEx; its result is passed on like CallNextHookEx's.
    /// </summary>
    public delegate int HookProc(int nCode, nint wParam, nint lParam);
}
