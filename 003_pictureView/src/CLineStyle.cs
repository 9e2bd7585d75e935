/*
 * Holds a line's colour, width and dash style, plus public endpoint coordinates. The two
 * constructors take the same values in different orders; the one with an integer width forwards to
 * the other, converting the width to float.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace pictureView
{
    /// <summary>
    /// 线条样式
    /// </summary>
    [TypeConverter(typeof(MySelfTypeConverter))]
    public class CLineStyle
    {
        protected Color color;
        protected float width;
        protected DashStyle style;
        /// <summary>
        /// 线段两端的屏幕坐标，由图的布局计算
        /// </summary>
        public int X1, Y1, X2, Y2;

        public virtual Color Color
        {
            get { return color; }
            set { color = value; }
        }

        public virtual float Width
        {
            get { return width; }
            set { width = value; }
        }

        public virtual DashStyle Style
        {
            get { return style; }
            set { style = value; }
        }

        /// <summary>
        /// Leaves the colour empty, the width 0 and the style Solid.
        /// </summary>
        public CLineStyle()
        {
        }

        public CLineStyle(Color color, DashStyle style, float width)
        {
            this.color = color;
            this.style = style;
            this.width = width;
        }

        public CLineStyle(int width, Color color, DashStyle style) : this(color, style, width)
        {
        }
    }
}
