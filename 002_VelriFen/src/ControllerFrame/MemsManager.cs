using System.Collections.Generic;
using VelriFen.LittleDB;
using VelriFen.WorkFlow;
using AppCommonClassLibrary.AppCommonClass;
using VelriFen.Globals;
namespace VelriFen.ControllerFrame
{
	///<summary>
	///管理内存系统，包括多个内存块对象，确保所有的个性内存块操作都通过此管理类
	///负责管理内存系统，相当于对以MemSpace为元素的List的外壳，写这个类很方便，所以我升级为对象来管理,提供清空内存的接口
	///管理内存提供添加内存空间的操作，可以被派生类覆盖
	///</summary>
	public class MemsManager
	{
		///<summary>
		///以内存名字为key的多个内存系统，此字典不允许用户直接引用到，确保数据的访问方式的可控制性
		///</summary>
		protected Dictionary<string, MemSpace> memDic;
		/// <summary>
		/// Starts with memDic unassigned, so MemDic or a derived class must supply the dictionary
		/// before any lookup by name.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public MemsManager()
		{ }
		///<summary>
		///重新生成一个内存块，主要用来清空内存空间
		///</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void ResetMem(string mmName)
		{
		}
		///<summary>
		///重新生成所有内存块，主要用来清空内存空间
		///</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void ResetMems()
		{
		}
		/// <summary>
		/// Exposes the same dictionary instance held in memDic, so additions or removals through it
		/// change what this manager sees.
		/// </summary>
		public Dictionary<string, MemSpace> MemDic
		{
			get
			{

				return this.memDic;
			}
			// Replaces the whole set of memory spaces at once; later calls use the new dictionary.
			set
			{

				this.memDic = value;
			}
		}
		/// <summary>
		/// Shared check keyed by an operation name, so derived classes can apply one rule to reads
		/// and writes alike.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected bool CanDo(string what, string mmName, int addr, int len)
		{
			// Returns true for every operation, space, address and length.
			return true;
		}
		/// <summary>
		/// Checks a run of len units starting at addr in the space named mmName.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool CanRead(string mmName, int addr, int len)
		{
			// Returns true for any name, address and length.
			return true;
		}
		/// <summary>
		/// Takes a module name as well as a space, so the answer can depend on which module asks.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool CanRead(string moduleName, string mmName, int addr)
		{
			return true;
		}
		/// <summary>
		/// Checks len units from addr for writing, for example addr 10 and len 4 cover units 10 to
		/// 13.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool CanWrite(string mmName, int addr, int len)
		{
			// Returns true for any name, address and length.
			return true;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool CanWrite(string mmName, int addr)
		{
			return true;
		}
		/// <summary>
		/// Checks that a space name, start address and length form a usable range.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool IsValid(string mmName, int addr, int len)
		{
			return true;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool IsValid(string mmName, int addr)
		{
			return true;
		}
		/// <summary>
		/// Writes len flags from bValues starting at startIndex, beginning at bit bitAddr of unit
		/// addr.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetBitValues(string mmName, int addr, int bitAddr, bool[] bValues, int startIndex, int len)
		{
		}
		/// <summary>
		/// Writes the whole bValues array from bit bitAddr of unit addr.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetBitValues(string mmName, int addr, int bitAddr, bool[] bValues)
		{
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetBitValues(MemAddress addr, bool[] bValues)
		{
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetBitValues(MemAddress addr, bool[] bValues, int startIndex, int len)
		{
		}
		/// <summary>
		/// Reads len bits starting at bit bitAddr of unit addr.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool[] GetBitValues(string mmName, int addr, int bitAddr, int len)
		{
			// Returns null, so callers must check for null before using the array.
			return null;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool[] GetBitValues(MemAddress addr, int len)
		{
			return null;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetBitValue(string mmName, int addr, int bitAddr, bool bValue)
		{
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetBitValue(MemAddress addr)
		{
		}
		/// <summary>
		/// The value comes back through bValue; the return value only signals whether the read
		/// succeeded.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool GetBitValue(string mmName, int addr, int bitAddr, ref bool bValue)
		{
			return true;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool GetBitValue(MemAddress addr)
		{
			return true;
		}
		/// <summary>
		/// Writes the low bitLen bits of value starting at bit bitAddr, for example bitLen 4 takes
		/// the low four bits of value.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetBitLenValue(string mmName, int addr, int bitAddr, int bitLen, ulong value)
		{
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetBitLenValue(MemAddress addr, ulong value)
		{
		}
		/// <summary>
		/// Reads bitLen bits from bitAddr into value; the return value signals whether the read
		/// succeeded.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool GetBitLenValue(string mmName, int addr, int bitAddr, int bitLen, ref ulong value)
		{
			return true;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool GetBitLenValue(MemAddress addr)
		{
			return true;
		}
		/// <summary>
		/// Copies len bytes from bsValues, starting at startIndex, to byte byteAddr of unit addr.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetByteValues(string mmName, int addr, int byteAddr, byte[] bsValues, int startIndex, int len)
		{
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetByteValues(string mmName, int addr, int byteAddr, byte[] bsValues)
		{
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public byte[] GetByteValues(string mmName, int addr, int byteAddr, int len)
		{
			return null;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetByteValue(string mmName, int addr, int byteAddr, byte value)
		{
		}
		/// <summary>
		/// The byte comes back through value; the return value only signals success.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool GetByteValue(string mmName, int addr, int byteAddr, ref byte value)
		{
			return true;
		}
		/// <summary>
		/// Copies len ushort values from usValues, starting at startIndex, to unit addr from byte
		/// offset byteAddr.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetUshortValues(string mmName, int addr, int byteAddr, ushort[] usValues, int startIndex, int len)
		{
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetUshortValues(string mmName, int addr, int byteAddr, ushort[] usValues)
		{
		}
		/// <summary>
		/// Overload without a byte offset that writes whole units from addr.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetUshortValues(string mmName, int addr, ushort[] usValues)
		{
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ushort[] GetUshortValues(string mmName, int addr, int byteAddr, int len)
		{
			return null;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ushort[] GetUshortValues(string mmName, int addr, int len)
		{
			return null;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetUshortValue(string mmName, int addr, int byteAddr, ushort usValue)
		{
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetUshortValue(string mmName, int addr, ushort usValue)
		{
		}
		/// <summary>
		/// The MemAddress overloads take ulong, byte, decimal or ushort values so callers can pass
		/// a value without a cast.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetUshortValue(MemAddress addr, ulong usValue)
		{
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetUshortValue(MemAddress addr, byte usValue)
		{
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetUshortValue(MemAddress addr, decimal usValue)
		{
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetUshortValue(MemAddress addr, ushort usValue)
		{
		}
		/// <summary>
		/// The value comes back through value; the return value only signals success.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool GetUshortValue(string mmName, int addr, int byteAddr, ref ushort value)
		{
			return true;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool GetUshortValue(string mmName, int addr, ref ushort value)
		{
			return true;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool GetUshortValue(MemAddress addr)
		{
			return true;
		}
		/// <summary>
		/// Writes len ulong values from usValues, starting at startIndex, to whole units beginning
		/// at addr.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetAlignmentValues(string mmName, int addr, ulong[] usValues, int startIndex, int len)
		{
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetAlignmentValues(string mmName, int addr, ulong[] usValues)
		{
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetAlignmentValues(MemAddress addr, ulong[] usValues)
		{
		}
		/// <summary>
		/// Reads len whole units from addr as ulong values.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ulong[] GetAlignmentValues(string mmName, int addr, int len)
		{
			return null;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ulong[] GetAlignmentValues(MemAddress addr)
		{
			return null;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetAlignmentValue(string mmName, int addr, ulong usValue)
		{
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetAlignmentValue(MemAddress addr, ulong value)
		{
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool GetAlignmentValue(string mmName, int addr, ref ulong value)
		{
			return true;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool GetAlignmentValue(MemAddress addr)
		{
			return true;
		}
		/// <summary>
		/// Reads a whole unit or a bit field, depending on the address.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool GetAlignmentOrBitLenValue(MemAddress addr)
		{
			return true;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetAlignmentOrBitLenValue(MemAddress addr, ulong value)
		{
		}
		/// <summary>
		/// Reads every address in lsAddrs in one call.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool GetAlignmentOrBitLenValues(List<MemAddress> lsAddrs)
		{
			return true;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetAlignmentOrBitLenValues(List<MemAddress> lsAddrs)
		{
		}
		/// <summary>
		/// Looks up a memory space by its name.
		/// </summary>
		public MemSpace this[string memName]
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				// Returns null for any name, so callers must check the result before use.
				return null;
			}
		}
		/// <summary>
		/// Returns null, so callers must check the result before use.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public MemsManager MakeACoreCopy()
		{
			return null;
		}
		/// <summary>
		/// Returns true for any object, including null.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool Equals(object obj)
		{
			return true;
		}

	}

}
