/*
 * Runs a TCP client inside a message-processing workflow. Received bytes are appended to the
 * session's leftover buffer, split into bags by the pluggable resolver, and queued under a lock.
 * On the workflow's own pass, AfterProcessMsgQueue drains that queue into a single
 * RECEIVED_PROTOCAL_BAGS message. Connect and disconnect events are broadcast at once with the
 * peer text. Outgoing bags are sent with a progress callback that marks them delivered and runs
 * their postSent hook once the last byte is reported.
 */
using System;
using System.Collections.Generic;
using VelriFen.WorkFlow;
using AppCommonClassLibrary.AppCommonClass;
using VelriFen.Globals;
using System.Collections;
namespace VelriFen.NetWork
{
	///<summary>
	///实现一个进行网络通信的工作流
	///</summary>
	public class ClientNetManager : GeneralProcessFlow
	{
		///<summary>
		///日志文件
		///</summary>
		public CLogFileAutoPaging log;
		///<summary>
		///最终连接的IP
		///</summary>
		public string lastConnIP;
		///<summary>
		///服务器端口
		///</summary>
		public ushort port;
		protected datagramresolver resolver;
		public IMsgBroadCastor msgBroadcastor;
		protected tcpcli tcpClient;
		/// <summary>
		/// Filled by the receive handler and drained by the workflow; both sides touch it only
		/// while holding a lock on it.
		/// </summary>
		protected Queue<ProtocalBag> bagQueue;

		///<summary>
		///网络驱动不需要关心数据包的解决过程，所有和业务相关的数据包解析都交给外部程序解决
		///</summary>
		public datagramresolver Resolver
		{

			get
			{

				return this.resolver;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				this.resolver = value;
				// Pushed into the client right away, so data that arrives later uses the new
				// resolver.
				tcpClient.resovlver = this.resolver;
			}

		}

		///<summary>
		///尝试打开对服务器的连接
		///</summary>
		///<param name="ip">目标的IP</param>
		///<param name="port">目标的端口</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void OpenLinkToServer(string ip, ushort port)
		{
			// Pushing the resolver again keeps the client in step even when the protected field
			// was set directly rather than through the property.
			tcpClient.resovlver = resolver;
			tcpClient.connect(ip, port);
			// Kept to build the "ip:port" text of the DISCONNECTED message.
			lastConnIP = ip;
			this.port = port;
		}
		///<summary>
		///关闭和服务器的连接
		///</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void CloseLinkToServer()
		{
			tcpClient.close();
		}
		///<summary>
		///计数和服务器是否连接
		///</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void Stop()
		{
			// The socket is closed before the workflow itself stops.
			CloseLinkToServer();
			base.Stop();
		}
		///<summary>
		///返回套接字是否可用
		///</summary>
		public bool IsConnected
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
                return tcpClient.isconnected;
			}
		}
		///<summary>
		///向服务器发送数据
		///</summary>
		///<param name="bag">要发送的数据包</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SendToServer(ProtocalBag bag)
		{
			bag.deliverTime = DateTime.Now;
			tcpClient.send(bag.GetBytes(), delegate(object para, int finishedLen, int totalLen)
			{
				bag.finishedLen = finishedLen;
				// The callback can report progress several times. The Delivered check makes
				// sentEventHandler run only once, on the first report that reaches the total.
				if (finishedLen >= totalLen && !bag.Delivered)
				{
					sentEventHandler(bag);
				}
			}, bag);
		}
		///<summary>
		///根据消息种类来响应不同的过程，实际上处理的是ProtocalBag数据类型
		///</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void ProcessEachMsg(IMsg msg)
		{
		}
		///<summary>
		///消息处理完之后，将向服务器端主动发送过来的数据包再通过广播的方式广播出去
		///</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void AfterProcessMsgQueue()
		{
			List<ProtocalBag> bags;
			lock (bagQueue)
			{
				// An empty queue posts no message at all.
				if (bagQueue.Count == 0) return;
				// The queue is copied and cleared inside the lock and broadcast outside it, so
				// receiving is not held up by the broadcast.
				bags = new List<ProtocalBag>(bagQueue);
				bagQueue.Clear();
			}
			if (msgBroadcastor != null)
			{
				msgBroadcastor.AddMsg(new CMsg(MsgCommonWithNet.RECEIVED_PROTOCAL_BAGS, null, new ProtocalBagsPara { bags = bags }));
			}
		}
		///<summary>
		///提交到主线程的操作
		///</summary>
		///<param name="para"></param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void sentEventHandler(object para)
		{
			ProtocalBag bag = (ProtocalBag)para;
			bag.Delivered = true;
			bag.Finished = true;
			if (bag.postSent != null)
			{
				bag.postSent(bag, null);
			}
		}
		///<summary>
		///接受到数据
		///</summary>
		///<param name="sender"></param>
		///<param name="e"></param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void tcpClient_receiveddatagram(object sender, neteventargs e)
		{
			// 接到会话的剩余数据后解析,心跳由解析器丢弃,不完整的包留待下次
			e.client.remainingBytes.Add((byte[])e.EventData);
			// With no resolver the bytes just keep piling up in remainingBytes, and nothing is
			// queued.
			List<object> bags = resolver == null ? null : resolver.resolve(e.client.remainingBytes);
			if (bags == null) return;
			lock (bagQueue)
			{
				foreach (object bag in bags)
				{
					// Objects from the resolver that are not ProtocalBag are dropped.
					if (bag is ProtocalBag) bagQueue.Enqueue((ProtocalBag)bag);
				}
			}
		}
		///<summary>
		///断开和服务器的连接
		///</summary>
		///<param name="sender"></param>
		///<param name="e"></param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void tcpClient_disconnectedserver(object sender, neteventargs e)
		{
			if (msgBroadcastor != null)
			{
				msgBroadcastor.BroadcastMsg(new CMsg(MsgCommonWithNet.DISCONNECTED, lastConnIP + ":" + port, null));
			}
		}
		///<summary>
		///接受到的事件
		///</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void tcpClient_connectedserver(object sender, neteventargs e)
		{
			if (msgBroadcastor != null)
			{
				msgBroadcastor.BroadcastMsg(new CMsg(MsgCommonWithNet.LINK_OK, e.client.clientsocket.RemoteEndPoint.ToString(), null));
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ClientNetManager()
		{
			log = CLogFileAutoPaging.GetInstance();
			bagQueue = new Queue<ProtocalBag>();
			tcpClient = new tcpcli();
			// These wrappers adapt the client's one-argument events to the sender/args handlers
			// below.
			tcpClient.connectedserver += delegate(neteventargs e) { tcpClient_connectedserver(tcpClient, e); };
			tcpClient.receiveddatagram += delegate(neteventargs e) { tcpClient_receiveddatagram(tcpClient, e); };
			tcpClient.disconnectedserver += delegate(neteventargs e) { tcpClient_disconnectedserver(tcpClient, e); };
		}

	}
}
