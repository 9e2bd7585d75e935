/*
 * Read/write permission levels, and objects that can give their memory address.
 */
namespace VelriFen.ControllerFrame.MemBase
{
    // 读写权限
    public enum RWPermission
    {
        READ,
        WRITE,
        READANDWRITE
    }

    // 能给出自己内存地址的对象
    public interface IToMemAddr
    {
        MemAddress ToMemAddr();
    }
}
