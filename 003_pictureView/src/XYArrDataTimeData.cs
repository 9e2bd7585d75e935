/*
 * Holds one curve keyed by a DateTime instead of an integer Z value. Equality and the hash code
 * depend only on that time, so a key-only instance from the two-argument constructor matches a
 * stored curve with the same time when finding or removing it in a collection. Replace swaps in
 * new data in place and clears bHaveCaled.
 */
using System;
using System.Drawing;

namespace pictureView
{
    /// <summary>
    /// Line charting points time arrary
    /// </summary>
    public class XYArrDataTimeData
    {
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

        /// <summary>
        /// 只带时间，用来按时间查找、删除
        /// </summary>
        public XYArrDataTimeData(int arrLen, DateTime zValue)
        {
            this.arrLen = arrLen;
            this.zValue = zValue;
        }

        /// <summary>
        /// Goes through Replace, so a new instance and a reused one end up set up the same way.
        /// </summary>
        public XYArrDataTimeData(int arrLen, DateTime zValue, double[] xArr, double[] yArr)
        {
            this.Replace(arrLen, zValue, xArr, yArr);
        }

        public void Replace(int arrLen, DateTime zValue, double[] xArr, double[] yArr)
        {
            this.arrLen = arrLen;
            this.zValue = zValue;
            this.xArr = xArr;
            this.yArr = yArr;
            this.bHaveCaled = false;
        }

        public int length { get { return arrLen; } }
        public double[] x { get { return xArr; } }
        public double[] y { get { return yArr; } }

        /// <summary>
        /// 同一时间的曲线相等
        /// </summary>
        public override bool Equals(object obj)
        {
            XYArrDataTimeData other = obj as XYArrDataTimeData;
            // Null or another type gives false; curves with different arrays but the same time are
            // equal, and DateTime equality compares ticks only, ignoring Kind.
            return other != null && other.zValue == this.zValue;
        }

        public override int GetHashCode()
        {
            // Hashes only zValue to stay consistent with Equals, which hash-based collections need
            // so equal curves share a bucket.
            return zValue.GetHashCode();
        }
    }
}
