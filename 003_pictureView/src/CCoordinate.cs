/*
 * Holds pixel positions as a mutable int pair, CCoordinate, which converts from
 * System.Drawing.Point, and holds paired x and y numbers as doubles in CPointFloat.
 */
using System.Drawing;

namespace pictureView
{
    /// <summary>
    /// 屏幕上的一个坐标点（像素）
    /// </summary>
    public class CCoordinate
    {
        /// <summary>
        /// The public fields and the X and Y properties read and write the same storage.
        /// </summary>
        public int x;
        public int y;

        public CCoordinate()
        {
        }

        public CCoordinate(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public CCoordinate(Point pt) : this(pt.X, pt.Y)
        {
        }

        public int X { get { return this.x; } set { this.x = value; } }
        public int Y { get { return this.y; } set { this.y = value; } }

        /// <summary>
        /// The conversion lets a Point be passed wherever a CCoordinate is expected. It builds a
        /// new object, so changing that object does not change the Point.
        /// </summary>
        public static implicit operator CCoordinate(Point pt)
        {
            return new CCoordinate(pt);
        }
    }

    /// <summary>
    /// 一对数值（x方向、y方向）
    /// </summary>
    public class CPointFloat
    {
        public double x;
        public double y;

        public CPointFloat(double x, double y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
