/*
 * Marks types that rebuild their own state from a byte array.
 */
namespace VelriFen.Globals
{
    /// <summary>
    /// 可由字节自行还原的对象（BytesHelper.Bytes2Obj）
    /// </summary>
    public interface ICusSerializable
    {
        void FromBytes(byte[] bytes);
    }
}
