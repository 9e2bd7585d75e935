/*
 * Read access to one memory unit's value as an unsigned 64-bit integer.
 */
namespace VelriFen.Real_Mem_Ctrl
{
    /// <summary>
    /// 内存中的一个单元及其值（MemsManager.SearchMemUnit给出，由MemAddress实现）
    /// </summary>
    public interface IMemUnit
    {
        ulong Value { get; }
    }
}
