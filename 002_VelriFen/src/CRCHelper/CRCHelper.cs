using VelriFen.Globals;

namespace VelriFen.CRCHelper
{
    /// <summary>
    /// 报文字节帮助
    /// </summary>
    public static class CRCHelper
    {
        /// <summary>
        /// 取 bytes 中自 start 起 len 个字节的十六进制文本
        /// </summary>
        public static string retbytesStr(byte[] bytes, int start, int len)
        {
            byte[] sub = new byte[len];
            System.Array.Copy(bytes, start, sub, 0, len);
            return StringHelper.ByteToString(sub);
        }
    }
}
