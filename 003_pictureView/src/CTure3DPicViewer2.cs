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
		/// Kept ordered by zValue through AddNode; XYArrDataTimeData equality is matched on zValue
		/// alone in Contains and Remove.
		/// </summary>
		protected LinkedList<XYArrDataTimeData> dataList; //near by=>long time;
		/// <summary>
		/// False uses the configured Original limits; true derives limits from the data. End, Z
		/// buttons and a non-scaling mouse-up all toggle it.
		/// </summary>
		protected bool bCalAll;
		protected double xValuePerPixel;
		protected double yValuePerPixel;
		protected double zValuePerPixel;
		protected DateTime zCursorValue;
		protected double xCursorValue;
		protected LinkedListNode<pictureView.XYArrDataTimeData> cursorData;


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
            
			//super padding for auto removed scroll bar
			this.AutoScrollMinSize 
				= new System.Drawing.Size(this.bPWidth+StandardScrollBarWidth,this.bPHeight+StandardScrollBarHeight); 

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
			// Title text "高度".
			pcpView.TitleText = "高度";
			//keep the upper left corner
			pcpView.RemainHor = RemainHor.KEEP_LEFT;
			pcpView.RemainVer = RemainVer.KEEP_UP;
       
		}
		#endregion

		#region Properties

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
				// The bounds start inverted so the first sample always replaces them.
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
						if(zMax<data.zValue)
							zMax = data.zValue;
						if(zMin>data.zValue)
							zMin = data.zValue;
					}
				}
			}


			// Limits that are still inverted, for example when every curve has length 0, fall back
			// to the configured range.
			if(zMax<zMin)
			{
				zMax = zMaxOriginal;
				zMin = zMinOriginal;
			}
			// 10,000,000 ticks is one second; a span shorter than that is widened to ±5 s so the z
			// scale never divides by a zero span.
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
			// Same guard for x: a span below 1 becomes ±5 around the data, so xValuePerPixel stays
			// non-zero.
			if(xMax-xMin<1)	//less than 1
			{
				xMax = xMax + 5;
				xMin = xMin - 5;
			}
			//largest y residual
			if(yMax<0)
				yMax = yMaxOriginal;
			// y is drawn from 0 up to yMax, so yMax must stay positive to keep yValuePerPixel from
			// reaching zero.
			if(yMax<0.00001)
				yMax = 0.00001;
		}

		/// <summary>
		/// remove all point with special z value without notifying
		/// </summary>
		public void RemovePoint(DateTime zValue)
		{
			this.RemoveNode(zValue);
		}
        
		public bool ContainsZValue(DateTime zValue)
		{
			// The probe uses length 0 because only zValue takes part in the match.
			return dataList.Contains(new XYArrDataTimeData(0,zValue));
		}

		/// <summary>
		/// An existing curve with the same zValue is replaced in place, so each zValue appears at
		/// most once.
		/// </summary>
		public void AddPoints(int arrLen, DateTime zValue,double[] xArr, double[] yArr)
		{
           

			//search the linked list
			//if exist, then adjust
			foreach(XYArrDataTimeData xyData in this.dataList)
			{
				if(xyData.zValue==zValue)
				{
					xyData.Replace(arrLen,zValue,xArr,yArr);
					return;
				}
			}
			//if not , add
			this.AddNode(new XYArrDataTimeData(arrLen,zValue,xArr,yArr));
   
		}
		protected virtual void AddNode(XYArrDataTimeData newNode)
		{
			if(dataList.Count==0)
				dataList.AddFirst(newNode);
			else
			{


				// Inserts after the first node whose neighbours bracket the new zValue, otherwise
				// at the tail. A value earlier than the first node still goes after it, and an
				// equal zValue fails the strict test.
				for(LinkedListNode<XYArrDataTimeData> node=dataList.First;node!=null;node = node.Next)
				{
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
			// Throws ArgumentException when the zValue is absent, so RemovePoint callers should
			// check ContainsZValue first.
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
			this.dataList.Clear();

		}
		//coordinate change
		public override void CalPoint()
		{		
			// z is scaled in milliseconds per pixel, x and y in value units per pixel; y is always
			// measured from 0.
			this.zValuePerPixel = (zMax-zMin).TotalMilliseconds/pcpView.ZAxisLength;
			this.xValuePerPixel = (xMax-xMin)/pcpView.XAxisLength;
			this.yValuePerPixel = (yMax-0)/pcpView.YAxisLength;
		}

		protected override void DrawContent(Graphics graphicsObject)
		{

			//draw content
			float[] ptXBuffArr = new float[bPCount];
			float[] ptYBuffArr = new float[bPCount];
    
			//for each 2-dimension data
			foreach (XYArrDataTimeData data in this.dataList)
			{
				PointF[] ptBuffArr = new PointF[data.length];

				for(int i = 0;i<data.length;i++)
				{
					ptXBuffArr[i] = (float)(ptZeroPixel.X + (data.x[i]-xMin)/xValuePerPixel);
					ptYBuffArr[i] = (float)(ptZeroPixel.Y - data.y[i]/yValuePerPixel);
					ptBuffArr[i] = new PointF(ptXBuffArr[i],ptYBuffArr[i]);
				}
				if(bLineAreaExist)
				{
					SolidBrush sbr = new SolidBrush(this.laStyle.Color);	
					graphicsObject.FillPolygon(sbr,ptBuffArr);
				}
				if(bLineExist)
				{
					Pen pen = new Pen(this.lStyle.Color,this.lStyle.Thickness);
					// The cursor curve gets no ordinary line, and continue also skips its points
					// and the cursor bookkeeping below.
					if(this.cursorData!=null && data.zValue==this.cursorData.Value.zValue)
						continue;
					graphicsObject.DrawLines(pen,ptBuffArr);
				}
				if(bPointExist)
				{
					//draw point 
					CDrawPointStyle pStyle;
					if(data.zValue==this.zCursorValue)
					{
						pStyle = this.pcStyle;
						SolidBrush sbrBorder = new SolidBrush(this.pcStyle.Color);
						SolidBrush sbr = new SolidBrush(this.pcStyle.ColorIn);

						for(int i = 0;i<data.length;i++)
						{
							graphicsObject.FillRectangle(sbrBorder,ptXBuffArr[i]-pStyle.HalfWidth,ptYBuffArr[i]-pStyle.HalfWidth,
								pStyle.HalfWidth*2,pStyle.HalfWidth*2);
							graphicsObject.FillRectangle(sbr,ptXBuffArr[i]-pStyle.HalfWidth+pStyle.Thickness,ptYBuffArr[i]-pStyle.HalfWidth+pStyle.Thickness,
								pStyle.HalfWidth*2-pStyle.Thickness*2,pStyle.HalfWidth*2-pStyle.Thickness*2);
						}
					}
					if(bPointFillExist)
					{
						pStyle = this.pStyle;
						SolidBrush sbr = null;
						
						sbr = new SolidBrush(this.pStyle.Color);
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
					this.cursorData = dataList.Find(data);
				}
				if(bHLineExist)
				{
					Pen pen = new Pen(this.hlStyle.Color,this.hlStyle.Thickness);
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
				sbrCT = new SolidBrush(this.cuStyle.Color);
			else
			{
				cuStyle = (CPointSecMSecStyle)this.cuStyle;
				if(cuStyle.bColorChanged)
					sbrCT = new SolidBrush(this.cuStyle.Color);
				else//cursor not move
				{
					// With an unchanged cursor only the readout is repainted and the method
					// returns early, leaving the time alignment below undone.
					graphicsObject.FillRectangle(acsBKbr,new Rectangle(this.pRT.X-55,50,55,12));
					graphicsObject.DrawString(this.xCursorValue.ToString("f5"),cuStyle.Font,new SolidBrush(this.cuStyle.Color),new PointF(this.pRT.X-55,50));
					//need not redraw
					return;
				}
			}
			//draw time text
			//align time with view win
			this.zCursorValue = new DateTime(this.ZMin.Ticks/10000000*10000000);//miliseconds~0
             	          
			if(!this.bReadOnly)
			{
				cursorSBR = new SolidBrush(this.aCSStyle.ColorIn);
				graphicsObject.FillRectangle(acsBKbr,new Rectangle(this.pRT.X-55,50,55,12));
				graphicsObject.DrawString(this.xCursorValue.ToString("f5"),cuStyle.Font,new SolidBrush(this.cuStyle.Color),new PointF(this.pRT.X-55,50));
			}

		}
		protected override void AddCursor_LeftMouseDown(object sender,MouseEventArgs e)
		{
			// Only curves within 9000 ticks (0.9 ms) of the cursor are candidates; staying at 9000
			// means no curve was close enough, and the cursor stays where it is.
			int smdx = 9000;//cursor z value distance
			int smdxIn = 0;//the node  index
			int i = 0;
			for(LinkedListNode<XYArrDataTimeData> node = this.dataList.First;node!=null;node = node.Next)
			{
				if(Math.Abs(node.Value.zValue.Ticks-this.zCursorValue.Ticks)<smdx)
				{
					// The cast is safe because this branch only runs when the distance is under
					// 9000.
					smdx = (int) Math.Abs(node.Value.zValue.Ticks-this.zCursorValue.Ticks);
					smdxIn = i;
				}
				i++;
			}
			if(smdx!=9000)
			{
				LinkedListNode<XYArrDataTimeData> smdxNode = this.dataList.First;
				for(int j = 0;j<smdxIn;j++)
					smdxNode = smdxNode.Next;
				this.zCursorValue = smdxNode.Value.zValue;
			}
           
			this.onCursorChanged(new EventArgs());
			((CPointSecMSecStyle)this.cuStyle).bColorChanged = true;
			this.Refresh();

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
			if(e.KeyCode == Keys.End)
			{
				this.bCalAll=!this.bCalAll;
				this.Refresh();
			}
		}
		protected override void AreaScale_LeftMouseUp(object sender,MouseEventArgs e)
		{
			// Outside area-scale mode a left release switches between configured and data-derived
			// limits.
			if(this.bAreaScale)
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
			base.MakeXBigger();
		}
		/// <summary>
		/// if press [big] button
		/// </summary>
		public override void AreaScaleClicked()
		{
			this.bAreaScale =! this.bAreaScale;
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
