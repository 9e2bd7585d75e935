using System.Drawing;

namespace pictureView
{
    /// <summary>
    /// 一条y数据曲线的信息
    /// </summary>
    public class YDataInfo
    {
        public string yID;
        /// <summary>
        /// The number of valid entries in xArr, yArr and pts; CalPoint writes pts up to this count.
        /// </summary>
        public int arrLen;
        public double[] yArr;
        public double[] xArr;
        /// <summary>
        /// Screen points for the arrays, filled by CalPoint. The cursor search treats them as
        /// increasing in X.
        /// </summary>
        public Point[] pts;
        public bool bCalPoint;
        public double yMax;
        public double yMin;
        public double xCursorValue;
        public int xCursorIndex;
        public CLineStyle picLineStyle;
        public string yCursorPrecisionStr;

        public YDataInfo()
        {
        }
    }
}
