/*
 * Draws a set of 2-D curves, each stamped with a DateTime, as a pseudo-3D stack in which time is
 * the depth axis, and lets the user pick one curve as the cursor. Callers add curves through
 * AddPoints, which keeps dataList in ascending time order. CalPoint settles the x, y and time
 * ranges through AutomateScaleXY and turns them into per-pixel scales. DrawContent then uses those
 * scales to shift each curve by its relative time and to paint lines, fills, markers and the
 * cursor readout. Mouse and key handlers move zCursorValue onto a curve, raise CursorChanged and
 * repaint, while End and the Z buttons switch between configured and data-fitted ranges.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

namespace pictureView
{
	public class CTure3DPicViewer2 : C3DPicViewer
	{
		#region Fields

		private System.ComponentModel.IContainer components;
		/// <summary>
		/// The *Original fields are the configured ranges. xMin, xMax, yMax, zMin and zMax are the
		/// working ranges, which AutomateScaleXY rebuilds and which drawing and hit-testing read.
		/// </summary>
		protected double xMaxOriginal;
		protected double xMinOriginal;
		protected double xMax;
		protected double xMin;
		protected double yMax;
		protected DateTime zMaxOriginal;
		protected DateTime zMinOriginal; 
		protected DateTime zMax;
		protected DateTime zMin; 
		protected double yMaxOriginal;
		/// <summary>
		/// AddNode keeps this list in ascending zValue order as long as the zValues are distinct,
		/// which AddPoints ensures by replacing a curve with an equal time. So Next moves to a
		/// later curve, and AddCursor_KeyDown relies on that for PageUp and PageDown.
		/// </summary>
		protected LinkedList<XYArrDataTimeData> dataList; //near by=>long time;
		/// <summary>
		/// When false, the ranges come from the *Original values; when true, they are fitted to the
		/// data. End, the Z buttons and a mouse-up outside area-zoom mode toggle it.
		/// </summary>
		protected bool bCalAll;
		/// <summary>
		/// CalPoint sets these scales: x and y are in data units per pixel, and z is in
		/// milliseconds per pixel of bottomScreenLength.
		/// </summary>
		protected double xValuePerPixel;
		protected double yValuePerPixel;
		protected double zValuePerPixel;
		/// <summary>
		/// Time of the cursor curve. DrawContent compares each curve's zValue with it to choose the
		/// cursor colours and markers.
		/// </summary>
		protected DateTime zCursorValue;
		protected double xCursorValue;
		/// <summary>
		/// Node of the cursor curve, refreshed by DrawContent and AddCursor_KeyDown.
		/// </summary>
		protected LinkedListNode<pictureView.XYArrDataTimeData> cursorData;
		/// <summary>
		/// 画线、填线下区域、画点、填点、另画非光标曲线的开关；bReadOnly时光标读数不可改
		/// </summary>
		protected bool bLineExist = true;
		protected bool bLineAreaExist;
		protected bool bPointExist = true;
		protected bool bPointFillExist;
		protected bool bHLineExist;
		protected bool bReadOnly;
		/// <summary>
		/// 光标曲线变了
		/// </summary>
		public event EventHandler CursorChanged;


		#endregion
        
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}
        
		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// CTure3DPicViewer2
			// 
			this.BackColor = System.Drawing.Color.White;
			this.Name = "CTure3DPicViewer2";
            
			this.Font = new System.Drawing.Font("Arial", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.Load+=new EventHandler(CTure3DPicViewer2_Load);


        
			this.ResumeLayout(false);

		}
		#endregion

		#region Constructors

		public CTure3DPicViewer2()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			bCalAll = false;
			dataList = new LinkedList<XYArrDataTimeData>();
			this.PicName = "高度";
			// 没配置时间范围时取今天，免得范围从DateTime.MinValue往前展开
			zMinOriginal = zMaxOriginal = DateTime.Today;
			// DrawContent and the cursor handlers cast cursorStrStyle to CPointSecMSecStyle, so
			// this wrapping has to stay. It copies the base style's colour, font, offsets and
			// spacing.
			this.cursorStrStyle = new CPointSecMSecStyle(this.cursorStrStyle);
       
		}
		#endregion

		#region Properties

		/// <summary>
		/// Plain accessors. A working range set here is overwritten when AutomateScaleXY next runs.
		/// </summary>
		public double XMaxOriginal
		{
			get { return xMaxOriginal; }
			set { xMaxOriginal = value; }
		}
		public double XMinOriginal
		{
			get { return xMinOriginal; }
			set { xMinOriginal = value; }
		}
		public double XMax
		{
			get { return xMax; }
			set { xMax = value; }
		}
		public double XMin
		{
			get { return xMin; }
			set { xMin = value; }
		}
		public double YMax
		{
			get { return yMax; }
			set { yMax = value; }
		}
		public DateTime ZMaxOriginal
		{
			get { return zMaxOriginal; }
			set { zMaxOriginal = value; }
		}
		public DateTime ZMinOriginal
		{
			get { return zMinOriginal; }
			set { zMinOriginal = value; }
		}
		public DateTime ZMax
		{
			get { return zMax; }
			set { zMax = value; }
		}
		public DateTime ZMin
		{
			get { return zMin; }
			set { zMin = value; }
		}
		public double YMaxOriginal
		{
			get { return yMaxOriginal; }
			set { yMaxOriginal = value; }
		}
		#endregion

		#region Functions

		/// <summary>
		/// scale the graphic Area
		/// </summary>
		public  virtual void AutomateScaleXY()
		{
			// With bCalAll off, the working ranges are copied from the configured ones, and the
			// checks after the branch still pad or repair them.
			if(!bCalAll)
			{

				xMin = xMinOriginal;
				xMax = xMaxOriginal;
       
				yMax = yMaxOriginal;

				zMax = zMaxOriginal;
				zMin = zMinOriginal;
			}
			else
			{
				// Each max is seeded with the lowest value and each min with the highest, so the
				// first sample replaces them. There is no y minimum because CalPoint and
				// DrawContent take 0 as the lower y bound.
				xMax = Double.MinValue;
				xMin = Double.MaxValue;
				yMax = Double.MinValue;

				zMax = DateTime.MinValue;
				zMin = DateTime.MaxValue;
				/*
				 * cal max and min
				 * */

				//data containing no data
				if(dataList.Count==0)
				{
					xMax = xMaxOriginal;
					xMin = xMinOriginal;

					yMax = yMaxOriginal;

					zMax = zMaxOriginal;
					zMin = zMinOriginal;
				}
				else
				{
					//get maxs and mins
					foreach(XYArrDataTimeData data in dataList)
					{
						// A curve with length 0 leaves the x and y seeds untouched. If every curve
						// is empty, xMax stays below xMin and yMax below 0, and the checks below
						// fall back to the configured values.
						int len = data.length;
						for(int i = 0;i<len;i++)
						{					
							if(xMax<data.x[i])
								xMax = data.x[i];
							if(xMin>data.x[i])
								xMin = data.x[i];
							if(yMax<data.y[i])
								yMax = data.y[i];
						}
						// Time belongs to the whole curve, not to each sample, so it is compared
						// once per curve.
						if(zMax<data.zValue)
							zMax = data.zValue;
						if(zMin>data.zValue)
							zMin = data.zValue;
					}
				}
			}


			// A non-empty scan never inverts the time range, so this fallback only reacts to an
			// inverted configured range.
			if(zMax<zMin)
			{
				zMax = zMaxOriginal;
				zMin = zMinOriginal;
			}
			// 1000*1000*10 ticks of 100 ns make 1 s. A shorter range, such as a single curve or
			// the default where both configured times are today, is padded by 5 s each way, so a
			// zero span becomes 10 s and zValuePerPixel is not zero.
			if(zMax-zMin<new TimeSpan(1000*1000*10))	//less than 1s
			{
				zMax = zMax.AddSeconds(5);
				zMin = zMin.AddSeconds(-5);
			}

			//largest x min
			if(xMax<xMin)
			{
				xMax = xMaxOriginal;
				xMin = xMinOriginal;
			}
			// The same padding applies to x. For example, a single x value of 3 gives the range -2
			// to 8.
			if(xMax-xMin<1)	//less than 1
			{
				xMax = xMax + 5;
				xMin = xMin - 5;
			}
			//largest y residual
			if(yMax<0)
				yMax = yMaxOriginal;
			// A negative yMax has just fallen back to the configured value. This floor of 0.00001
			// keeps yValuePerPixel above zero, so the division in DrawContent stays finite.
			if(yMax<0.00001)
				yMax = 0.00001;
		}

		/// <summary>
		/// remove all point with special z value without notifying
		/// </summary>
		public void RemovePoint(DateTime zValue)
		{
			// RemoveNode's ArgumentException passes through to the caller when no curve has this
			// time.
			this.RemoveNode(zValue);
		}
        
		public bool ContainsZValue(DateTime zValue)
		{
			// The lookup uses a probe of length 0 that carries only zValue, so a match depends on
			// XYArrDataTimeData's equality treating curves with the same zValue as equal.
			return dataList.Contains(new XYArrDataTimeData(0,zValue));
		}

		public void AddPoints(int arrLen, DateTime zValue,double[] xArr, double[] yArr)
		{
           

			//search the linked list
			//if exist, then adjust
			foreach(XYArrDataTimeData xyData in this.dataList)
			{
				// A curve already at this time is overwritten in place, so each time appears once
				// and keeps its position in the order.
				if(xyData.zValue==zValue)
				{
					xyData.Replace(arrLen,zValue,xArr,yArr);
					return;
				}
			}
			//if not , add
			this.AddNode(new XYArrDataTimeData(arrLen,zValue,xArr,yArr));
   
		}
		/// <summary>
		/// Insertion keeps ascending order. For example, with curves at 10:00, 10:05 and 10:10, a
		/// new 10:07 curve goes after 10:05, and a 10:20 curve is appended at the tail.
		/// </summary>
		protected virtual void AddNode(XYArrDataTimeData newNode)
		{
			if(dataList.Count==0)
				dataList.AddFirst(newNode);
			else if(newNode.zValue<dataList.First.Value.zValue)
				dataList.AddFirst(newNode);
			else
			{


				// Inserts after the first node whose neighbours bracket the new zValue, otherwise
				// at the tail. An equal zValue fails the strict test.
				for(LinkedListNode<XYArrDataTimeData> node=dataList.First;node!=null;node = node.Next)
				{
					// Reaching the last node means no gap fitted, so the curve goes to the end.
					if(node.Next==null)
					{
						dataList.AddAfter(node,newNode);
						break;
					}
				
					if(node.Value.zValue<newNode.zValue
						&& node.Next.Value.zValue>newNode.zValue)
					{
						dataList.AddAfter(node,newNode);
						break;
					}				
				}
				
			}
		}

		protected virtual void RemoveNode(DateTime zValue)
		{
			// This uses the same equality probe as ContainsZValue, and only the first matching
			// curve is removed.
			if(dataList.Remove(new XYArrDataTimeData(0,zValue)))
			{
			}
			else//no such node
			{
				throw(new ArgumentException("no such zValue["+zValue+"]","zValue"));
			}
		}

		/// <summary>
		/// remove all node
		/// </summary>
		public void RemoveAllZValue()
		{
			// Clears every curve without raising CursorChanged.
			this.dataList.Clear();

		}
		//coordinate change
		public override void CalPoint()
		{		
			// The ranges must be settled first because the three scales divide them. For example,
			// a 10 s time range over a bottomScreenLength of 500 gives 20 ms per pixel, and x from
			// 0 to 100 over an xLength of 400 gives 0.25 units per pixel.
			this.AutomateScaleXY();
			this.zValuePerPixel = (zMax-zMin).TotalMilliseconds/bottomScreenLength;
			this.xValuePerPixel = (xMax-xMin)/xLength;
			// The y scale counts up from 0, not from a data minimum.
			this.yValuePerPixel = (yMax-0)/yLength;
		}

		protected override void DrawContent(Graphics graphicsObject)
		{

			//draw content
			int bPCount = 0;
			// The shared x and y buffers are sized to the longest curve so every curve can reuse
			// them. ptBuffArr is rebuilt for each curve at the exact length that FillPolygon and
			// DrawLines need.
			foreach (XYArrDataTimeData data in this.dataList)
				bPCount = Math.Max(bPCount,data.length);
			float[] ptXBuffArr = new float[bPCount];
			float[] ptYBuffArr = new float[bPCount];
    
			//for each 2-dimension data
			foreach (XYArrDataTimeData data in this.dataList)
			{
				PointF[] ptBuffArr = new PointF[data.length];
				//deeper (later) curves move along the z axis, the earliest stays in front
				double depth = (data.zValue-zMin).TotalMilliseconds/zValuePerPixel/bottomScreenLength;

				// depth is the curve's fraction of the time range. With 20 ms per pixel and a
				// bottomScreenLength of 500, a curve 5 s after zMin gets 5000/20/500 = 0.5 and is
				// shifted half of zPicArea right and up.
				for(int i = 0;i<data.length;i++)
				{
					ptXBuffArr[i] = (float)(leftBottom.X + depth*zPicArea.X + (data.x[i]-xMin)/xValuePerPixel);
					// Screen y grows downward, so data y and the depth shift are subtracted from
					// the bottom-left origin.
					ptYBuffArr[i] = (float)(leftBottom.Y - depth*zPicArea.Y - data.y[i]/yValuePerPixel);
					ptBuffArr[i] = new PointF(ptXBuffArr[i],ptYBuffArr[i]);
				}
				// The polygon closes from the last point back to the first, so it fills the area
				// between the curve and that chord.
				if(bLineAreaExist)
				{
					SolidBrush sbr = new SolidBrush(this.PicLineStyle.Color);	
					graphicsObject.FillPolygon(sbr,ptBuffArr);
				}
				// DrawLines needs at least two points, so a single-point curve gets no line.
				if(bLineExist && ptBuffArr.Length>1)
				{
					Pen pen = new Pen(this.PicLineStyle.Color,this.PicLineStyle.Width);
					// The cursor curve is drawn in the cursor colour.
					if(data.zValue==this.zCursorValue)
						pen = new Pen(this.cursorStrStyle.Color,this.PicLineStyle.Width);
					graphicsObject.DrawLines(pen,ptBuffArr);
				}
				// When bPointExist is set but bPointFillExist is clear, only the cursor curve gets
				// markers.
				if(bPointExist)
				{
					//draw point 
					CDrawPointStyle pStyle;
					// A cursor marker is a Color square with a ColorIn square inset by Thickness.
					// HalfWidth 3 and Thickness 1 give a 6x6 border around a 4x4 centre.
					if(data.zValue==this.zCursorValue)
					{
						pStyle = this.cursorPointStyle;
						SolidBrush sbrBorder = new SolidBrush(this.cursorPointStyle.Color);
						SolidBrush sbr = new SolidBrush(this.cursorPointStyle.ColorIn);

						for(int i = 0;i<data.length;i++)
						{
							graphicsObject.FillRectangle(sbrBorder,ptXBuffArr[i]-pStyle.HalfWidth,ptYBuffArr[i]-pStyle.HalfWidth,
								pStyle.HalfWidth*2,pStyle.HalfWidth*2);
							graphicsObject.FillRectangle(sbr,ptXBuffArr[i]-pStyle.HalfWidth+pStyle.Thickness,ptYBuffArr[i]-pStyle.HalfWidth+pStyle.Thickness,
								pStyle.HalfWidth*2-pStyle.Thickness*2,pStyle.HalfWidth*2-pStyle.Thickness*2);
						}
					}
					// These plain squares go on every curve, the cursor curve included, and are
					// painted after the bordered ones.
					if(bPointFillExist)
					{
						pStyle = this.drawPointStyle;
						SolidBrush sbr = null;
						
						sbr = new SolidBrush(this.drawPointStyle.Color);
						for(int i = 0;i<data.length;i++)
						{
							graphicsObject.FillRectangle(sbr,ptXBuffArr[i]-pStyle.HalfWidth,ptYBuffArr[i]-pStyle.HalfWidth,
								pStyle.HalfWidth*2,pStyle.HalfWidth*2);
						}
					}
				}
				//record cursor x value
				if(data.zValue==this.zCursorValue)
				{
					// Find walks the list again and matches by equality to get this curve's node.
					this.cursorData = dataList.Find(data);
				}
				// Each non-cursor curve is drawn a second time in the coordinate line style, over
				// its earlier line.
				if(bHLineExist && ptBuffArr.Length>1)
				{
					Pen pen = new Pen(this.CoordinateLineStyle.Color,this.CoordinateLineStyle.Width);
					if(data.zValue!=this.zCursorValue)
					{
						graphicsObject.DrawLines(pen,ptBuffArr);
					}
				}
			}

			//draw cursor
			//draw yourself in the end

			SolidBrush sbrCT;
			SolidBrush cursorSBR;
			pictureView.CPointSecMSecStyle cuStyle = null;

			//draw text
			if(bReadOnly)
				sbrCT = new SolidBrush(this.cursorStrStyle.Color);
			else
			{
				// When not read-only, the readout is rewritten on every paint. The cursor time is
				// only realigned after a move has set bColorChanged.
				cuStyle = (CPointSecMSecStyle)this.cursorStrStyle;
				if(cuStyle.bColorChanged)
					sbrCT = new SolidBrush(this.cursorStrStyle.Color);
				else//cursor not move
				{
					// The 55x12 box at the top right is filled with the background first, so the
					// previous readout does not show through.
					graphicsObject.FillRectangle(new SolidBrush(this.CursorBackGroundColor),new Rectangle(this.plotViewRct.Right-55,50,55,12));
					graphicsObject.DrawString(this.xCursorValue.ToString("f5"),cuStyle.Font,new SolidBrush(this.cursorStrStyle.Color),new PointF(this.plotViewRct.Right-55,50));
					//need not redraw
					return;
				}
			}
			//draw time text
			//align time with view win, unless the cursor is on a curve
			if((this.zCursorValue<this.ZMin || this.zCursorValue>this.ZMax) && !this.ContainsZValue(this.zCursorValue))
				this.zCursorValue = new DateTime(this.ZMin.Ticks/10000000*10000000);//miliseconds~0
             	          
			// By this point, a cursor time outside ZMin to ZMax that matches no curve has been
			// snapped to ZMin with its sub-second part dropped, so 10:00:03.750 becomes
			// 10:00:03.000. In read-only mode no readout is drawn.
			if(!this.bReadOnly)
			{
				cursorSBR = new SolidBrush(this.cursorPointStyle.ColorIn);
				graphicsObject.FillRectangle(new SolidBrush(this.CursorBackGroundColor),new Rectangle(this.plotViewRct.Right-55,50,55,12));
				graphicsObject.DrawString(this.xCursorValue.ToString("f5"),cuStyle.Font,new SolidBrush(this.cursorStrStyle.Color),new PointF(this.plotViewRct.Right-55,50));
			}

		}
		protected override void AddCursor_LeftMouseDown(object sender,MouseEventArgs e)
		{
			// The cursor goes to the time and x under the mouse, then to the nearest curve within
			// int.MaxValue ticks (about 214 s); staying at int.MaxValue means no curve was close enough.
			double depth = (leftBottom.Y-e.Y)/(double)Math.Max(1,zPicArea.Y);
			// The distance above leftBottom, over zPicArea.Y, gives depth; Math.Max guards a zero
			// height. For example, 30 px up with zPicArea.Y at 100 is depth 0.3, which is zMin
			// plus 3 s on a 10 s range. The x line then removes the same depth shift before
			// unscaling.
			this.zCursorValue = this.zMin.AddMilliseconds(depth*bottomScreenLength*zValuePerPixel);
			this.xCursorValue = this.xMin+(e.X-leftBottom.X-depth*zPicArea.X)*xValuePerPixel;
			int smdx = int.MaxValue;//cursor z value distance
			int smdxIn = 0;//the node  index
			int i = 0;
			for(LinkedListNode<XYArrDataTimeData> node = this.dataList.First;node!=null;node = node.Next)
			{
				// The strict less-than keeps the earliest curve when two are equally near.
				if(Math.Abs(node.Value.zValue.Ticks-this.zCursorValue.Ticks)<smdx)
				{
					// The cast is safe because this branch only runs when the distance is under
					// int.MaxValue.
					smdx = (int) Math.Abs(node.Value.zValue.Ticks-this.zCursorValue.Ticks);
					smdxIn = i;
				}
				i++;
			}
			if(smdx!=int.MaxValue)
			{
				// The chosen curve is reached again by stepping smdxIn nodes from the head.
				LinkedListNode<XYArrDataTimeData> smdxNode = this.dataList.First;
				for(int j = 0;j<smdxIn;j++)
					smdxNode = smdxNode.Next;
				this.zCursorValue = smdxNode.Value.zValue;
			}
           
			// CursorChanged is raised before the repaint. bColorChanged makes DrawContent realign
			// the cursor time and rewrite the readout.
			this.onCursorChanged(new EventArgs());
			((CPointSecMSecStyle)this.cursorStrStyle).bColorChanged = true;
			this.Refresh();

		}
		/// <summary>
		/// PageUp移到后一条（时间更晚）曲线，PageDown移到前一条；光标不在曲线上时取第一条
		/// </summary>
		protected virtual void AddCursor_KeyDown(object sender,KeyEventArgs e)
		{
			// The cursor curve is looked up by time. If none matches, the first (earliest) curve
			// is taken, and an empty list leaves the cursor unchanged.
			LinkedListNode<XYArrDataTimeData> node = this.dataList.Find(new XYArrDataTimeData(0,this.zCursorValue));
			if(node==null)
				node = this.dataList.First;
			else if(e.KeyCode==Keys.PageUp && node.Next!=null)
				node = node.Next;
			else if(e.KeyCode==Keys.PageDown && node.Previous!=null)
				node = node.Previous;
			if(node==null)
				return;
			this.zCursorValue = node.Value.zValue;
			this.cursorData = node;
			this.onCursorChanged(new EventArgs());
			((CPointSecMSecStyle)this.cursorStrStyle).bColorChanged = true;
			this.Refresh();
		}
		/// <summary>
		/// Raises CursorChanged with this control as sender; nothing happens when there are no
		/// subscribers.
		/// </summary>
		protected virtual void onCursorChanged(EventArgs e)
		{
			if(this.CursorChanged!=null)
				this.CursorChanged(this,e);
		}
		protected override void FormKeyDown(object sender,KeyEventArgs e)
		{

			if(e.KeyCode == Keys.PageUp)
			{

				this.AddCursor_KeyDown(sender,e);
				return;
			}
			if(e.KeyCode == Keys.PageDown)
			{
				this.AddCursor_KeyDown(sender,e);
				return;
			}
			// End switches between configured and data-fitted ranges, and the next AutomateScaleXY
			// picks up the change.
			if(e.KeyCode == Keys.End)
			{
				this.bCalAll=!this.bCalAll;
				this.Refresh();
			}
		}
		protected override void AreaScale_LeftMouseUp(object sender,MouseEventArgs e)
		{
			// Outside area-zoom mode, a left mouse-up switches range mode instead of zooming.
			if(this.isZoomInArea)
				base.AreaScale_LeftMouseUp(sender,e);
			else
				bCalAll=!bCalAll;
			this.Invalidate();

		}

		#region 变化为相同倍数
		/// <summary>
		/// ajust scale,not change zero pointer
		/// </summary>
		public override void MakeXBigger()
		{
			// This override and the other axis overrides here only forward to the base class.
			base.MakeXBigger();
		}
		/// <summary>
		/// if press [big] button
		/// </summary>
		public override void AreaScaleClicked()
		{
			// Chooses which behaviour AreaScale_LeftMouseUp follows.
			this.isZoomInArea =! this.isZoomInArea;
		}
		public override void MakeXSmaller()
		{
			base.MakeXSmaller();
		}

		public override void DrawOriginal()
		{
			base.DrawOriginal();
		}

		public override void MakeYBigger()
		{
			base.MakeYBigger();
		}

		public override void MakeYSmaller()
		{
			base.MakeYSmaller();
		}
		/// <summary>
		/// Both Z buttons toggle bCalAll the same way End does, so a second click undoes the first.
		/// </summary>
		public override void ZBiggerClicked()
		{
			this.bCalAll=!this.bCalAll;
			this.Refresh();
		}

		public override void ZSmallerClicked()
		{
			this.bCalAll=!this.bCalAll;
			this.Refresh();
		}

		#endregion

		private void CTure3DPicViewer2_Load(object sender, EventArgs e)
		{
         
		}
		#endregion
	}
}
