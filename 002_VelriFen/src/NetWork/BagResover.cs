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
			// Returns null, so callers must handle a null list.
			return default(List<object>);
		}
		/// <summary>
		/// Leaves _bagObj and log null.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public BagResover()
		{
		}
	}
}
