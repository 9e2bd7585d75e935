/*
 * Holds the state of one TCP connection: the socket, an id taken from the socket handle, receive
 * buffers and application objects. Equality and hashing go through sessionid, so two session
 * objects over the same handle value count as equal. remainingBytes collects the unparsed bytes
 * between receives for tcpsvr's resolver. close shuts the socket down, closes it and clears ipEnd.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace VelriFen.NetWork
{
	/// <summary>
	/// 关联客户端socket和任意一個应用层需要的业用数据,可把所有应用数据添加上一個对象,这樣,当tcp算服
	/// 务器在执行一个命令或复杂事务的过程中,需要用到的所有参数,包括操作的状态都可以放在这个对象中保持
	/// 一致性(配合事务使用)
	/// </summary>
	public class session
	{
		/// <summary>会话退出类型枚举 </summary>
		public enum exittype { normalexit,exceptionexit }
		
		/// <summary>
		/// The socket handle is cast to int once, in the constructor.
		/// </summary>
		sessionid _id;              //唯一标识符,这里用socket的handle
		/// <summary>
		/// tcpsvr stores here the list of frames resolved from the last receive, or null when none
		/// was complete.
		/// </summary>
		object _datagram;           //每次读取数据报,可以是字符串,字节数组等,根据情况转化
		object appObj;              //应用层自定义类型数据
		Socket _clisock;            //服务器用到的客户端socket
		exittype _exittype;			

        public DateTime logonTime;
        public bool bIsValid = false;

        /// <summary>
        /// Replaced on each receive with a copy of just the bytes read, so its Length equals that
        /// chunk's byte count.
        /// </summary>
        public byte[] recvBuffer = null;
        /// <summary>
        /// Starts as an empty array, never null, so the first receive can append to it directly.
        /// </summary>
        public CusByteArray remainingBytes = new CusByteArray(new byte[0]);
        protected object appObj2;
        public System.Net.IPEndPoint ipEnd=null;
		
		/// <summary>客户端唯一标识 </summary>
		public sessionid id{ get { return _id; } }

        /// <summary>客户端应用层自定义数据 </summary>
        public object AppObj { get { return appObj; } set { appObj=value; } }

        public object AppObj2 { get { return appObj2; } set { appObj2 = value; } }
		
		/// <summary>客户端数据报 </summary>
		public object datagram { get { return _datagram; } set { _datagram=value; } }

		/// <summary>取得客户端socket对象 </summary>
		public Socket clientsocket { get { return _clisock; } }

		/// <summary>取得设置会话退出类型 </summary>
        public exittype typeofexit { get { return _exittype; } set { _exittype=value; } }

		//物存储功能
		public override int GetHashCode() { return id.GetHashCode(); }
		public override bool Equals(object obj) 
		{
			// Compares only the ids, through sessionid.Equals.
			return id.Equals(((session)obj).id);
		}

		//物存储功能
		public override string ToString() { return _clisock.RemoteEndPoint.ToString(); }

		//初始化标识
		public session(Socket clisock) 
		{ 
			_clisock = clisock; 
			// The id keeps this value after the socket is closed, so a closed session still hashes
			// and compares the same way.
			_id = new sessionid((int)_clisock.Handle);
			_exittype = exittype.normalexit;
		}

		//关闭客户端连接
		public void close()
		{
            if (_clisock != null)
            {
                // Shutdown failures, for example when the peer has already gone, are ignored so
                // that Close still runs.
                try { _clisock.Shutdown(SocketShutdown.Both); } catch (Exception) { }//关闭通信(对方已断开或已关闭过时跳过)
                _clisock.Close() ;    //关闭客户端
            }

            ipEnd = null;
		}
	}
}
