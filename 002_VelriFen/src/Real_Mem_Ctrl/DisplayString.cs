namespace VelriFen.Real_Mem_Ctrl
{
    /// <summary>
    /// 控件显示的文字（CtrlAndMemOp.GetFormattedDisplays逐项给出）
    /// </summary>
    public class DisplayString
    {
    }
}
