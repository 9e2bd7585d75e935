/*
 * Keeps named memory spaces and gives typed access to them: bits, bytes, ushorts, whole units and
 * bit fields. Each space is a byte array split into units of Align bytes, with read, write and
 * valid flags for every unit. Every memory accessor touches the bytes only after CanDo has checked
 * each unit the access spans, as counted by UnitsOf. A refused write returns silently; a refused
 * read yields null or false. Multi-byte values are laid out high byte first, and the MemAddress
 * overloads unpack an address and read into or write from its addrValue. Next to the memory sit a
 * change tracker for IsMemChanged and a path-keyed object registry.
 */
using System;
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
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public MemsManager()
		{
			// Starts empty. Spaces enter through MemDic, which hands out the live dictionary.
			memDic = new Dictionary<string, MemSpace>();
		}
		///<summary>
		///重新生成一个内存块，主要用来清空内存空间
		///</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void ResetMem(string mmName)
		{
			// An unknown name leaves everything as it is.
			MemSpace old = this[mmName];
			if (old == null) return;
			// The old object is swapped out, not cleared, so a caller still holding the old
			// MemSpace keeps seeing its old bytes.
			MemSpace space = new MemSpace { Name = old.Name, Len = old.Len, Align = old.Align };
			space.AllocateMem();
			memDic[mmName] = space;
		}
		///<summary>
		///重新生成所有内存块，主要用来清空内存空间
		///</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void ResetMems()
		{
			// ResetMem writes into memDic, so the loop walks a copy of the keys rather than the
			// live key collection.
			foreach (string mmName in new List<string>(memDic.Keys))
			{
				ResetMem(mmName);
			}
		}
		/// <summary>
		/// The getter returns the dictionary itself, not a copy, so additions made through it are
		/// seen everywhere. After setting null, the indexer returns null and every access check
		/// refuses.
		/// </summary>
		public Dictionary<string, MemSpace> MemDic
		{
			get
			{

				return this.memDic;
			}
			set
			{

				this.memDic = value;
			}
		}
		/// <summary>
		/// Shared check keyed by an operation name ("read", "write", "valid"): the space must exist,
		/// addr..addr+len-1 must lie in it and every unit's flag must allow the operation.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected bool CanDo(string what, string mmName, int addr, int len)
		{
			MemSpace space = this[mmName];
			// Len counts units, not bytes, because the flags are indexed per unit. Example: with
			// Len 10, addr 8 and len 3 give 11 > 10 and the access is refused. A len of 0 passes
			// with no flag checked.
			if (space == null || space.mem == null || addr < 0 || len < 0 || addr + len > space.Len)
				return false;
			// Any operation name other than "read" or "write" checks the valid flags.
			bool[] flags = what == "read" ? space.lsRead : (what == "write" ? space.lsWrite : space.lsValid);
			for (int i = addr; i < addr + len; i++)
			{
				if (!flags[i]) return false;
			}
			return true;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool CanRead(string mmName, int addr, int len)
		{
			return CanDo("read", mmName, addr, len);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool CanRead(string moduleName, string mmName, int addr)
		{
			// moduleName is not used; only the single unit addr is checked.
			return CanDo("read", mmName, addr, 1);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool CanWrite(string mmName, int addr, int len)
		{
			return CanDo("write", mmName, addr, len);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool CanWrite(string mmName, int addr)
		{
			return CanDo("write", mmName, addr, 1);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool IsValid(string mmName, int addr, int len)
		{
			return CanDo("valid", mmName, addr, len);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool IsValid(string mmName, int addr)
		{
			return CanDo("valid", mmName, addr, 1);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetBitValues(string mmName, int addr, int bitAddr, bool[] bValues, int startIndex, int len)
		{
			// Worked: with Align 2 a unit holds 16 bits, so bitAddr 10 and len 10 span
			// (10+10-1)/16+1 = 2 units, and both flags from addr onward must allow writing.
			if (!CanWrite(mmName, addr, UnitsOf(mmName, bitAddr, len, 1))) return;
			MemSpace space = memDic[mmName];
			for (int i = 0; i < len; i++)
			{
				byte mask;
				// Bits past the end of a unit roll into the following units. BitByte gives the
				// byte and mask for each bit.
				int idx = BitByte(space, addr, bitAddr + i, out mask);
				if (bValues[startIndex + i]) space.mem[idx] |= mask;
				else space.mem[idx] &= (byte)~mask;
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetBitValues(string mmName, int addr, int bitAddr, bool[] bValues)
		{
			// Writes the whole array from index 0.
			SetBitValues(mmName, addr, bitAddr, bValues, 0, bValues.Length);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetBitValues(MemAddress addr, bool[] bValues)
		{
			SetBitValues(addr.MemName, addr.Addr, addr.BitAddr, bValues, 0, bValues.Length);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetBitValues(MemAddress addr, bool[] bValues, int startIndex, int len)
		{
			SetBitValues(addr.MemName, addr.Addr, addr.BitAddr, bValues, startIndex, len);
		}
		/// <summary>
		/// Reads len bits starting at bit bitAddr of unit addr. Bit 0 is the lowest bit of a unit;
		/// bits past the unit go on into the next units. Null when the read is refused.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool[] GetBitValues(string mmName, int addr, int bitAddr, int len)
		{
			// Uses the same span check as SetBitValues. Each bit is then read through the same
			// BitByte mapping, so a read returns exactly what a write with the same arguments
			// stored.
			if (!CanRead(mmName, addr, UnitsOf(mmName, bitAddr, len, 1))) return null;
			MemSpace space = memDic[mmName];
			bool[] bValues = new bool[len];
			for (int i = 0; i < len; i++)
			{
				byte mask;
				bValues[i] = (space.mem[BitByte(space, addr, bitAddr + i, out mask)] & mask) != 0;
			}
			return bValues;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool[] GetBitValues(MemAddress addr, int len)
		{
			return GetBitValues(addr.MemName, addr.Addr, addr.BitAddr, len);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetBitValue(string mmName, int addr, int bitAddr, bool bValue)
		{
			SetBitValues(mmName, addr, bitAddr, new bool[] { bValue });
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetBitValue(MemAddress addr)
		{
			// Writes the single bit held in addr.addrValue.b.
			SetBitValue(addr.MemName, addr.Addr, addr.BitAddr, addr.addrValue.b);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool GetBitValue(string mmName, int addr, int bitAddr, ref bool bValue)
		{
			bool[] bValues = GetBitValues(mmName, addr, bitAddr, 1);
			if (bValues == null) return false;
			bValue = bValues[0];
			return true;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool GetBitValue(MemAddress addr)
		{
			// addr.addrValue.b is filled only when the read succeeds and is left untouched
			// otherwise.
			return GetBitValue(addr.MemName, addr.Addr, addr.BitAddr, ref addr.addrValue.b);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetBitLenValue(string mmName, int addr, int bitAddr, int bitLen, ulong value)
		{
			bool[] bValues = new bool[bitLen];
			for (int i = 0; i < bitLen; i++)
			{
				// Bit i of value goes to bit bitAddr+i, lowest first. Example: value 5 with bitLen
				// 3 gives [true, false, true].
				bValues[i] = ((value >> i) & 1) != 0;
			}
			SetBitValues(mmName, addr, bitAddr, bValues);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetBitLenValue(MemAddress addr, ulong value)
		{
			// For a MemAddress, Len is taken as the number of bits.
			SetBitLenValue(addr.MemName, addr.Addr, addr.BitAddr, addr.Len, value);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool GetBitLenValue(string mmName, int addr, int bitAddr, int bitLen, ref ulong value)
		{
			bool[] bValues = GetBitValues(mmName, addr, bitAddr, bitLen);
			if (bValues == null) return false;
			// value is cleared only after a successful read. On refusal the caller's value is left
			// unchanged.
			value = 0;
			for (int i = 0; i < bitLen; i++)
			{
				if (bValues[i]) value |= 1UL << i;
			}
			return true;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool GetBitLenValue(MemAddress addr)
		{
			return GetBitLenValue(addr.MemName, addr.Addr, addr.BitAddr, addr.Len, ref addr.addrValue.u64);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetByteValues(string mmName, int addr, int byteAddr, byte[] bsValues, int startIndex, int len)
		{
			// Eight bits per element makes UnitsOf count bytes. Example: Align 2, byteAddr 1, len
			// 4 spans (1+4-1)/2+1 = 3 units.
			if (!CanWrite(mmName, addr, UnitsOf(mmName, byteAddr, len, 8))) return;
			MemSpace space = memDic[mmName];
			// byteAddr is a byte offset from the start of unit addr and may run past it. Example:
			// Align 2, addr 3, byteAddr 1 starts at byte 7.
			Array.Copy(bsValues, startIndex, space.mem, addr * space.Align + byteAddr, len);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetByteValues(string mmName, int addr, int byteAddr, byte[] bsValues)
		{
			SetByteValues(mmName, addr, byteAddr, bsValues, 0, bsValues.Length);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public byte[] GetByteValues(string mmName, int addr, int byteAddr, int len)
		{
			if (!CanRead(mmName, addr, UnitsOf(mmName, byteAddr, len, 8))) return null;
			MemSpace space = memDic[mmName];
			byte[] bsValues = new byte[len];
			// Same byte position as SetByteValues, so a get mirrors a set with the same arguments.
			Array.Copy(space.mem, addr * space.Align + byteAddr, bsValues, 0, len);
			return bsValues;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetByteValue(string mmName, int addr, int byteAddr, byte value)
		{
			SetByteValues(mmName, addr, byteAddr, new byte[] { value });
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool GetByteValue(string mmName, int addr, int byteAddr, ref byte value)
		{
			byte[] bsValues = GetByteValues(mmName, addr, byteAddr, 1);
			if (bsValues == null) return false;
			value = bsValues[0];
			return true;
		}
		/// <summary>
		/// Copies len ushort values from usValues, starting at startIndex, to unit addr from byte
		/// offset byteAddr. Each value is stored high byte first, as Modbus sends it.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetUshortValues(string mmName, int addr, int byteAddr, ushort[] usValues, int startIndex, int len)
		{
			byte[] bsValues = new byte[len * 2];
			for (int i = 0; i < len; i++)
			{
				// Example: 0x1234 is stored as 0x12 then 0x34.
				bsValues[2 * i] = (byte)(usValues[startIndex + i] >> 8);
				bsValues[2 * i + 1] = (byte)usValues[startIndex + i];
			}
			// No check of its own: SetByteValues checks the units that the len*2 bytes span.
			// byteAddr may be odd, so a value can straddle units.
			SetByteValues(mmName, addr, byteAddr, bsValues);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetUshortValues(string mmName, int addr, int byteAddr, ushort[] usValues)
		{
			SetUshortValues(mmName, addr, byteAddr, usValues, 0, usValues.Length);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetUshortValues(string mmName, int addr, ushort[] usValues)
		{
			SetUshortValues(mmName, addr, 0, usValues);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ushort[] GetUshortValues(string mmName, int addr, int byteAddr, int len)
		{
			byte[] bsValues = GetByteValues(mmName, addr, byteAddr, len * 2);
			if (bsValues == null) return null;
			ushort[] usValues = new ushort[len];
			for (int i = 0; i < len; i++)
			{
				// Rebuilds each value from two bytes, high byte first; for example 0x12, 0x34
				// gives 0x1234.
				usValues[i] = (ushort)((bsValues[2 * i] << 8) | bsValues[2 * i + 1]);
			}
			return usValues;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ushort[] GetUshortValues(string mmName, int addr, int len)
		{
			return GetUshortValues(mmName, addr, 0, len);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetUshortValue(string mmName, int addr, int byteAddr, ushort usValue)
		{
			SetUshortValues(mmName, addr, byteAddr, new ushort[] { usValue });
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetUshortValue(string mmName, int addr, ushort usValue)
		{
			SetUshortValue(mmName, addr, 0, usValue);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetUshortValue(MemAddress addr, ulong usValue)
		{
			// In the default unchecked context the cast keeps the low 16 bits; for example 0x12345
			// becomes 0x2345.
			SetUshortValue(addr.MemName, addr.Addr, (ushort)usValue);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetUshortValue(MemAddress addr, byte usValue)
		{
			SetUshortValue(addr.MemName, addr.Addr, (ushort)usValue);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetUshortValue(MemAddress addr, decimal usValue)
		{
			// Converting decimal to ushort drops the fraction and throws OverflowException for
			// values outside 0 to 65535.
			SetUshortValue(addr.MemName, addr.Addr, (ushort)usValue);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetUshortValue(MemAddress addr, ushort usValue)
		{
			SetUshortValue(addr.MemName, addr.Addr, (ushort)usValue);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool GetUshortValue(string mmName, int addr, int byteAddr, ref ushort value)
		{
			ushort[] usValues = GetUshortValues(mmName, addr, byteAddr, 1);
			if (usValues == null) return false;
			value = usValues[0];
			return true;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool GetUshortValue(string mmName, int addr, ref ushort value)
		{
			return GetUshortValue(mmName, addr, 0, ref value);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool GetUshortValue(MemAddress addr)
		{
			// Reads unit addr from byte 0 into addr.addrValue.u16. The BitAddr of the address is
			// not used.
			return GetUshortValue(addr.MemName, addr.Addr, ref addr.addrValue.u16);
		}
		/// <summary>
		/// Writes len ulong values from usValues, starting at startIndex, to whole units beginning
		/// at addr; each unit holds the low Align bytes of its value, high byte first.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetAlignmentValues(string mmName, int addr, ulong[] usValues, int startIndex, int len)
		{
			// Each value fills exactly one unit, so len is already the unit count to check.
			if (!CanWrite(mmName, addr, len)) return;
			MemSpace space = memDic[mmName];
			for (int i = 0; i < len; i++)
			{
				for (int j = 0; j < space.Align; j++)
				{
					// Byte j of the value goes 1+j bytes before the end of its unit. Example:
					// Align 2, addr 3, value 0x1234 puts 0x34 at byte 7 and 0x12 at byte 6. Bytes
					// above Align are dropped, so 0x12345 is stored as 0x2345.
					space.mem[(addr + i + 1) * space.Align - 1 - j] = (byte)(usValues[startIndex + i] >> (8 * j));
				}
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetAlignmentValues(string mmName, int addr, ulong[] usValues)
		{
			SetAlignmentValues(mmName, addr, usValues, 0, usValues.Length);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetAlignmentValues(MemAddress addr, ulong[] usValues)
		{
			SetAlignmentValues(addr.MemName, addr.Addr, usValues);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ulong[] GetAlignmentValues(string mmName, int addr, int len)
		{
			if (!CanRead(mmName, addr, len)) return null;
			MemSpace space = memDic[mmName];
			ulong[] usValues = new ulong[len];
			for (int i = 0; i < len; i++)
			{
				for (int j = 0; j < space.Align; j++)
				{
					// Shifts in one byte at a time from the start of the unit, so bytes 0x12, 0x34
					// read back as 0x1234, mirroring SetAlignmentValues.
					usValues[i] = (usValues[i] << 8) | space.mem[(addr + i) * space.Align + j];
				}
			}
			return usValues;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ulong[] GetAlignmentValues(MemAddress addr)
		{
			// The address's Range is taken as the number of units.
			return GetAlignmentValues(addr.MemName, addr.Addr, (int)addr.Range);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetAlignmentValue(string mmName, int addr, ulong usValue)
		{
			SetAlignmentValues(mmName, addr, new ulong[] { usValue });
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetAlignmentValue(MemAddress addr, ulong value)
		{
			SetAlignmentValue(addr.MemName, addr.Addr, value);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool GetAlignmentValue(string mmName, int addr, ref ulong value)
		{
			ulong[] usValues = GetAlignmentValues(mmName, addr, 1);
			if (usValues == null) return false;
			value = usValues[0];
			return true;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool GetAlignmentValue(MemAddress addr)
		{
			return GetAlignmentValue(addr.MemName, addr.Addr, ref addr.addrValue.u64);
		}
		/// <summary>
		/// Reads a whole unit or a bit field, depending on the address, into addr.addrValue.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool GetAlignmentOrBitLenValue(MemAddress addr)
		{
			// A BitAlignment address is a bit field of Len bits from BitAddr. Any other address
			// type is read as one whole unit. Both paths fill addrValue.u64.
			if (addr.AddrType == MemAddress.AddressType.BitAlignment)
				return GetBitLenValue(addr);
			return GetAlignmentValue(addr);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetAlignmentOrBitLenValue(MemAddress addr, ulong value)
		{
			if (addr.AddrType == MemAddress.AddressType.BitAlignment)
				SetBitLenValue(addr, value);
			else
				SetAlignmentValue(addr, value);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool GetAlignmentOrBitLenValues(List<MemAddress> lsAddrs)
		{
			bool bOk = true;
			foreach (MemAddress addr in lsAddrs)
			{
				// The &= still makes each call, so every address is read even after one fails. The
				// result is true only if all reads succeeded.
				bOk &= GetAlignmentOrBitLenValue(addr);
			}
			return bOk;
		}
		/// <summary>
		/// 所列地址（如"HOLDTREGR10:R"）的值与上次查看时相比是否有变化；第一次查看的地址算作变化，读不到的不算
		/// </summary>
		public bool IsMemChanged(List<string> addrs)
		{
			bool bChanged = false;
			foreach (string s in addrs)
			{
				// The trimmed text is parsed by MemAddress, and the value is read through the same
				// dispatch as GetAlignmentOrBitLenValue.
				MemAddress addr = new MemAddress(s.Trim());
				if (!GetAlignmentOrBitLenValue(addr))
					continue;
				ulong old;
				// The lock guards only the shared dictionary against concurrent callers. The
				// memory read above is not inside it.
				lock (lastSeenValues)
				{
					// An address with no entry yet counts as changed. Entries are keyed by
					// addr.ToString() rather than by the raw string.
					if (!lastSeenValues.TryGetValue(addr.ToString(), out old) || old != addr.addrValue.u64)
					{
						// There is no early return, so every readable address has its new value
						// recorded in the same pass.
						bChanged = true;
						lastSeenValues[addr.ToString()] = addr.addrValue.u64;
					}
				}
			}
			return bChanged;
		}
		/// <summary>
		/// One baseline per manager, shared by all callers: a change reported to one caller is not
		/// reported again to another caller watching the same address.
		/// </summary>
		protected Dictionary<string, ulong> lastSeenValues = new Dictionary<string, ulong>();
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetAlignmentOrBitLenValues(List<MemAddress> lsAddrs)
		{
			foreach (MemAddress addr in lsAddrs)
			{
				// Each address writes its own addrValue.u64, as a whole unit or as a bit field
				// depending on its type.
				SetAlignmentOrBitLenValue(addr, addr.addrValue.u64);
			}
		}
		public MemSpace this[string memName]
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				MemSpace space = null;
				// A null name or a null dictionary gives null instead of throwing.
				if (memName != null && memDic != null) memDic.TryGetValue(memName, out space);
				return space;
			}
		}
		/// <summary>
		/// 内存mmName中addr单元及其当前值；没有这块内存或地址不可读时为null
		/// </summary>
		public Real_Mem_Ctrl.IMemUnit SearchMemUnit(string mmName, int addr)
		{
			// The address has no bit offset and reads one whole unit into addrValue.u64. The
			// filled MemAddress itself is returned as the unit.
			MemAddress unit = new MemAddress { MemName = mmName, Addr = addr };
			return GetAlignmentValue(unit) ? unit : null;
		}
		/// <summary>
		/// A manager holding a copy of every space; the named objects are not copied.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public MemsManager MakeACoreCopy()
		{
			// Only the spaces are carried over. The registry, change baseline, UI dictionaries and
			// message pipes start fresh or null, as a new manager has them.
			MemsManager mems = new MemsManager();
			foreach (KeyValuePair<string, MemSpace> kv in memDic)
			{
				// Same keys as here, each mapped to that space's own copy.
				mems.memDic[kv.Key] = kv.Value.MakeACoreCopy();
			}
			return mems;
		}
		/// <summary>
		/// Reference equality: a manager is a dictionary key (one validator set per manager).
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		/// <summary>
		/// offset起count个元素（每个bitsPer位）所跨的单元数
		/// </summary>
		protected int UnitsOf(string mmName, int offset, int count, int bitsPer)
		{
			MemSpace space = this[mmName];
			// Elements per unit: Align*8 bits divided by the element width, at least 1. With no
			// space it counts 1, and CanDo then refuses anyway.
			int perUnit = space == null ? 1 : Math.Max(1, space.Align * 8 / bitsPer);
			// A count of 0 is treated as 1, so at least one unit is checked. Example: perUnit 16,
			// offset 15, count 2 gives 16/16+1 = 2 units.
			return (offset + Math.Max(count, 1) - 1) / perUnit + 1;
		}
		/// <summary>
		/// 单元addr起第bit位所在的字节下标和位掩码；单元高字节在前，第0位是最低位
		/// </summary>
		protected static int BitByte(MemSpace space, int addr, int bit, out byte mask)
		{
			int bitsPerUnit = space.Align * 8;
			addr += bit / bitsPerUnit;
			bit %= bitsPerUnit;
			mask = (byte)(1 << (bit % 8));
			// Worked with Align 2: addr 3, bit 10 stays in unit 3, mask 1<<2, byte 3*2+2-1-1 = 6,
			// the high byte. Bit 20 moves to unit 4, bit 4, mask 16, byte 8+1-0 = 9.
			return addr * space.Align + space.Align - 1 - bit / 8;
		}
		#region 以路径命名的对象，控制器按路径互相找到（如"MainForm.Log"）
		/// <summary>
		/// Keys are full paths. An exact key is always looked up before any reflection.
		/// </summary>
		protected Dictionary<string, object> dicMems = new Dictionary<string, object>();
		/// <summary>
		/// 主窗体（消息广播者）
		/// </summary>
		public IMsgBroadCastor mainForm;
		/// <summary>
		/// 发往别的进程或通讯流程的消息管道
		/// </summary>
		public IMsgBroadCastor commMsgPipe;
		/// <summary>
		/// 控件字典按地址的登记
		/// </summary>
		public MemUIRefDic dicUIRef = new MemUIRefDic();
		/// <summary>
		/// 显示前先经地址的格式（MemAddress.Enty.Format）换算的地址（Dots）
		/// </summary>
		public FormatOutDic dicFormatOutInstance = new FormatOutDic();
		/// <summary>
		/// 登记在"MainForm"下的主控制器
		/// </summary>
		public dynamic MainForm
		{
			// Resolved through GetMem on each access, so it follows whatever is currently
			// registered under that path.
			get { return GetMem("MainForm"); }
		}
		/// <summary>
		/// 按路径取对象；没有登记的"a.b"取登记对象a的属性或字段b，都没有时为null
		/// </summary>
		public dynamic GetMem(string path)
		{
			object obj;
			// A registered full path wins, so registering "a.b" shadows member b of a.
			if (dicMems.TryGetValue(path, out obj)) return obj;
			int idx = path.LastIndexOf('.');
			// A path without a dot that is not registered gives null.
			if (idx < 0) return null;
			// Resolves from the right, one segment at a time. Example: "a.b.c" looks up "a.b" the
			// same way and then member c on the result.
			obj = GetMem(path.Substring(0, idx));
			if (obj == null) return null;
			string member = path.Substring(idx + 1);
			// A public property is tried before a public field. Member names are case-sensitive.
			System.Reflection.PropertyInfo pi = obj.GetType().GetProperty(member);
			if (pi != null) return pi.GetValue(obj, null);
			System.Reflection.FieldInfo fi = obj.GetType().GetField(member);
			return fi == null ? null : fi.GetValue(obj);
		}
		public void SetMem(string path, object value)
		{
			// Overwrites any earlier object at the same path.
			dicMems[path] = value;
		}
		#endregion

	}

}
