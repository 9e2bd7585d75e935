using System.ComponentModel;
using System.Drawing;

namespace pictureView
{
    /// <summary>
    /// 画点样式
    /// </summary>
    [TypeConverter(typeof(MySelfTypeConverter))]
    public class CDrawPointStyle
    {
        /// <summary>
        /// Point shape; the base class stores it without drawing anything.
        /// </summary>
        protected EDrawPointType drawPointType;
        protected Color color;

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

        public CDrawPointStyle()
        {
        }
    }

    /// <summary>
    /// 圆形画点样式
    /// </summary>
    public class CDrawPointCircle : CDrawPointStyle
    {
        /// <summary>
        /// Circle radius in pixels; the parameterless constructor leaves it 0.
        /// </summary>
        protected int radius;

        public int Radius
        {
            get { return radius; }
            set { radius = value; }
        }

        /// <summary>
        /// Leaves the radius at 0 and the point type and colour at their defaults.
        /// </summary>
        public CDrawPointCircle()
        {
        }

        public CDrawPointCircle(int radius)
        {
            this.radius = radius;
        }
    }
}
