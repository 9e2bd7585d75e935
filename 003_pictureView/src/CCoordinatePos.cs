using System;
using System.Drawing;

namespace pictureView
{
    /// <summary>
    /// Coordinate info
    /// </summary>
    public class CCoordinatePos
    {
        public Point start; //start pont of line
        public Point end; //end pont of line
        public String coorStr;
        public String coorStrEnd;
        public CLineStyle lineStyle;
        public int distanceToOrigianalPoint; 
        /// <summary>
        /// 刻度的位置、刻度值的文字及其样式
        /// </summary>
        public CCoordinate pos;
        public String str;
        public CStringStyle CoordinateStrStyle;
        /// <summary>
        /// 到鼠标指示点的距离，瀑布图按它找最近的曲线
        /// </summary>
        public int distance;

        /// <summary>
        /// All fields start at defaults: Point.Empty for start and end, null strings and lineStyle,
        /// and zero distance.
        /// </summary>
        public CCoordinatePos()
        {
        }
    }
}
