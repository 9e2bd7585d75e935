/*
 * Renders one seven-segment style glyph into an off-screen bitmap that a docked PictureBox
 * displays: a hex digit 0 to F, a minus sign or a decimal point. DrawDigitInitialize lays out six
 * anchor points from the control size and margins, and rebuilds the bitmap when the size changes.
 * The glyph methods then fill their bars through displayArea with the foreground brush. Bars are
 * painted over whatever the bitmap already holds, so layout and clearDrawArea have to run before a
 * glyph is drawn. A type converter at the end lets the designer expand a style object's
 * properties.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;


namespace pictureView
{
	public partial class UCDigitalViewer : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// clearDrawArea paints with bgSbr, while every bar and the point use frSbr.
		/// </summary>
		public System.Drawing.SolidBrush bgSbr;
		public System.Drawing.SolidBrush frSbr;
		/// <summary>
		/// Pixel margins between the control edge and the glyph box. The int casts in layout drop
		/// any fractional part.
		/// </summary>
		public double topRemender,leftRemender,rightRemender,bottomRemender;
		public bool bViewDPoint;
		/// <summary>
		/// The decimal point's corner sits this many pixels up and left of the bottom-right anchor.
		/// MouseDown also uses this value as the height of the strip that toggles the point.
		/// </summary>
		public double distanceFromDPointToBottomRight;
		public double DPointRadius;
		/// <summary>
		/// Bar thickness in pixels. displayArea includes both corners, so a setting of 2 draws bars
		/// 3 pixels thick.
		/// </summary>
		public double widthOfDigitalBar;
		public double pixelOfEmptyBetweenTwoBars;

		/// <summary>
		/// Index of the glyph shown: 0 to 15 are hex digits, 16 is the point and 17 is the minus
		/// sign, as RefreshDigit and DrawDigit dispatch them.
		/// </summary>
		private int drawNum;
		//整意图上坐标点
		private Point pLeftTop,pLeftMedium,pLeftBottom,pRightTop,pRightMedium,pRightBottom;
		/// <summary>
		/// Drawing surface over btDrawArea, created anew whenever the bitmap is rebuilt.
		/// </summary>
		private System.Drawing.Graphics graphicObject;
		private System.Drawing.Bitmap btDrawArea;
		private System.Windows.Forms.PictureBox picBox;
		private System.ComponentModel.IContainer components;

		public UCDigitalViewer()
		{
     
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
    
			bgSbr = new SolidBrush(System.Drawing.Color.FromArgb(0,0,0));
			frSbr = new SolidBrush(System.Drawing.Color.FromArgb(255,255,255));

			topRemender = 4;
			leftRemender = 4;
			rightRemender = 4;
			bottomRemender = 4;

			bViewDPoint = true;
			this.widthOfDigitalBar = 2;
			this.pixelOfEmptyBetweenTwoBars = 3;
			this.DPointRadius = 2;
			this.distanceFromDPointToBottomRight = 10;
			// InitializeComponent has already created picBox, so this layout call can assign its
			// image. The margins and bar sizes above are set first because layout reads them.
			DrawDigitInitialize();
		}
		private void UCDigitalViewer_Click(object sender, System.EventArgs e)
		{
			// Cycles through the 18 glyphs, wrapping 17 back to 0, and redraws without the decimal
			// point.
			this.drawNum = (this.drawNum+1)%18;
			DrawDigitInitialize();
			clearDrawArea();
			RefreshDigit();
		}

		public void DrawDigitInitialize()
		{	
			// For the default size of 128x93, the box is 128-4-4 = 120 wide and 93-4-4 = 85 high,
			// giving corners at (4,4) and (123,88).
			int width = this.Width - (int)leftRemender - (int)rightRemender;
			int height = this.Height - (int)topRemender - (int)bottomRemender;

			pLeftTop = new Point((int)leftRemender,(int)topRemender);
			// The middle row is the top margin plus half the box height; for height 85 it is 4 + Round(42.0) = 46.
			pLeftMedium = new Point((int)leftRemender,(int)(topRemender+Math.Round((height-1)/2d,0,MidpointRounding.AwayFromZero)));
			pLeftBottom = new Point((int)leftRemender,(int)(height-1+topRemender));
			pRightTop = new Point((int)(width-1+leftRemender),(int)topRemender);
			pRightMedium = new Point((int)(width-1+leftRemender),(int)(topRemender+Math.Round((height-1)/2d,0,MidpointRounding.AwayFromZero)));
			pRightBottom = new Point((int)(width-1+leftRemender),(int)(height-1+topRemender));
        
			// 绘图缓冲区随控件大小重建，由picBox显示
			Size size = new Size(Math.Max(1,this.Width),Math.Max(1,this.Height));
			// A Bitmap cannot be 0x0, hence the Math.Max(1, ...) above. The bitmap is only rebuilt
			// on a size change, so redraws reuse the same buffer.
			if(btDrawArea == null || btDrawArea.Size != size)
			{
				btDrawArea = new Bitmap(size.Width,size.Height);
				graphicObject = Graphics.FromImage(btDrawArea);
				picBox.Image = btDrawArea;
			}
		}
		private void UCDigitalViewer_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			int height = this.Height - (int)topRemender - (int)bottomRemender;
			// A press within distanceFromDPointToBottomRight of the bottom row toggles the decimal
			// point, and a higher press advances the glyph. With the default layout, e.Y of 79 or
			// more toggles, since 88 - 79 < 10.
			if( (height-1+topRemender - e.Y)>=this.distanceFromDPointToBottomRight)
			{
				this.drawNum = (this.drawNum+1)%18;
				DrawDigitInitialize();
				clearDrawArea();
				RefreshDigit();
			}
			else
			{
				this.bViewDPoint =! this.bViewDPoint;
				// DrawDigit repeats layout and clearing, so the glyph and point are painted fresh.
				DrawDigit(this.drawNum,this.bViewDPoint);
			}       
		}

		private void picBox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			int height = picBox.Height - (int)topRemender - (int)bottomRemender;
			// Estimates which bar row and column was pressed. y is measured in half box heights,
			// offset by 0.25 and rounded, so a height of 85 and e.Y of 60 give 60/42.5 - 0.25 =
			// 1.16, which rounds to 1. x counts whole bar thicknesses, so e.X of 10 is 5.
			int	yNearestBar = (int)Math.Round(e.Y/(height/2d)-0.25,0,MidpointRounding.AwayFromZero);
			int xNearestBar = (int)(e.X/this.widthOfDigitalBar);
			MessageBox.Show("yNearestBar = "+yNearestBar.ToString());
			MessageBox.Show("xNearestBar = "+xNearestBar.ToString());
		}

		private void picBox_Click(object sender, System.EventArgs e)
		{
             
          
		}


		public void RefreshDigit()
		{
        
			// RefreshDigit neither clears nor re-lays out, so callers run DrawDigitInitialize and
			// clearDrawArea first. A drawNum outside 0 to 17 draws nothing.
			switch(this.drawNum )
			{
				case 0:	
				{
					drawD0();
					break;
				}
				case 1:
				{
					drawD1();
					break;
				}
				case 2:
				{
					drawD2();
					break;
				}
				case 3:
				{
					drawD3();
					break;
				}
				case 4:
				{
					drawD4();
					break;
				}
				case 5:
				{
					drawD5();
					break;
				}
				case 6:
				{
					drawD6();
					break;
				}
				case 7:
				{
					drawD7();
					break;
				}
				case 8:
				{
					drawD8();
					break;
				}
				case 9:
				{
					drawD9();
					break;
				}
				case 10:
				{
					drawDA();
					break;
				}
				case 11:
				{
					drawDB();
					break;
				}
				case 12:
				{
					drawDC();
					break;
				}
				case 13:
				{
					drawDD();
					break;
				}
				case 14:
				{
					drawDE();
					break;
				}
				case 15:
				{
					drawDF();
					break;
				}
				case 16:
				{
					drawDPoint();
					break;
				}
				case 17:
				{
					drawNegative();
					break;
				}
                    
				default:
				{
					break;
				}
			}
			// Invalidate makes picBox repaint from btDrawArea.
			picBox.Invalidate();
		}
		/// <summary>
		/// Re-lays out, clears, draws the glyph, adds the decimal point if asked, then lets picBox
		/// show btDrawArea; the refresh has to stay last so the finished frame is shown at once.
		/// </summary>
		public void DrawDigit(int digit,bool bDrawDPoint)
		{
			DrawDigitInitialize();
			clearDrawArea();
			// drawNum is stored even for an out-of-range digit, which leaves only the cleared
			// background.
			this.drawNum = digit;
			switch(digit)
			{
				case 0:	
				{
					drawD0();
					break;
				}
				case 1:
				{
					drawD1();
					break;
				}
				case 2:
				{
					drawD2();
					break;
				}
				case 3:
				{
					drawD3();
					break;
				}
				case 4:
				{
					drawD4();
					break;
				}
				case 5:
				{
					drawD5();
					break;
				}
				case 6:
				{
					drawD6();
					break;
				}
				case 7:
				{
					drawD7();
					break;
				}
				case 8:
				{
					drawD8();
					break;
				}
				case 9:
				{
					drawD9();
					break;
				}
				case 10:
				{
					drawDA();
					break;
				}
				case 11:
				{
					drawDB();
					break;
				}
				case 12:
				{
					drawDC();
					break;
				}
				case 13:
				{
					drawDD();
					break;
				}
				case 14:
				{
					drawDE();
					break;
				}
				case 15:
				{
					drawDF();
					break;
				}
				case 16:
				{
					drawDPoint();
					break;
				}
				case 17:
				{
					drawNegative();
					break;
				}
                    
				default:
				{
					break;
				}
			}
            
			// Glyphs 16 and 17 are the point and the minus sign themselves, so no extra point is
			// added to them.
			if(bDrawDPoint && (digit!=16) && (digit!=17))
			{
				this.drawDPoint();
			}
			picBox.Invalidate();
		}
		private void clearDrawArea()
		{
			// Covers the whole bitmap, margins included.
			graphicObject.FillRectangle(this.bgSbr,0,0,btDrawArea.Width,btDrawArea.Height);
		}
		/// <summary>
		/// 用前景色填充以(x1,y1)和(x2,y2)为对角（含）的矩形
		/// </summary>
		private void displayArea(int x1,int y1,int x2,int y2)
		{
			// The corners are inclusive, so displayArea(4,4,123,6) fills a 120x3 rectangle.
			graphicObject.FillRectangle(this.frSbr,x1,y1,x2-x1+1,y2-y1+1);
		}

		private void drawNegative()
		{
			// Uses the same rectangle as the G bar.
			this.displayArea(this.pLeftMedium.X,this.pLeftMedium.Y - (int)this.widthOfDigitalBar,this.pRightMedium.X,this.pRightMedium.Y);
		}
		private void drawD0()
		{
        
			// Bar letters follow seven-segment naming: A top, B upper right, C lower right, D
			// bottom, E lower left, F upper left and G middle. Each glyph method picks its set;
			// for example, 7 is A, B and C.
			this.DrawABar();
			this.DrawBBar();
			this.DrawCBar();
			this.DrawDBar();
			this.DrawEBar();
			this.DrawFBar();
        
		}
		private void drawD1()
		{        
			this.DrawBBar();
			this.DrawCBar();        
		}
		private void drawD2()
		{
			this.DrawABar();
			this.DrawBBar();
			this.DrawGBar();
			this.DrawEBar();
			this.DrawDBar();     
		}
		private void drawD3()
		{
			this.DrawABar();
			this.DrawBBar();
			this.DrawGBar();
			this.DrawCBar();
			this.DrawDBar();     
		}
		private void drawD4()
		{
			this.DrawFBar();
			this.DrawGBar();
			this.DrawBBar();
			this.DrawCBar();
		}
		private void drawD5()
		{
			this.DrawABar();
			this.DrawFBar();
			this.DrawGBar();
			this.DrawCBar();
			this.DrawDBar();     
		}
		private void drawD6()
		{
			this.DrawABar();
			this.DrawFBar();
			this.DrawGBar();
			this.DrawCBar();
			this.DrawDBar();     
			this.DrawEBar();
		}
		private void drawD7()
		{
			this.DrawABar();
			this.DrawBBar();
			this.DrawCBar();        
		}
		private void drawD8()
		{
			this.DrawABar();
			this.DrawBBar();
			this.DrawCBar();
			this.DrawDBar();
			this.DrawEBar();
			this.DrawFBar();
			this.DrawGBar();
		}
		private void drawD9()
		{
			this.DrawABar();
			this.DrawBBar();
			this.DrawGBar();
			this.DrawFBar();
			this.DrawCBar();     
		}
		private void drawDA()
		{
			this.DrawABar();
			this.DrawBBar();
			this.DrawCBar();
			this.DrawEBar();
			this.DrawFBar();
			this.DrawGBar();
		}
		/// <summary>
		/// B and D are drawn in lower-case shape, using C, D, E, F, G and B, C, D, E, G, so they
		/// differ from 8 and 0.
		/// </summary>
		private void drawDB()
		{
			this.DrawCBar();
			this.DrawDBar();
			this.DrawEBar();
			this.DrawFBar();
			this.DrawGBar();
		}
		private void drawDC()
		{
			this.DrawABar();
			this.DrawDBar();
			this.DrawEBar();
			this.DrawFBar();
		}
		private void drawDD()
		{
			this.DrawBBar();
			this.DrawCBar();
			this.DrawDBar();
			this.DrawEBar();
			this.DrawGBar();
		}
		private void drawDE()
		{
			this.DrawABar();
			this.DrawDBar();
			this.DrawEBar();
			this.DrawFBar();
			this.DrawGBar();
		}
		private void drawDF()
		{
			this.DrawABar();
			this.DrawEBar();
			this.DrawFBar();
			this.DrawGBar();
		}
		private void drawDPoint()
		{
			// The diameter is twice DPointRadius. With the defaults, a 4x4 circle starts at
			// (113,78).
			graphicObject.FillEllipse(this.frSbr,(float)(this.pRightBottom.X-this.distanceFromDPointToBottomRight),(float)(this.pRightBottom.Y-this.distanceFromDPointToBottomRight),(float)(this.DPointRadius*2),(float)(this.DPointRadius*2));
		}


		private void DrawABar()
		{
			this.displayArea(this.pLeftTop.X,this.pLeftTop.Y,this.pRightTop.X,this.pRightTop.Y+(int)this.widthOfDigitalBar);
		}
		private void DrawBBar()
		{
			this.displayArea(this.pRightTop.X - (int)this.widthOfDigitalBar,this.pRightTop.Y,this.pRightMedium.X,this.pRightMedium.Y);
		}
		private void DrawCBar()
		{
			this.displayArea(this.pRightMedium.X - (int)this.widthOfDigitalBar,this.pRightMedium.Y,this.pRightBottom.X,this.pRightBottom.Y);
		}
		private void DrawDBar()
		{
			this.displayArea(this.pLeftBottom.X,this.pLeftBottom.Y- (int)this.widthOfDigitalBar,this.pRightBottom.X,this.pRightBottom.Y);
		}
		private void DrawEBar()
		{
			this.displayArea(this.pLeftMedium.X,this.pLeftMedium.Y,this.pLeftMedium.X + (int)this.widthOfDigitalBar,this.pLeftBottom.Y );
		}
		private void DrawFBar()
		{
			// F reaches widthOfDigitalBar below the middle row, so it overlaps the G bar where
			// they meet.
			this.displayArea(this.pLeftTop.X,this.pLeftTop.Y,this.pLeftTop.X + (int)this.widthOfDigitalBar,this.pLeftMedium.Y + (int)this.widthOfDigitalBar);
		}
		private void DrawGBar()
		{
			this.displayArea(this.pLeftMedium.X,this.pLeftMedium.Y - (int)this.widthOfDigitalBar,this.pRightMedium.X,this.pRightMedium.Y);
		}
        

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.picBox = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// picBox
			// 
			this.picBox.Size = new System.Drawing.Size(140, 88);
			this.picBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.picBox.Location = new System.Drawing.Point(0, 0);
			this.picBox.BackColor = System.Drawing.Color.Black;
			this.Controls.Add(this.picBox);
			// 
			// UCDigitalViewer
			// 
			this.Name = "UCDigitalViewer";
			this.Size = new System.Drawing.Size(128, 93);
			this.ResumeLayout(false);

		}
		#endregion
	}

	/// <summary>
	/// Lets the designer expand a CStringStyle property into its sub-properties.
	/// </summary>
	internal class MySelfTypeConverter : TypeConverter
	{
		/// <summary>
		/// Returning true lets the property grid show an expand box for the property.
		/// </summary>
		public override bool GetPropertiesSupported(ITypeDescriptorContext context) 
		{ 
			return true;
		}
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, Object value, Attribute[] filter) 
		{
			// Exposes the value's own properties, filtered by the attributes the grid passes in.
			return TypeDescriptor.GetProperties(value, filter);
		} 

	}
}
