/*
 * A scroll bar that exchanges its position with memory-mapped controller data. GetData reports the
 * current Value as a single-element list, and LoadData sets the range and value from the first
 * parameter list.
 */
using System.Collections.Generic;
using VelriFen.Real_Mem_Ctrl;
using CommonControlMem = VelriFen.ControllerFrame.MemsManager;

namespace VelriFen.UCs
{
    public class HScrollImpMem : ScrollBarEx,ICtrlDataAccess
    {
        protected int minBorder;
        protected int maxBorder;

        public List<ulong> GetData()
        {
            return new List<ulong> { (ulong)Value };
        }

        public int MinBorder
        {
            set { minBorder = value; }
            get { return minBorder; }
        }

        public int MaxBorder
        {
            set { maxBorder = value; }
            get { return maxBorder; }
        }


        /// <summary>
        /// paraLs[0]依次为值、最小值、最大值（后两项可省，省去时范围不变）
        /// </summary>
        public void LoadData(CommonControlMem mems, CtrlAndMemOp CtrlMemOp, List<List<double>> paraLs)
        {
            List<double> ls = paraLs[0];
            if (ls.Count >= 3)
            {
                // The borders are stored, then copied into Minimum and Maximum.
                MinBorder = (int)ls[1];
                MaxBorder = (int)ls[2];
                Minimum = MinBorder;
                Maximum = MaxBorder;
            }
            // The value is set after the range. For example, [5.7, 0, 10] gives a range of 0 to 10
            // and a Value of 5, because the cast truncates.
            Value = (int)ls[0];
        }

       
    }
}
