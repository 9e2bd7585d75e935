/*
 * Converts between strings and bytes with the encoding chosen at construction, and offers two byte
 * hooks, getEncodedbytes and getUncodedbytes. The hooks return their input unchanged, so derived
 * classes override them to transform data. tcpcli and tcpsvr pass every outgoing buffer through
 * getEncodedbytes and use getencodingbytes for text replies such as error messages. Both network
 * classes substitute a Default coder when given null.
 */
using System.Text;

namespace VelriFen.NetWork
{
	/// <summary>
	/// 编码类:取得要编码的字符串,加密后返回编码的字节数组,待服务器或客户端处理后能解码
	/// </summary>
	public class coder
	{
		/// <summary>编码方法 </summary>
		public enum encodingmothord { Default=0,unicode,utf8,ascii }
		/// <summary>
		/// Any value outside the named members falls through to Encoding.Default in getencoding.
		/// </summary>
		private encodingmothord _encodingmothord;     //字符加密/解密方法

		/// <summary>
		/// Leaves the method at its zero value, Default, so derived classes built this way use
		/// Encoding.Default.
		/// </summary>
		protected coder () { }
		
        /// <summary>
        /// deal info init
        /// </summary>
        /// <param name="encodingmothord">编码方法</param>
		public coder (encodingmothord encodingmothord) { _encodingmothord = encodingmothord; }

        /// <summary>
        /// decode data ,if need
        /// </summary>
        /// <param name="databytes">bytes size</param>
        /// <param name="size">src size</param>
        /// <returns></returns>
        public virtual string getencodingstring(byte[] databytes, int size) 
        {
            // Only the first size bytes are decoded; a size larger than the array makes
            // Encoding.GetString throw.
            return getencoding().GetString(databytes, 0, size); 
        }
		
        /// <summary>
        /// encoding data in mothord
        /// </summary>
        /// <param name="datagram">the src data</param>
        /// <returns>encoded bytes</returns>
        public virtual byte[] getencodingbytes(string datagram)
        {
            return getencoding().GetBytes(datagram);
        }

        /// <summary>
        /// 构造时选定的编码方法对应的编码
        /// </summary>
        private Encoding getencoding()
        {
            // The encoding is looked up on each call; for example "AB" becomes 4 bytes with
            // unicode and 2 with utf8 or ascii.
            switch (_encodingmothord)
            {
                case encodingmothord.unicode: return Encoding.Unicode;
                case encodingmothord.utf8: return Encoding.UTF8;
                case encodingmothord.ascii: return Encoding.ASCII;
                default: return Encoding.Default;
            }
        }

        /// <summary>
        /// 加密编码过的字符串字节序列
        /// </summary>
        /// <param name="datagram">待加密的字节序列</param>
        /// <returns>返回加密过的字节序列</returns>
        public virtual byte[] getEncodedbytes(byte[] datagram) { return datagram; }

        /// <summary>
        /// 解密编码过的字符字节序列
        /// </summary>
        /// <param name="datagram">待解密的字节序列</param>
        /// <returns>返回解密过的字节序列</returns>
        public virtual byte[] getUncodedbytes(byte[] datagram, int len)  { return datagram; }
    }
}
