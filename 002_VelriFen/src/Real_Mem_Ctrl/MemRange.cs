using System;
using System.Collections.Generic;
using System.Windows.Forms;


namespace VelriFen.Real_Mem_Ctrl
{
    public class MemRange
    {
        public String memName;
        public List<KeyValuePair<int, int>> rangeList;
        /// <summary>
        /// addrEnd defaults to -1 when only a start address is given.
        /// </summary>
        public MemRange(String memName, int addrStart,int addrEnd = -1)
        {
            ;
        }
        public MemRange() { ; }
    }
}
