using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms; 

namespace pictureView
{
	/// <summary>
	/// The style is shown as an expandable object in the property grid through this converter.
	/// </summary>
	[TypeConverter(typeof(MySelfTypeConverter))]
	public class CStringStyle
	{
		protected Color color;
		protected Font  font;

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
	}

	//for technical reason,
	//the width and height should be even.
    
	public class CDrawPointSquare : CDrawPointStyle
	{
		//half of width
		protected int halfWidth;
		//half of height
		protected int halfHeight;

		/// <summary>
		/// The full marker size is twice these values; a marker drawn at a point spans HalfWidth on
		/// each side of it.
		/// </summary>
		public int HalfWidth 
		{
			get { return halfWidth;	} 
			set { halfWidth = value;}
		}

		public int HalfHeihgt 
		{
			get { return halfHeight; } 
			set { halfHeight = value; }
		}
		public CDrawPointSquare()
		{
			halfWidth  = 2;
			halfHeight = 2;
		}

		/// <summary>
		/// No check is made on hw or hh, so callers must supply the even, non-negative sizes the
		/// note above expects.
		/// </summary>
		public CDrawPointSquare(int hw,int hh)
		{
			halfWidth  = hw;
			halfHeight = hh;
		}
	}  
    
}
