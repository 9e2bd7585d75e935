using System.Collections.Generic;
using VelriFen.Real_Mem_Ctrl;

namespace VelriFen.UCs
{
    /// <summary>
    /// Scroll bar that also carries the ICtrlDataAccess members, so it can take data through
    /// LoadData.
    /// </summary>
    public class HScrollImpMem : ScrollBarEx,ICtrlDataAccess
    {
        /// <summary>
        /// Range limits kept as int to match the MinBorder and MaxBorder properties.
        /// </summary>
        protected int minBorder;
        protected int maxBorder;

        public List<ulong> GetData()
        {
            return null;
        }

        public int MinBorder
        {
            set {  }
            get { return 0; }
        }

        public int MaxBorder
        {
            set {  }
            get { return 0; }
        }


        public void LoadData(CommonControlMem mems, CtrlAndMemOp CtrlMemOp, List<List<double>> paraLs)
        {

        }

       
    }
}
