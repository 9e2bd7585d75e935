/*
 * Describes a stretch of addresses in one named memory block. The constructor sets one inclusive
 * range, a start address and a unit count. Contains checks the block name and every range in
 * rangeList. The parameterless constructor leaves rangeList empty and Addr null, so Contains is
 * false until ranges are added.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;


namespace VelriFen.ControllerFrame
{
    /// <summary>
    /// 一段内存：memName中rangeList所列的地址（含两端）；
    /// 也可看作地址Addr起的第Start到End（不含End）个单元
    /// </summary>
    public class MemRange
    {
        public String memName;
        public List<KeyValuePair<int, int>> rangeList;
        public int Start;
        public int End;
        public MemAddress Addr;
        /// <summary>
        /// addrEnd defaults to -1 when only a start address is given.
        /// </summary>
        public MemRange(String memName, int addrStart,int addrEnd = -1)
        {
            // An end below the start is clamped, so a range always covers at least one address.
            if (addrEnd < addrStart) addrEnd = addrStart;
            this.memName = memName;
            rangeList = new List<KeyValuePair<int, int>> { new KeyValuePair<int, int>(addrStart, addrEnd) };
            Addr = new MemAddress { MemName = memName, Addr = addrStart };
            Start = 0;
            // End is the unit count: (m, 5, 8) gives End 4, and (m, 5) gives End 1.
            End = addrEnd - addrStart + 1;
        }
        public MemRange() { rangeList = new List<KeyValuePair<int, int>>(); }
        public String MemName
        {
            get { return memName; }
            set { memName = value; }
        }
        public bool Contains(String memName, int addr)
        {
            // Block names must match exactly, case included, and both ends of a range count.
            return this.memName == memName && rangeList.Exists(r => addr >= r.Key && addr <= r.Value);
        }
    }
}
