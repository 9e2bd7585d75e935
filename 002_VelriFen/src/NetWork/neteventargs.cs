/*
 * Defines the event delegates of the network classes and their argument type. neteventargs pairs
 * the session an event concerns with optional data: received bytes for receive events, and
 * tcpsvr's SendInfo during chunked sends. tcpsvr raises serverfull with a null session.
 */
using System;

namespace VelriFen.NetWork
{
    /// <summary>网络事件(连接、断开、收到数据、服务器已满)</summary>
    public delegate void netevent(neteventargs e);

    /// <summary>发送进度: 已发送长度 finishedLen, 总长度 totalLen</summary>
    public delegate void afterSend(object para, int finishedLen, int totalLen);

    public class neteventargs : EventArgs
    {
        session _client;
        object _eventData;

        public neteventargs(session client) { _client = client; }
        public neteventargs(session client, object eventData)
            : this(client) { _eventData = eventData; }

        public session client { get { return _client; } }

        /// <summary>
        /// Settable, so a handler or a send chain can replace the data carried by an existing
        /// argument object.
        /// </summary>
        public object EventData { get { return _eventData; } set { _eventData = value; } }
    }
}
