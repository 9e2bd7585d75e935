/*
 * Style objects for painting text and point markers. CStringStyle carries colour, font, offsets,
 * line spacing, a rendering hint and the formats for coordinate labels. CPointSecMSecStyle adds
 * the cursor-moved flag that the viewer reads, and CDrawPointSquare sets up square markers from
 * half sizes.
 */
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Text;
using System.Windows.Forms; 

namespace pictureView
{
	/// <summary>
	/// The converter lets the designer show a CStringStyle property as an expandable set of
	/// sub-properties.
	/// </summary>
	[TypeConverter(typeof(MySelfTypeConverter))]
	public class CStringStyle
	{
		protected Color color;
		protected Font  font;
		/// <summary>
		/// 写字位置相对锚点的偏移；逐行写字时yOffSet随行下移
		/// </summary>
		public int xOffSet, yOffSet;
		/// <summary>
		/// 布局时加在位置上的固定偏移
		/// </summary>
		public int xAbsOffSet, YAbsOffSet;
		/// <summary>
		/// 逐行写字时行间多留的像素
		/// </summary>
		public float lineSpace;

		public virtual Color Color {
			get { return this.color; } 
			set{this.color = value;}
		}
		public virtual Font Font {
			get { return font; } 
			set{ font = value;}
		}
		public CStringStyle()
		{
		}
		public CStringStyle(Color color, Font font)
		{
			this.color = color;
			this.font  = font; 
		}
		/// <summary>
		/// alpha为字的不透明度(0-255)，fontSize以像素计
		/// </summary>
		public CStringStyle(int xAbsOffSet, int yAbsOffSet, Color color, TextRenderingHint textRenderingHint, string fontName, int alpha, int fontSize, float lineSpace = 0f)
			: this(Color.FromArgb(alpha, color), new Font(fontName, fontSize, GraphicsUnit.Pixel))
		{
			// Color.FromArgb(alpha, color) keeps the colour's RGB but replaces its alpha, so an
			// alpha of 128 makes the text about half transparent.
			this.xAbsOffSet = xAbsOffSet;
			this.YAbsOffSet = yAbsOffSet;
			this.TextRenderingHint = textRenderingHint;
			this.lineSpace = lineSpace;
		}
		/// <summary>
		/// The Font reference is shared with the source style rather than cloned, while colour,
		/// offsets, rendering hint and line spacing are copied. The string formats and
		/// coordinateOnStr get fresh defaults instead of the source's values.
		/// </summary>
		public CStringStyle(CStringStyle strStyle)
			: this(strStyle.color, strStyle.font)
		{
			this.xOffSet = strStyle.xOffSet;
			this.yOffSet = strStyle.yOffSet;
			this.xAbsOffSet = strStyle.xAbsOffSet;
			this.YAbsOffSet = strStyle.YAbsOffSet;
			this.TextRenderingHint = strStyle.TextRenderingHint;
			this.lineSpace = strStyle.lineSpace;
		}
		public virtual TextRenderingHint TextRenderingHint { get; set; }
		/// <summary>
		/// 坐标值的写法：X轴值右对齐居中，Y轴值居中靠上；coordinateOnStr为数值的精度串
		/// </summary>
		public StringFormat facStrFormatCoordinateX = new StringFormat { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center };
		public StringFormat facStrFormatCoordinateY = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Near };
		public string coordinateOnStr = "0.0";
		/// <summary>
		/// 坐标值的字体样式就是本样式
		/// </summary>
		public CStringStyle coordinateFontStyle { get { return this; } }
		public Font FontFromFontStyle { get { return this.font; } }
		/// <summary>
		/// Each read creates a new SolidBrush.
		/// </summary>
		public Brush coordinateFontStyleBrush { get { return new SolidBrush(this.color); } }
	}

	/// <summary>
	/// 时间光标读数的样式；bColorChanged表示光标移过，读数要按新曲线重写
	/// </summary>
	public class CPointSecMSecStyle : CStringStyle
	{
		/// <summary>
		/// Starts false. The viewer sets it when the cursor moves, which makes DrawContent realign
		/// the cursor time.
		/// </summary>
		public bool bColorChanged;

		public CPointSecMSecStyle(CStringStyle strStyle) : base(strStyle)
		{
		}
	}

	//for technical reason,
	//the width and height should be even.
    
	public class CDrawPointSquare : CDrawPointStyle
	{
		//half of height
		protected int halfHeight;

		/// <summary>
		/// A marker is twice each half value in size, so the defaults of 2 give a 4x4 square and
		/// the size stays even.
		/// </summary>
		public int HalfHeight 
		{
			get { return halfHeight; } 
			set { halfHeight = value; }
		}
		public CDrawPointSquare()
		{
			drawPointType = EDrawPointType.Square;
			halfWidth  = 2;
			halfHeight = 2;
		}

		public CDrawPointSquare(int hw,int hh)
		{
			// drawPointType and halfWidth are inherited from CDrawPointStyle.
			drawPointType = EDrawPointType.Square;
			halfWidth  = hw;
			halfHeight = hh;
		}
	}  
    
}
