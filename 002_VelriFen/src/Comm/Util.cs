using System.Text;

namespace VelriFen.Comm
{
    /// <summary>
    /// DTU 编号文本与字节的转换
    /// </summary>
    public class Util
    {
        /// <summary>
        /// 字节逐个作为字符，{ 0x31, 0x32 } -> "12"
        /// </summary>
        public string ByteToString(byte[] bytes)
        {
            return Encoding.ASCII.GetString(bytes);
        }

        /// <summary>
        /// 字符逐个作为字节，"12" -> { 0x31, 0x32 }
        /// </summary>
        public static byte[] StringToByte(string str)
        {
            return Encoding.ASCII.GetBytes(str);
        }

        /// <summary>
        /// V002 格式的 .frym 记录自第 0 个字节开始
        /// </summary>
        public int readStartIndex_DTU_V002()
        {
            return 0;
        }

        /// <summary>
        /// 编号第二位为数字 0~4 的属于小组
        /// </summary>
        public bool Belong2SmallGroup(byte b)
        {
            return b >= (byte)'0' && b <= (byte)'4';
        }
    }
}
