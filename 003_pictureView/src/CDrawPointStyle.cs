/*
 * Describes how a plotted point is drawn: its shape, outline and fill colours, half width, outline
 * thickness and screen position. EDrawPointType offers two shapes. CDrawPointCircle fixes the
 * shape to Circle and adds a separate radius. The copying constructor reuses another style at a
 * new position, taking its half width, colours and shape.
 */
using System.ComponentModel;
using System.Drawing;

namespace pictureView
{
    /// <summary>
    /// 点的形状
    /// </summary>
    public enum EDrawPointType
    {
        Circle,
        Square
    }

    /// <summary>
    /// 画点样式
    /// </summary>
    [TypeConverter(typeof(MySelfTypeConverter))]
    public class CDrawPointStyle
    {
        /// <summary>
        /// Point shape, read by CPicViewerBackGround.DrawPoint.
        /// </summary>
        protected EDrawPointType drawPointType;
        protected Color color;
        protected Color colorIn;
        //half of width
        protected int halfWidth;
        /// <summary>
        /// 点在屏幕上的位置
        /// </summary>
        public CCoordinate pos = new CCoordinate();

        public virtual EDrawPointType DrawPointType
        {
            get { return drawPointType; }
            set { drawPointType = value; }
        }

        public Color Color
        {
            get { return color; }
            set { color = value; }
        }

        /// <summary>
        /// 填充色
        /// </summary>
        public Color ColorIn
        {
            get { return colorIn; }
            set { colorIn = value; }
        }

        public int HalfWidth
        {
            get { return halfWidth; }
            set { halfWidth = value; }
        }

        /// <summary>
        /// 边框的像素宽，边框内填ColorIn
        /// </summary>
        public int Thickness { get; set; }

        public CDrawPointStyle()
        {
        }

        public CDrawPointStyle(CCoordinate pos, int halfWidth, Color color, Color colorIn)
        {
            this.pos = pos;
            this.halfWidth = halfWidth;
            this.color = color;
            this.colorIn = colorIn;
        }

        /// <summary>
        /// 同样式的点画在另一位置
        /// </summary>
        public CDrawPointStyle(CCoordinate pos, CDrawPointStyle pointStyle)
            : this(pos, pointStyle.halfWidth, pointStyle.color, pointStyle.colorIn)
        {
            // The chained constructor does not set the shape, so it is copied here; Thickness is
            // not copied and stays 0.
            this.drawPointType = pointStyle.drawPointType;
        }
    }

    /// <summary>
    /// 圆形画点样式
    /// </summary>
    public class CDrawPointCircle : CDrawPointStyle
    {
        /// <summary>
        /// Kept apart from halfWidth; neither constructor derives one from the other.
        /// </summary>
        protected int radius;

        public int Radius
        {
            get { return radius; }
            set { radius = value; }
        }

        /// <summary>
        /// Leaves the radius at 0 and the colour at its default.
        /// </summary>
        public CDrawPointCircle()
        {
            drawPointType = EDrawPointType.Circle;
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the shape is Circle before the radius is
        /// set.
        /// </summary>
        public CDrawPointCircle(int radius) : this()
        {
            this.radius = radius;
        }
    }
}
