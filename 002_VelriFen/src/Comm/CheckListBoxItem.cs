/*
 * Pairs a value with its checked state for a checkable list.
 */
namespace VelriFen.Comm
{
    /// <summary>
    /// 可勾选列表中的一项
    /// </summary>
    public class CheckListBoxItem
    {
        public bool Checked { get; set; }
        public object Value { get; set; }
    }
}
