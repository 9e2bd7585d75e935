using System;
using System.Collections.Generic;
using VelriFen.Globals;
using AppCommonClassLibrary.AppCommonClass;
namespace VelriFen.NetWork
{
	///<summary>
	///实现解析二进制流的类
	///</summary>
	public class BagResover : datagramresolver
	{
		///<summary>
		///辅助调试
		///</summary>
		public CLogFileAutoPaging log;
		///<summary>
		///记录将返回的数据包，这里的数据包的结构比较简单，只是进行了一定的包装
		///将此数据包放到CmdQueue中，需要客户端进行解析
		///</summary>
		protected ProtocalBag _bagObj;
		///<summary>
		///读取所解析出来的数据包对象
		///</summary>
		public ProtocalBag bagObj
		{
			get
			{
                // Returns the packet last stored, or null if none has been stored.
                return this._bagObj;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{

				this._bagObj = value;
			}

		}
		///<summary>
		///解析二进制数据流，生成对象的唯一接口
		///</summary>
		///<param name="recvList">记录数据包的可使用空间</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override List<object> resolve(CusByteArray recvList)
		{
			// Returns null when no whole bag is there yet, so callers must handle a null list.
			// Heartbeat tokens between bags are dropped; a partial bag stays in recvList.
			List<object> bags = new List<object>();
			byte[] token = System.Text.Encoding.ASCII.GetBytes("!@#$%^");
			while (recvList.Length >= 9 || (recvList.Length >= token.Length && recvList.IndexOf(token, 0) == 0))
			{
				if (recvList.IndexOf(token, 0) == 0)
				{
					recvList.CutFront(token.Length);
					continue;
				}
				int len = MyFunction.ByteArrayToInt(recvList.ToBytes(1, 4), 0);
				if (len < 4 || len > tcpsvr.maxdatagramsize)
				{
					// A bad length leaves no way to find the next bag: what was received is dropped.
					log.Error("bad bag length " + len + ", " + recvList.Length + " bytes dropped");
					recvList.Clear();
					break;
				}
				if (recvList.Length < 5 + len)
				{
					break;
				}
				bagObj = new GeneralNetBag().ParseProtocalBagFromBytes(recvList.ToBytes(0, 5 + len));
				bagObj.recvTime = DateTime.Now;
				recvList.CutFront(5 + len);
				bags.Add(bagObj);
			}
			return bags.Count > 0 ? bags : null;
		}
		/// <summary>
		/// Leaves _bagObj null.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public BagResover()
		{
			log = CLogFileAutoPaging.GetInstance();
		}
	}
}
