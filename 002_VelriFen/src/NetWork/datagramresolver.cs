/*
 * Splits received data into separate commands at a terminator. The string overload splits at the
 * configured end tag; every piece becomes a command, the last unterminated piece included, and
 * that piece is also left in rawdatagram. The CusByteArray overload splits at the fixed marker
 * "!@#$%^", returns only the complete frames, and cuts them from the buffer so that partial data
 * waits for the next call. Both return null instead of an empty result, and Start and Stop are
 * empty hooks for derived resolvers.
 */
using System;
using System.Collections.Generic;

namespace VelriFen.NetWork
{
	/// <summary>
	/// 负责把原始报文按分隔标记拆分成命令数组
	/// </summary>
	public class datagramresolver
	{
		string _endtag;      //解析使用尾标记定义
		string endtag
		{ 
			// When the stored tag contains any of the listed characters the property yields an
			// empty tag, which makes resolve stop splitting and return the whole text as one
			// command.
			get{ return _endtag.IndexOfAny(new char[] { '\0', '\a', '\b', '\x00C', '\xFF' }) < 0 ? _endtag : ""; } 
		}

        /// <summary>禁止使用默认化构造</summary>
        protected datagramresolver() { }
        
        /// <summary>
        /// 设置服务器/客户端产生对象的转换标记
        /// </summary>
        /// <param name="endtag">转换标志 </param>
		public datagramresolver(string endtag) { _endtag = endtag;}

        /// <summary>
        /// 把原始源报文解析成单个命令数组使用
        /// </summary>
        /// <param name="rawdatagram"></param>
        /// <returns></returns>
        public virtual string[] resolve(ref string rawdatagram) 
        { 
            List<string> commands = new List<string>();
            int index = 0;
            while (true)
            {
                // Example with tag "\r\n": "a\r\nb\r\nc" yields a, b and c, and rawdatagram ends
                // as "c"; "a\r\n" yields just "a" and leaves rawdatagram empty.
                index = endtag.Length > 0 ? rawdatagram.IndexOf(endtag, StringComparison.Ordinal) : -1;
                if (index < 0) { if (rawdatagram.Length > 0) commands.Add(rawdatagram); break; }

                commands.Add(rawdatagram.Substring(0, index));
                rawdatagram = rawdatagram.Substring(index + endtag.Length, rawdatagram.Length - index - endtag.Length);
            }
            
            // An empty input gives no command, and callers get null rather than an empty array.
            if (commands.Count < 1) return null;

            string[] resultcmd = new string[commands.Count];
            commands.CopyTo(resultcmd);
            return resultcmd;
        }

        public virtual List<object> resolve(CusByteArray recvData)
        {
            List<object> commands = new List<object>();  
            int start = 0;
            // The position is set to 0 before the first search and past each marker after it, so
            // each find call is given the position after the last marker.
            recvData.curIdx = 0;
            while (true)
            {
                int ret = recvData.find("!@#$%^");
                if (ret == -1)
                {
                    break;
                }
                else
                {
                    //标记前没有内容(如问候/心跳)时不产生空报文
                    if (ret > start) commands.Add(recvData.toBytes(start, ret - start));
                    // Example: "AB!@#$%^!@#$%^CD" finds a marker at 2 and adds "AB"; the next
                    // marker at 8 equals start, so nothing is added; start ends at 14 and CutFront
                    // leaves "CD".
                    recvData.curIdx = ret + "!@#$%^".Length;
                    start = recvData.curIdx;
                    continue;
                }
            }
            //去掉已解析的部分,不完整的报文留待下次
            recvData.CutFront(start);
            // The buffer has already been cut when this returns null, so consumed heartbeat
            // markers are not seen again.
            if (commands.Count < 1)
            {
                return null;
            }
            else
            {
                return commands;
            }
        }
 
		//解析器是否是用户自定义的开始
		public virtual void Start() { }

		//解析器是否是用户自定义的结束
		public virtual void Stop() { }

		
	}
}
