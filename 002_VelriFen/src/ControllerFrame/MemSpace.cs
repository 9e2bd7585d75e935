/*
 * Describes one named memory area: Len units of Align bytes in mem, per-unit read, write and valid
 * flags, and three int-to-int range maps. The arrays stay null until AllocateMem runs, so Len and
 * Align must be set and AllocateMem called before they are used. MakeACoreCopy gives a copy whose
 * arrays and maps are separate from the source's.
 */
using System;
using System.Collections.Generic;

namespace VelriFen.ControllerFrame
{
    public class MemSpace
    {
        protected string name;

        protected int len;

        public Byte[] mem;

        // 内存分配的对齐长度
        protected int alignment;

        public Boolean[] lsRead;

        protected Dictionary<int, int> lsReadRange;

        public Boolean[] lsWrite;

        protected Dictionary<int, int> lsWriteRange;

        public Boolean[] lsValid;

        protected Dictionary<int, int> lsValidRange;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public Int32 Len
        {
            get { return len; }
            set { len = value; }
        }

        public Int32 Align
        {
            get { return alignment; }
            set { alignment = value; }
        }

        public Dictionary<int, int> ReadRange
        {
            get { return lsReadRange; }
            set { lsReadRange = value; }
        }

        public Dictionary<int, int> WriteRange
        {
            get { return lsWriteRange; }
            set { lsWriteRange = value; }
        }

        public Dictionary<int, int> ValidRange
        {
            get { return lsValidRange; }
            set { lsValidRange = value; }
        }

        public MemSpace()
        {
            lsReadRange = new Dictionary<int, int>();
            lsWriteRange = new Dictionary<int, int>();
            lsValidRange = new Dictionary<int, int>();
        }

        // 按Len个单元、每单元Align字节分配内存，新内存全部可读、可写、有效
        public void AllocateMem()
        {
            // Example: Len 100 with Align 2 gives a 200-byte mem and 100 entries in each flag
            // array, so flags are per unit, not per byte.
            mem = new Byte[len * alignment];
            lsRead = new Boolean[len];
            lsWrite = new Boolean[len];
            lsValid = new Boolean[len];
            for (int i = 0; i < len; i++)
            {
                lsRead[i] = lsWrite[i] = lsValid[i] = true;
            }
        }

        public MemSpace MakeACoreCopy()
        {
            MemSpace space = new MemSpace { name = name, len = len, alignment = alignment };
            // The ?. keeps a copy of an unallocated space unallocated instead of throwing; Clone
            // gives the copy its own arrays.
            space.mem = (Byte[])mem?.Clone();
            space.lsRead = (Boolean[])lsRead?.Clone();
            space.lsWrite = (Boolean[])lsWrite?.Clone();
            space.lsValid = (Boolean[])lsValid?.Clone();
            // New dictionaries, so changing the copy's ranges leaves the source's untouched.
            space.lsReadRange = new Dictionary<int, int>(lsReadRange);
            space.lsWriteRange = new Dictionary<int, int>(lsWriteRange);
            space.lsValidRange = new Dictionary<int, int>(lsValidRange);
            return space;
        }

        public override bool Equals(object obj)
        {
            // Equality is reference identity only; two spaces with the same contents are not
            // equal.
            if ( this == obj ) return true;
            else return false;
        }
    }

}
