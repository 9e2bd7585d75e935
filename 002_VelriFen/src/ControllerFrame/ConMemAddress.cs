/*
 * Models one configured memory address: its block name, its offset and either a length or a bit
 * position, plus the last value read and the per-value slots exchanged with controls. The text
 * form is the name, R and the offset, then :R and optionally :len or :bit:len. StrToMemAddr parses
 * that text into the fields, ToString prints them back, and the (type, offset) constructor builds
 * register-space addresses directly. The IMemUnit members Value, Offset and Range read these same
 * fields, so an address must be parsed or constructed before they mean anything.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace VelriFen.ControllerFrame
{
    /// <summary>
    /// All members start at byte 0 of the same 8 bytes, so writing one member and reading another
    /// reinterprets the same memory; u64 and i64 span all 8 bytes, while bt and b cover only the
    /// first.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 8)]
    public struct MemAddressValue
    {
        [FieldOffset(0)]
        public bool b;
        [FieldOffset(0)]
        public Byte bt;
        [FieldOffset(0)]
        public UInt16 u16;
        [FieldOffset(0)]
        public UInt32 u32;
        [FieldOffset(0)]
        public UInt64 u64;
        [FieldOffset(0)]
        public Int64 i64;
    }

    public class MemAddress : Real_Mem_Ctrl.IMemUnit
    {
        
        /// <summary>
        /// The first three values record which text form StrToMemAddr parsed. The register spaces
        /// come only from the (type, offset) constructor, and ToString prints them in the short
        /// single form.
        /// </summary>
        public enum AddressType
        {
            SingleAlignment = 1,
            MultiAlignment = 2,
            BitAlignment = 3,
            // 寄存器的四种空间（MemUnit.AddrType），地址所在内存块就以它命名
            COIL = 4,
            DISCRETE = 5,
            HOLDTREG = 6,
            INPREG = 7
        }

        protected string memName;
        public string MemName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return memName; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { memName = value; }
        }
        /// <summary>
        /// Defaults to SingleAlignment, so Range is 1 and ToString uses the short form until
        /// parsing or a setter changes it.
        /// </summary>
        protected MemAddress.AddressType addrType = AddressType.SingleAlignment;
        public MemAddress.AddressType AddrType
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return addrType; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { addrType = value; }
        }
        protected int addr;
        public int Addr
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return addr; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { addr = value; }
        }
        protected int bitAddr;
        public int BitAddr
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return bitAddr; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { bitAddr = value; }
        }
        protected int len;
        public int Len
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return len; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { len = value; }
        }
        /// <summary>
        /// Whichever member was last written, Value returns all 8 bytes as u64, so a value stored
        /// only through bt or u16 reads back with the upper bytes as they were before.
        /// </summary>
        public MemAddressValue addrValue;
        // IMemUnit：最近一次读入addrValue的值
        public ulong Value
        {
            get { return addrValue.u64; }
        }
        // 寄存器偏移，即Addr
        public int Offset
        {
            get { return addr; }
            set { addr = value; }
        }
        // 值的个数：多单元地址为Len个，其余为1个
        public uint Range
        {
            get { return addrType == AddressType.MultiAlignment ? (uint)len : 1; }
        }
        // 控件与内存之间传递的值，第i个值由GetValueT(i)取得
        protected List<MemValueT> valueTs = new List<MemValueT>();
        public MemValueT ValueT
        {
            get { return GetValueT(); }
        }
        /// <summary>
        /// Slots are created on demand up to index i, each with Offset equal to its index:
        /// GetValueT(3) on an empty list adds slots 0 to 3 and returns slot 3. Slots are never
        /// removed, and a negative i fails in the list indexer.
        /// </summary>
        public MemValueT GetValueT(int i = 0)
        {
            while (valueTs.Count <= i)
            {
                valueTs.Add(new MemValueT { Offset = valueTs.Count });
            }
            return valueTs[i];
        }
        public MemAddrStatus status = new MemAddrStatus();
        public MemAddrEnty Enty = new MemAddrEnty();
        public string Info { get; set; }
        public int SortVer { get; set; }
        // 版本自动加一；初始版本（VERINITIAL）的地址先算作未变（VerNoChanged），第一次保存即为机器默认版本
        public void AutoSortVer()
        {
            // Example: starting from VERINITIAL the result is two above it; starting from any
            // other value it is one above.
            if (SortVer == helpers.CGlobalConst.VERINITIAL)
                SortVer++;
            SortVer++;
        }
        // 按操作定版本，例如写往PLC的第ver步
        public void AutoSortVer(OpValType op, int ver)
        {
            // op is not read; the version is set to ver even when ver is lower than the current
            // one.
            SortVer = ver;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MemAddress()
        {
            ;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MemAddress(string addr)
        {
            StrToMemAddr(addr);
        }
        // 按寄存器空间（COIL，DISCRETE，HOLDTREG，INPREG）和偏移建地址，内存块名即空间名
        public MemAddress(AddressType type, int offset)
        {
            addrType = type;
            memName = type.ToString();
            addr = offset;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Forms produced: multi "DR100:R:4", bit "DR100:R:3:1" (bit address, then length),
            // anything else "DR100:R". The register spaces also fall to the short form, so parsing
            // their text back gives SingleAlignment.
            switch (addrType)
            {
                case AddressType.MultiAlignment:
                    {
                        return string.Format("{0}R{1}:R:{2}", memName, Addr, len);
                    }
                case AddressType.BitAlignment:
                    {
                        return string.Format("{0}R{1}:R:{2}:{3}", memName, Addr, bitAddr,len);
                    }
                default:
                    {
                        return string.Format("{0}R{1}:R",memName,Addr);
                    }
            }       

        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StrToMemAddr(string addr)
        {           
            // Trace for "HOLDTREGR12:R:4": the parts are HOLDTREGR12, R and 4; the last R splits
            // the name HOLDTREG from the offset 12; three parts make a MultiAlignment address of
            // length 4.
            string[] strs = addr.Split(':');
            // 名字里也可以有R（如HOLDTREG），最后一个R才隔开名字和地址
            int iR = strs[0].LastIndexOf('R');
            // Errors are reported in a message box and parsing stops. A non-numeric offset, length
            // or bit address throws from Convert.ToInt32 instead.
            if (strs.Length <= 1 || iR < 0)
            {
                FormMsgBox.ShowError("配置存储器格式错误");
                return;
            }
            this.memName = strs[0].Substring(0, iR);
            this.addr = Convert.ToInt32(strs[0].Substring(iR + 1));
                // This check runs after memName and addr are already set, so a bad second part
                // leaves them changed while addrType and len keep their old values.
                if (strs[1] != "R")
                {
                    FormMsgBox.ShowError("配置存储器\"R\"格式错误");
                    return;
                }
            if (strs.Length == 2)
            {
                this.addrType = AddressType.SingleAlignment;
                return;
            }
                if (strs.Length == 3)
                {
                    addrType = AddressType.MultiAlignment;
                    this.len = Convert.ToInt32(strs[2]);
                }                
                else if (strs.Length == 4)
                {
                    addrType = AddressType.BitAlignment;
                    bitAddr = Convert.ToInt32(strs[2]);
                    this.len = Convert.ToInt32(strs[3]);
                }
                else
                {
                    FormMsgBox.ShowError("未知配置存储器格式");
                    return;
                }                
            }       

        /// <summary>
        /// The copy gets its own empty value slots, status and entry. addrValue is a struct, so its
        /// bytes are copied rather than shared.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MemAddress MakeACopy()
        {
            MemAddress memA = new MemAddress();
            memA.memName = memName;
            memA.addrType = addrType;
            memA.bitAddr = bitAddr;
            memA.len = len;
            memA.addr = addr;
            memA.addrValue = addrValue;
            memA.Info = Info;
            memA.SortVer = SortVer;
            return memA;
        }
    }


    // 地址上的一个值及其在地址中的序号
    public class MemValueT
    {
        public ulong? Value;
        public int Offset;
    }

    public class MemAddrStatus
    {
        public bool Common = true;
        public bool Debug;
        public bool DataTransfer = true;
    }

    // 地址的条目：值的显示格式
    public class MemAddrEnty
    {
        public MemValueFormat Format = new MemValueFormat();
    }

    // 内存值→数据值，基类原样返回
    public class MemValueFormat
    {
        public virtual ulong? GetDataValue(ulong? value)
        {
            return value;
        }
    }

    public enum OpValType
    {
        Write2Plc
    }
}
