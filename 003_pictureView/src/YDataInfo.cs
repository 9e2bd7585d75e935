/*
 * Holds one curve's data and derived state: parallel xArr and yArr arrays, the pixel points pts
 * computed from them, the y range, cursor index and value, and the drawing and readout settings.
 * All fields are public and are set directly by the charts that read them.
 */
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
        /// Number of valid entries in xArr, yArr and pts; the curve loops run to arrLen rather than
        /// to the array length.
        /// </summary>
        public int arrLen;
        public double[] yArr;
        public double[] xArr;
        public Point[] pts;
        public bool bCalPoint;
        public double yMax;
        public double yMin;
        public double xCursorValue;
        public int xCursorIndex;
        public CLineStyle picLineStyle;
        public string yCursorPrecisionStr;
        /// <summary>
        /// 光标读数的精度（如0.01），极坐标图由它算yCursorPrecisionStr
        /// </summary>
        public double yCursorPrecision = 0.01;
        /// <summary>
        /// 极坐标图：x、y方向整个画图区代表的数值
        /// </summary>
        public CPointFloat curvePrecision = new CPointFloat(1, 1);
        /// <summary>
        /// y的偏移及其精度串，写在提示里
        /// </summary>
        public double yOffset;
        public string yOffsetStr = "0.00";
        /// <summary>
        /// 伪三维：第iScateTuple层，点再沿_3d_angle方向斜移iScateTuple*_3d_dy像素，加上(_3d_cent_x, _3d_cent_y)
        /// </summary>
        public bool b3D;
        public int iScateTuple;
        public double _3d_cent_x;
        public double _3d_cent_y;
        public double _3d_angle;
        public double _3d_dy;

        public YDataInfo()
        {
        }
    }
}
