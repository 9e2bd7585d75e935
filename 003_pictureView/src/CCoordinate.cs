using System.Drawing;

namespace pictureView
{
    /// <summary>
    /// 屏幕上的一个坐标点（像素）
    /// </summary>
    public class CCoordinate
    {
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
    }
}
