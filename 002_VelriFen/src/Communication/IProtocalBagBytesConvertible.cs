/*
 * Converts between a protocol packet and its raw bytes in both directions.
 */
namespace VelriFen.Communication
{
    /// <summary>
    /// 协议包与字节数组互转
    /// </summary>
    public interface IProtocalBagBytesConvertible
    {
        byte[] Bag2Bytes();
        object Bytes2Bag(byte[] protocalBytes);
    }
}
