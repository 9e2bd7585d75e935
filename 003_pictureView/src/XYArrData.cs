using System.Drawing;

namespace pictureView
{
    /// <summary>
    /// Line charting points arrary
    /// </summary>
    public class XYArrData
    {
        /// <summary>
        /// Plain holder with no checks; arrLen, xArr, yArr and pts are set separately, so nothing
        /// keeps their lengths equal.
        /// </summary>
        public int zValue; //Z axix value
        public int arrLen;
        public double[] xArr;
        public double[] yArr;
        public double yMax;
        public Point[] pts; //XY axix drawing
        public bool bHaveCaled; //need recalculate
       
        public XYArrData()
        {
        }
    }
}
