/*
 * Holds one line-chart curve as parallel X and Y sample arrays tagged with an integer Z value,
 * along with cached screen points and a calculated flag. The four-argument constructor keeps the
 * caller's arrays by reference, and the read-only properties return those same arrays.
 */
using System.Drawing;

namespace pictureView
{
    /// <summary>
    /// Line charting points arrary
    /// </summary>
    public class XYArrData
    {
        public int zValue; //Z axix value
        public int arrLen;
        public double[] xArr;
        public double[] yArr;
        public double yMax;
        public Point[] pts; //XY axix drawing
        public bool bHaveCaled; //need recalculate
       
        /// <summary>
        /// 在曲线表中的位置，最前（ZValue最大）为0
        /// </summary>
        public int ZValueOrder;

        public XYArrData()
        {
        }

        /// <summary>
        /// Stores the arrays themselves, not copies, so later edits by the caller show through
        /// XData and YData; arrLen is taken as given and not checked against the array lengths.
        /// </summary>
        public XYArrData(int arrLen, int zValue, double[] xArr, double[] yArr)
        {
            this.arrLen = arrLen;
            this.zValue = zValue;
            this.xArr = xArr;
            this.yArr = yArr;
        }

        public int ZValue { get { return zValue; } }
        public int ArrLen { get { return arrLen; } }
        public double[] XData { get { return xArr; } }
        public double[] YData { get { return yArr; } }
    }
}
