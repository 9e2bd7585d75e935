using System;
using System.Runtime.InteropServices;

namespace VelriFen.ControllerFrame
{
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

    public class MemAddress
    {
        
        public enum AddressType
        {
            SingleAlignment = 1,
            MultiAlignment = 2,
            BitAlignment = 3
        }

        protected string memName;
        public string MemName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return memName; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { memName = value; }
        }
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
        public MemAddressValue addrValue;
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
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            switch (addrType)
            {
                case AddressType.SingleAlignment:
                    {
                        return string.Format("{0}{1}:R",memName,Addr);
                    }
                case AddressType.MultiAlignment:
                    {
                        return string.Format("{0}{1}:R{2}", memName, Addr, len);
                    }
                case AddressType.BitAlignment:
                    {
                        return string.Format("{0}{1}:R{2}:{3}", memName, Addr, bitAddr,len);
                    }
                default:
                    return "";
            }       

        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StrToMemAddr(string addr)
        {           
            string[] strs = addr.Split(':');
            if (strs.Length <= 1)
            {
                FormMsgBox.ShowError("配置存储器格式错误");
                return;
            }
            string[] memStrs = strs[0].Split('R');
            this.memName = memStrs[0];
            this.addr = Convert.ToInt32(memStrs[1]);
            if (strs.Length == 2)
            {
                this.addrType = AddressType.SingleAlignment;
                return;
            }
          
                   
                if (strs[1] != "R")
                {
                    FormMsgBox.ShowError("配置存储器\"R\"格式错误");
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
            return memA;
        }
    }

}
