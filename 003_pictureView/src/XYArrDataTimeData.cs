using System;
using System.Drawing;

namespace pictureView
{
    /// <summary>
    /// Line charting points time arrary
    /// </summary>
    public class XYArrDataTimeData
    {
        /// <summary>
        /// Same layout as XYArrData except zValue is a DateTime, so it starts as DateTime.MinValue
        /// rather than zero.
        /// </summary>
        public DateTime zValue; //Z axix value
        public int arrLen;
        public double[] xArr;
        public double[] yArr;
        public double yMax;
        public Point[] pts; //XY axix drawing
        public bool bHaveCaled; //need recalculate
       
        public XYArrDataTimeData()
        {
        }

    }
}
