/*
 * Draws a polar view: a circle of radius maxR centred in the drawing rectangle with crossing
 * diameters, and over it layers of coloured markers placed by angle and radius. Each marker keeps
 * its polar values r and o, and its pixel pt is rebuilt from them by GetXYByRadiusAndAngel in
 * CalBackGround and CalPoint. Markers are added by AddCursorClicked at the position given by
 * oPercent and rPercent, or by clicking within reach of an existing marker. The arrow keys change
 * oPercent and rPercent, and CalPoint then moves every marker there. CalPoint also maps curve data
 * to pixels and snaps cursorList entries to the first curve's segments.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace pictureView
{
    public partial class CJiZuoBiaoTu : CFalse3DPicViewer2
    {
        #region member variables
        /// <summary>
        /// One marker: r and o are its polar values in pixels and radians, and pt is derived from
        /// them; rPercent is filled only when the marker is added by a click.
        /// </summary>
        public class CPolorisCoordinate
        {
            /// <summary>
            /// 记录画图点在画布中的位置
            /// </summary>
            public Point pt;

            /// <summary>
            /// 记录角度
            /// </summary>
            public double o;

            /// <summary>
            /// 记录半径与最大半径的比例
            /// </summary>
            public double rPercent;

            /// <summary>
            /// 记录该点距离圆心的半径
            /// </summary>
            public double r;

            /// <summary>
            /// 该点颜色
            /// </summary>
            public Color color;

        }

        /// <summary>
        /// One marker layer; here each layer gets exactly one marker when it is created. When
        /// visualCoor is true, the background draws a spoke in coordinateLineStyle from the centre
        /// to the rim at each marker's angle.
        /// </summary>
        public class CPolorisCoordinateList
        {
            /// <summary>
            /// 记录点列表
            /// </summary>
            public LinkedList<CPolorisCoordinate> list;

            /// <summary>
            /// 记录该坐标点是否绘制坐标线
            /// </summary>
            public bool visualCoor;

            /// <summary>
            /// 该坐标线样式
            /// </summary>
            public CLineStyle coordinateLineStyle;
        }
        #endregion

        #region member variables
        /// <summary>
        /// Radius as a fraction of maxR and angle as a fraction of a full turn; the defaults of 0.5
        /// mean half the radius and half a turn before rotation. The arrow keys keep rPercent
        /// within 0 to 1 and wrap oPercent into 0 up to 1.
        /// </summary>
        protected double rPercent = 0.5;
        protected double oPercent = 0.5;

        /// <summary>
        /// Rotation offset in radians and turning direction, applied by RotationClockValue2Real and
        /// ConvertToPi.
        /// </summary>
        protected double clockWiseRotationAngel = 0;
        protected bool bClockWise = true;

        /// <summary>
        /// Marker layers; AddCursorClicked and AddCursor_LeftMouseDown stop adding once 10 exist.
        /// </summary>
        protected LinkedList<CPolorisCoordinateList> coordinatePos;
        /// <summary>
        /// Pixel radius of the outer circle: 90 percent of the smaller picture side, halved and
        /// truncated, so a side of 336 gives 151.
        /// </summary>
        protected int maxR;

        /// <summary>
        /// Factor in every marker radius; MakeYBigger halves it and MakeYSmaller doubles it, so
        /// markers move inward or outward on the next CalPoint.
        /// </summary>
        protected double y2ValuePerPixel = 1;
        /// <summary>
        /// Font and formats for the two scale labels drawn by DrawBackGroundContent.
        /// </summary>
        protected CStringStyle rCoordinateStrStyle = new CStringStyle(Color.Black, new Font("Arial", 10f));

        //游标列表
        protected LinkedList<XYYData> cursorList;

        //记录当前选中的游标
        protected LinkedListNode<XYYData> currentSelCursor;

        //之前游标的数值，取到y方向坐标要用它
        protected double xCursorValue;
        #endregion

        #region interface
        /// <summary>
        /// init
        /// </summary>
        public CJiZuoBiaoTu()
        {
            InitializeComponent();

            // Selects which toolbar buttons and which tool tip this view offers.
            this.ToolBarEnum = ToolBarEnum.initHovering | ToolBarEnum.initPhoto | ToolBarEnum.initSetting | ToolBarEnum.initUserAdjust
                | ToolBarEnum.initYScale | ToolBarEnum.initAddCursor | ToolBarEnum.initBackTop;
            this.ToolTipEnum = ToolTipEnum.initCenterPI;

            this.curvePrecisionStr = "yyyyyyyy";
            this.curvePrecision = new CPointFloat(-1, 1);

            // Initial radius from the picture size; CalBackGround recomputes it whenever the
            // background is rebuilt.
            this.maxR = (int)(Math.Min(picHeight, picWidth) *0.9)  / 2;

            this.cursorList = new LinkedList<XYYData>();
            this.xCursorValue = 0;

            // Starts with no marker layers; AddCursorClicked creates the first one.
            coordinatePos = new LinkedList<CPolorisCoordinateList>();

        }

        public double RPercent
        {
            get { return rPercent; }
            set { rPercent = value; }
        }

        public double OPercent
        {
            get { return oPercent; }
            set { oPercent = value; }
        }

        public double ClockWiseRotationAngel
        {
            get { return clockWiseRotationAngel; }
            set { clockWiseRotationAngel = value; }
        }

        public bool BClockWise
        {
            get { return bClockWise; }
            set { bClockWise = value; }
        }
        #endregion

        #region private method
        /// <summary>
        /// 角度转增加90°
        /// </summary>
        protected double ConvertToPi(double o)
        {
            // The reference angle is the rotation offset moved a quarter turn back when clockwise
            // and forward otherwise; the result is o minus that reference, with one full turn
            // added when o is below it. Example: clockwise with offset 0 gives a reference of
            // -pi/2, so o = 0 returns pi/2.
            double rotationPi = bClockWise ? clockWiseRotationAngel - Math.PI / 2 : clockWiseRotationAngel + Math.PI / 2;
            double orignalPi = o;

            if (orignalPi >= rotationPi)
            {
                return orignalPi - rotationPi;
            }
            else
            {
                return orignalPi - rotationPi + 2 * Math.PI;
            }
         
        }

        /// <summary>
        /// 计算背景图
        /// </summary>
        public override void CalBackGround()
        {
            base.CalBackGround();
            //重新计算极径
            int oldMaxR = maxR;
            // The old radius is kept so stored radii can be rescaled by maxR / oldMaxR; while either
            // is 0 (no layout yet, or a zero size) the radii are kept as they are.
            this.maxR = (int)((Math.Min(picHeight, picWidth) * 0.9) / 2.0);

            // Every marker's pt is rebuilt even when the radii are not scaled, so markers follow a
            // moved or resized drawing rectangle. Example: oldMaxR 150, maxR 100 and r 75 give r
            // 50.
            int len = coordinatePos.Count;
            LinkedListNode<CPolorisCoordinateList> currentList = coordinatePos.First;

            // Layers and markers are walked by their counts; each list's Count bounds its inner
            // walk.
            for (int i = 0; i < len; i++)
            {
                int len1 = currentList.Value.list.Count;
                LinkedListNode<CPolorisCoordinate> current1 = currentList.Value.list.First;

                for (int j = 0; j < len1; j++)
                {
                    if (oldMaxR != 0 && maxR != 0)
                        current1.Value.r = current1.Value.r * maxR / oldMaxR;
                    current1.Value.pt = GetXYByRadiusAndAngel(current1.Value.r, current1.Value.o);
                    current1 = current1.Next;
                }

                currentList = currentList.Next;
            }
        }

        /// <summary>
        /// 获取某个极坐标的二维坐标
        /// </summary>
        protected Point GetXYByRadiusAndAngel(double r, double angle)
        {
            //存储圆心坐标
            int centPicX;
            int centPicY;

            //计算画面中圆的圆心
            centPicX = (boardDrawSubRectangle.Left + boardDrawSubRectangle.Right) / 2;
            centPicY = (boardDrawSubRectangle.Top + boardDrawSubRectangle.Bottom) / 2;

            // Screen y grows downward, so the sine is subtracted: angle 0 points right and pi/2
            // points up. Example: centre (160, 160), r 100 and angle pi/2 give (160, 60); offsets
            // are truncated toward zero.
            return new Point(centPicX + (int)(r * Math.Cos(angle)),centPicY - (int)(r*Math.Sin(angle)));

        }

        /// <summary>
        /// 原始极坐标转至实际极坐标
        /// </summary>
        protected double RotationClockValue2Real(double ori)
        {
            // Turns a raw angle, a fraction of a turn times 2 pi, into the drawing angle that
            // GetXYByRadiusAndAngel uses; angles above 2 pi are reduced first, and negative inputs
            // are not raised.
            double pi = ori;

            if (bClockWise)
            {
                double temp1, temp2;
                while (pi > 2 * Math.PI)
                {
                    pi -= 2 * Math.PI;
                }

                // Removes the rotation offset, adding one turn if the result drops below zero.
                temp1 = pi - clockWiseRotationAngel;
                if (temp1 < 0.0)
                {
                    temp1 += 2 * Math.PI;
                }

                // Clockwise gives 3pi/2 minus the angle, wrapped once, so raw 0 points down and
                // raw pi/2 points left. Example: the default oPercent 0.5 gives raw pi, and with
                // offset 0 the result is pi/2, straight above the centre.
                temp2 = 2 * Math.PI - temp1 - Math.PI / 2;

                if (temp2 < 0.0)
                {
                    temp2 += 2 * Math.PI;
                }

                return temp2;
            }
            else
            {
                double temp1, temp2;
                while (pi > 2 * Math.PI)
                {
                    pi -= 2 * Math.PI;
                }

                temp1 = pi - clockWiseRotationAngel;
                if (temp1 < 0.0)
                {
                    temp1 += 2 * Math.PI;
                }

                // Anticlockwise adds a quarter turn, so raw 0 points up and raw pi/2 points left;
                // a result over 2 pi wraps once.
                temp2 = temp1 + Math.PI / 2;
                if (temp2 > 2 * Math.PI)
                {
                    temp2 -= 2 * Math.PI;
                }

                return temp2;
            }
        }

        protected override void DrawBackGroundContent(System.Drawing.Graphics graphicsObject)
        {
            // Paints only when the refresh area has the same size as the drawing rectangle; a
            // refresh of any other size draws nothing here.
            if (((subRefreshBackGroundRectangle.Width == this.boardDrawSubRectangle.Width)) && (subRefreshBackGroundRectangle.Height == this.boardDrawSubRectangle.Height))
            {
                // 先着色
                float picX, picY, picWidth, picHeight;

                // These locals shadow the fields of the same names; the right-hand label below is
                // placed from the local width.
                picX = this.boardDrawSubRectangle.X;
                picWidth = this.boardDrawSubRectangle.Width;

                picY = this.boardDrawSubRectangle.Y;
                picHeight = this.boardDrawSubRectangle.Height;

                Rectangle colorRange = new Rectangle((int)picX, (int)picY, (int)picWidth, (int)picHeight);
                graphicsObject.FillRectangle(new SolidBrush(this.colorBackground), colorRange);

                //计算圆心
                float cemtX = (this.boardDrawSubRectangle.X + this.boardDrawSubRectangle.Right) / 2;
                float cemtY = (this.boardDrawSubRectangle.Y + this.boardDrawSubRectangle.Bottom) / 2;

                graphicsObject.DrawEllipse(this.penCoordinate, cemtX - maxR, cemtY - maxR, maxR * 2, maxR * 2);

                //绘制点，画点画线
                int len = coordinatePos.Count;
                LinkedListNode<CPolorisCoordinateList> currentList = coordinatePos.First;

                // For each marker a spoke is drawn from the centre to the rim at its angle when
                // the layer's visualCoor is set, then the marker is filled as a 6 pixel dot
                // centred on pt.
                for (int i = 0; i < len; i++)
                {
                    int len1 = currentList.Value.list.Count;
                    LinkedListNode<CPolorisCoordinate> current1 = currentList.Value.list.First;

                    for (int j = 0; j < len1; j++)
                    {
                        Point pt = current1.Value.pt;

                        if (currentList.Value.visualCoor)
                        {
                            Point pt1 = GetXYByRadiusAndAngel(maxR, current1.Value.o);
                            Pen pen = new Pen(currentList.Value.coordinateLineStyle.Color, currentList.Value.coordinateLineStyle.Width);
                            pen.DashStyle = currentList.Value.coordinateLineStyle.Style;

                            graphicsObject.DrawLine(pen, cemtX, cemtY, pt1.X, pt1.Y);
                        }

                        graphicsObject.FillEllipse(new SolidBrush(current1.Value.color), pt.X - 3, pt.Y - 3, 6, 6);

                        current1 = current1.Next;
                    }

                    currentList = currentList.Next;
                }

                // Horizontal and vertical diameters, each 2 * maxR long, in the axis colour.
                graphicsObject.DrawLine(new Pen(colorAxisLine, p.penLineFalse3DCoordinate.Width), cemtX - maxR, cemtY, cemtX + maxR, cemtY);
                graphicsObject.DrawLine(new Pen(colorAxisLine, p.penLineFalse3DCoordinate.Width), cemtX, cemtY - maxR, cemtX, cemtY + maxR);

                StringFormat strFormat = null;
                Rectangle rcText;

                strFormat = rCoordinateStrStyle.facStrFormatCoordinateY;
                // The top label shows 2 * maxR in a 200 by 52 box centred on the circle's x at the
                // top edge.
                rcText = new Rectangle((int)cemtX - 100, 0, 200, 52);
                graphicsObject.DrawString(CCommonLib.StringConcisePrecesion(2 * maxR, rCoordinateStrStyle.coordinateOnStr), rCoordinateStrStyle.coordinateFontStyle.FontFromFontStyle, rCoordinateStrStyle.coordinateFontStyleBrush, rcText, strFormat);

                strFormat = rCoordinateStrStyle.facStrFormatCoordinateX;
                // The right label shows maxR times xValuePerPixel over yValuePerPixel, in a box
                // ending 2 pixels before the right edge and centred on the circle's y. Example:
                // maxR 150, xValuePerPixel 0.01 and yValuePerPixel 0.02 give 75.
                rcText = new Rectangle((int)picWidth - 200 - 2, (int)cemtY - 26, 200, 52);
                graphicsObject.DrawString(CCommonLib.StringConcisePrecesion(maxR / (yValuePerPixel / xValuePerPixel), rCoordinateStrStyle.coordinateOnStr), rCoordinateStrStyle.coordinateFontStyle.FontFromFontStyle, rCoordinateStrStyle.coordinateFontStyleBrush, rcText, strFormat);
            }
        }

        /// <summary>
        /// 自动适应背景图
        /// </summary>
        public override void AutomateScaleXY()
        {
            // Fitting here only recomputes maxR and the marker pixels; the curve ranges stay as
            // they are.
            CalBackGround();
        }
        #endregion


        /// <summary> 
        /// 得到计算的点列, 将要显示的的点列
        /// </summary>
        public override void CalPoint()
        {
            // The x scale is shared by all curves and spans the rectangle width.
            xValuePerPixel = (this.curvePrecision.x) / boardDrawSubRectangle.Width;

            if (this.rYDataInfoBaseMapList != null)
            {
                foreach (YDataInfo t in this.rYDataInfoBaseMapList)
                {
                    // yValuePerPixel is a single field overwritten for each curve, so after the
                    // loop it holds the last curve's scale, which DrawBackGroundContent reads.
                    yValuePerPixel = (t.curvePrecision.y) / boardDrawSubRectangle.Height;
                    int arrLen = t.arrLen;
                    // The buffer is replaced only when it is missing or too short, so a longer one
                    // is reused and entries past arrLen keep their old values.
                    if (t.pts == null || t.pts.Length < arrLen) t.pts = new System.Drawing.Point[arrLen];

                    // A flat curve maps every point the same way; a 3D curve maps point 0 flat and
                    // the rest with its layer offsets.
                    if (!t.b3D)
                    {
                        for (int i = 0; i < arrLen; i++)
                        {
                            var pt = CCommonLib.Axis_O_Point(t.xArr[i], t.yArr[i], this.curvePrecision.x, this.curvePrecision.y, yValuePerPixel, this.boardDrawSubRectangle);

                            t.pts[i] = new System.Drawing.Point((int)pt.X, (int)pt.Y);
                        }

                    }
                    else
                    {
                        // Reads xArr[0] and yArr[0], so a 3D curve needs at least one point.
                        var pt = CCommonLib.Axis_O_Point(t.xArr[0], t.yArr[0], this.curvePrecision.x, this.curvePrecision.y, yValuePerPixel, this.boardDrawSubRectangle);

                        t.pts[0] = new System.Drawing.Point((int)pt.X, (int)pt.Y);


                        for (int i = 1; i < arrLen; i++)
                        {
                            pt = CCommonLib.Axis_3D_O_Point(t.xArr[i], t.yArr[i], this.curvePrecision.x, this.curvePrecision.y, yValuePerPixel, this.boardDrawSubRectangle, t.iScateTuple, t._3d_cent_x, t._3d_cent_y, t._3d_angle, t._3d_dy);

                            t.pts[i] = new System.Drawing.Point((int)pt.X, (int)pt.Y);
                        }
                    }
                }
            }

            //更新第二y轴数据
            int len = coordinatePos.Count;
            LinkedListNode<CPolorisCoordinateList> currentList = coordinatePos.First;

            for (int i = 0; i < len; i++)
            {
                int len1 = currentList.Value.list.Count;
                LinkedListNode<CPolorisCoordinate> current1 = currentList.Value.list.First;

                for (int j = 0; j < len1; j++)
                {
                    // Every marker in every layer is set from the same oPercent and rPercent, so
                    // all markers end at one spot. Example: oPercent 0.25, clockwise, offset 0
                    // gives raw pi/2 and drawing angle pi; rPercent 0.5, maxR 150 and
                    // y2ValuePerPixel 1 give r 75, so pt lies 75 pixels left of the centre.
                    current1.Value.o = oPercent * 2 * Math.PI;
                    current1.Value.o = RotationClockValue2Real(current1.Value.o);
                    current1.Value.r = rPercent * maxR * y2ValuePerPixel;
                    current1.Value.pt = GetXYByRadiusAndAngel(current1.Value.r, current1.Value.o);

                    current1 = current1.Next;
                }

                currentList = currentList.Next;
            }

            //更新游标数值列表，根据第一y轴数据
            LinkedListNode<XYYData> current;
            // Each cursor takes its index from the first curve, then reads every curve's y at that
            // index.
            current = cursorList.First;
            while(current !=null)
            {
                int yindex = 0;
                //遍历YDataInfos，以Y1的x为准确定当前xCursorIndex
                if (this.rYDataInfoBaseMapList.Count != 0)
                {
                    foreach (YDataInfo t in rYDataInfoBaseMapList)
                    {
                        if (yindex == 0)
                        {
                            // When the first curve has no points, CalPoint returns here and
                            // invoker is not called.
                            if (t.pts == null)
                                return;
                            int i = 0;
                            // Finds i with pts[i].X at most the cursor and below pts[i+1].X, then
                            // moves the cursor to that segment's midpoint; when no segment
                            // matches, the last segment is used. Example: for pts X 10, 20, 30,
                            // cursor 24 gives index 1 and x 25, and cursor 35 also gives index 1
                            // and x 25.
                            for (; i < t.pts.Length - 1; i++)
                            {
                                if ((current.Value.cursorXValue >= t.pts[i].X) && (current.Value.cursorXValue < t.pts[i + 1].X))
                                {
                                    break;
                                }
                            }
                            if (i == t.pts.Length - 1)
                            {
                                current.Value.cursorIndex = i - 1;
                                current.Value.cursorXValue = ((double)t.pts[i].X + t.pts[i-1].X) / 2;
                            }
                            else
                            {
                                current.Value.cursorIndex = i;
                                current.Value.cursorXValue = ((double)t.pts[i].X + t.pts[i+1].X) / 2;
                            }
                            // The cursor's data x comes from the first curve; each curve's y at
                            // the same index fills YValues in list order.
                            current.Value.XValue = t.xArr[current.Value.cursorIndex];
                        }
                        current.Value.YValues[yindex] = t.yArr[current.Value.cursorIndex];
                        // The readout precision string is rebuilt for each curve from its
                        // yCursorPrecision, with 3 as the second argument.
                        t.yCursorPrecisionStr = CPictureTool.CalPrecisionString(t.yCursorPrecision, 3);
                        ++yindex;
                    }

                }
                current = current.Next;
            }

            this.invoker();
        }

        #region CStringStyle
        public virtual CStringStyle RCoordinateStrStyle
        {
            get
            {
                return rCoordinateStrStyle;
            }
            set
            {
                rCoordinateStrStyle = value;
            }
        }
        #endregion
        /// <summary>
        /// Restores the default radius, angle, rotation and an empty marker and cursor state;
        /// y2ValuePerPixel and curvePrecision keep their zoom, and CalBackGround recomputes maxR
        /// again.
        /// </summary>
        public override void DrawOriginal()
        {
            //默认参数
            maxR = (int)(Math.Min(picHeight, picWidth) * 0.9 / 2);
            rPercent = 0.5;
            clockWiseRotationAngel = 0;
            oPercent = 0.5;
            coordinatePos.Clear();
            cursorList.Clear();
            currentSelCursor = null;

            this.CalBackGround();
        }

        public override void MakeYBigger()
        {
            // A zero precision is replaced by 1 before the scales change.
            if (this.yPrecision == 0.0)
            {
                this.yPrecision = 1.0;
            }

            if (this.y2Precision == 0.0)
            {
                this.y2Precision = 1.0;
            }
            
            // Halves both scales: yValuePerPixel, recomputed in CalPoint from curvePrecision.y,
            // halves too, and marker radii halve. Example: with rPercent 0.5 and maxR 150, r goes
            // from 75 to 37.5 as y2ValuePerPixel drops from 1 to 0.5.
            this.curvePrecision.y /= 2.0;
            this.y2ValuePerPixel /= 2.0;

            //绘制图像
            this.CalPoint();

            // The tool tip reads the first curve's offset, so it waits for a curve.
            if (rYDataInfoBaseMapList.Count != 0)
            this.ChangeToolTipText(ToolTipType.CenterPi, "坐标：" + "y轴" + CCommonLib.StringConcisePrecesion(this.curvePrecision.y, this.curvePrecisionStr) + CCommonLib.StringConcisePrecesion(rYDataInfoBaseMapList.First.Value.yOffset, rYDataInfoBaseMapList.First.Value.yOffsetStr) + "  y2轴" + CCommonLib.CalPrecisionSpeciy(y2Precision, 3));


            // With rasterization the content is drawn straight into graph; otherwise the control
            // repaints.
            if (this.rasterization)
            {
                this.DrawContent(this.graph);
            }
            else
            {
                this.Refresh();
            }
        }

        public override void MakeYSmaller()
        {
            if (this.yPrecision == 0.0)
            {
                this.yPrecision = 1.0;
            }

            if (this.y2Precision == 0.0)
            {
                this.y2Precision = 1.0;
            }

            // The inverse of MakeYBigger: both scales double, so a marker radius of 75 becomes
            // 150.
            this.curvePrecision.y *= 2.0;
            this.y2ValuePerPixel *= 2.0;

            //绘制图像
            this.CalPoint();

            if (rYDataInfoBaseMapList.Count != 0)
            this.ChangeToolTipText(ToolTipType.CenterPi, "坐标：" + "y轴" + CCommonLib.StringConcisePrecesion(this.curvePrecision.y, this.curvePrecisionStr) + CCommonLib.StringConcisePrecesion(rYDataInfoBaseMapList.First.Value.yOffset, rYDataInfoBaseMapList.First.Value.yOffsetStr) + "  y2轴" + CCommonLib.CalPrecisionSpeciy(y2Precision, 3));

            if (this.rasterization)
            {
                this.DrawContent(this.graph);
            }
            else
            {
                this.Refresh();
            }
        }

        protected override void DrawContent(System.Drawing.Graphics graphicsObject)
        {
            // Base content first, then the marker dots on top; spokes are drawn only in the
            // background.
            base.DrawContent(graphicsObject);

            #region 绘制相关y2内容
            //根据LinkList<coordinatePos>中的rPercent和O_Percent来绘制曲线内容
            if (graphicsObject != null)
            {
                int len = coordinatePos.Count;
                LinkedListNode<CPolorisCoordinateList> currentList = coordinatePos.First;

                for (int i = 0; i < len; i++)
                {
                    int len1 = currentList.Value.list.Count;
                    LinkedListNode<CPolorisCoordinate> current1 = currentList.Value.list.First;

                    for (int j = 0; j < len1; j++)
                    {
                        Point pt = current1.Value.pt;

                        graphicsObject.FillEllipse(new SolidBrush(current1.Value.color), pt.X - 3, pt.Y - 3, 6, 6);

                        current1 = current1.Next;
                    }

                    currentList = currentList.Next;
                }

            }

            #endregion 绘制相关y2内容
        }

        #region add cursor interface
        /// <summary>
        /// 实现向极坐标增加游标
        /// </summary>
        public override void AddCursorClicked()
        {
            // The first layer gets a visible red dotted spoke of width 2 and the chart's line
            // colour, and its marker sits at rPercent and oPercent.
            if (coordinatePos.Count == 0)
            {
                //创建图层
                LinkedListNode<CPolorisCoordinateList> newCoordinateList = coordinatePos.AddFirst(new CPolorisCoordinateList());
                newCoordinateList.Value.list = new LinkedList<CPolorisCoordinate>();
                newCoordinateList.Value.visualCoor = true;
                newCoordinateList.Value.coordinateLineStyle = new CLineStyle(Color.Red, DashStyle.Dot, 2);

                //创建点
                LinkedListNode<CPolorisCoordinate> newCoordinatePos = newCoordinateList.Value.list.AddFirst(new CPolorisCoordinate());
                newCoordinatePos.Value.r = rPercent * maxR * y2ValuePerPixel;
                newCoordinatePos.Value.o = RotationClockValue2Real(oPercent * 2 * Math.PI); ;
                newCoordinatePos.Value.pt = GetXYByRadiusAndAngel(newCoordinatePos.Value.r, newCoordinatePos.Value.o);

                //画线
                newCoordinatePos.Value.color = this.colorLine;
            }
            //增加大于10则返回不处理
            else if (coordinatePos.Count >= 10)
            {
                // At 10 layers nothing is added and no redraw happens.
                return;
            }
            else
            {
                // A later layer copies spoke visibility and style from the layer that was last,
                // which after AddLast is Last.Previous.
                LinkedListNode<CPolorisCoordinateList> newCoordinateList = coordinatePos.AddLast(new CPolorisCoordinateList());
                newCoordinateList.Value.list = new LinkedList<CPolorisCoordinate>();
                newCoordinateList.Value.visualCoor = this.coordinatePos.Last.Previous.Value.visualCoor;
                newCoordinateList.Value.coordinateLineStyle = new CLineStyle(coordinatePos.Last.Previous.Value.coordinateLineStyle.Color,
                    coordinatePos.Last.Previous.Value.coordinateLineStyle.Style,
                    coordinatePos.Last.Previous.Value.coordinateLineStyle.Width);

                LinkedListNode<CPolorisCoordinate> newCoordinatePos = newCoordinateList.Value.list.AddFirst(new CPolorisCoordinate());
                // Placed from the current rPercent and oPercent, like the first layer.
                newCoordinatePos.Value.r = rPercent * maxR * y2ValuePerPixel;
                newCoordinatePos.Value.o = RotationClockValue2Real(oPercent * 2 * Math.PI); ;
                newCoordinatePos.Value.pt = GetXYByRadiusAndAngel(newCoordinatePos.Value.r, newCoordinatePos.Value.o);
                
                // The colour is chosen by layer count after adding, which runs from 2 to 10.
                switch(coordinatePos.Count)
                {
                    case 1:
                        newCoordinatePos.Value.color = Color.FromArgb(160, 32, 240);
                        break;
                    case 2:
                        newCoordinatePos.Value.color = Color.FromArgb(0x77, 0xB7, 0x2E);
                        break;
                    case 3:
                        newCoordinatePos.Value.color = Color.FromArgb(0x52, 0x86, 0xEE);
                        break;
                    case 4:
                        newCoordinatePos.Value.color = Color.FromArgb(0x90, 0xCC, 0x56);
                        break;
                    case 5:
                        newCoordinatePos.Value.color = Color.FromArgb(0x27, 0xAA, 0xD3);
                        break;
                    case 6:
                        newCoordinatePos.Value.color = Color.FromArgb(0xDD, 0x30, 0xC7);
                        break;
                    case 7:
                        newCoordinatePos.Value.color = Color.FromArgb(0xD1, 0xB9, 0x00);
                        break;
                    case 8:
                        newCoordinatePos.Value.color = Color.FromArgb(0x83, 0x75, 0xA9);
                        break;
                    case 9:
                        newCoordinatePos.Value.color = Color.FromArgb(0x8E, 0x7D, 0x00);
                        break;
                    case 10:
                        newCoordinatePos.Value.color = Color.FromArgb(0x6A, 0x47, 0x33);
                        break;
                }
            }

            //绘制
            if (this.rasterization)
                this.DrawContent(this.graph);
            else
                this.Refresh();
        }

        /// <summary>
        /// 新增游标，获取极坐标的角度
        /// </summary>
        protected double GetAngleOfTwoPts(Point original, Point pt)
        {
            // dy is flipped because screen y grows downward; Atan2 returns -pi to pi, and a
            // negative result gets a full turn added, so the angle lies in 0 up to 2 pi. Example:
            // from (100, 100) to (100, 50) gives pi/2, and to (100, 150) gives 3pi/2.
            double dy = original.Y - pt.Y;
            double dx = pt.X - original.X;

            double o = Math.Atan2(dy,dx);

            if (o < 0)
            {
                return 2 * Math.PI + o;
            }
            else
            {
                return o;
            }
        }

        /// <summary>
        /// 左右选择游标
        /// </summary>
        protected virtual void AddCursor_LeftMouseDown(object sender, MouseEventArgs e)
        {
            #region 极坐标添加游标
            // Collects the pixel position of every marker inside the drawing rectangle, edges
            // included; a marker outside it cannot be picked.
            int len = coordinatePos.Count;
            LinkedListNode<CPolorisCoordinateList> currentList = coordinatePos.First;

            //制作一张点列中心点的holder
            List<Point> curvePointCent = new List<Point>();

            for (int i = 0; i < len; i++)
            {
                int len1 = currentList.Value.list.Count;
                LinkedListNode<CPolorisCoordinate> current1 = currentList.Value.list.First;

                for (int j = 0; j < len1; j++)
                {
                    if ((current1.Value.pt.X < boardDrawSubRectangle.Left) || (current1.Value.pt.X > boardDrawSubRectangle.Right) || (current1.Value.pt.Y < boardDrawSubRectangle.Top) || (current1.Value.pt.Y > boardDrawSubRectangle.Bottom))
                    {
                        current1 = current1.Next;
                        continue;
                    }

                    curvePointCent.Add(current1.Value.pt);

                    current1 = current1.Next;
                }

                currentList = currentList.Next;
            }

            //如果holder为空则返回，不处理
            if (curvePointCent.Count == 0)
            {
                // With no marker on screen a click adds nothing, so the first marker has to come
                // from AddCursorClicked.
                return;
            }
            //制作一张距离点击点的距离的holder，包含index和距离
            List<int> distFoCurvePtCent = new List<int>();

            foreach (Point v in curvePointCent)
            {
                distFoCurvePtCent.Add(CCommonLib.CalOriginalDist(e.X, e.Y, v.X, v.Y));
            }

            //搜寻距离点击点最近的坐标
            int indexMin = 0;
            int min = distFoCurvePtCent[0];
            // Picks the nearest marker by CalOriginalDist; ties keep the earlier one.
            for (int j = 1; j < distFoCurvePtCent.Count; j++)
            {
                if (distFoCurvePtCent[j] < min)
                {
                    min = distFoCurvePtCent[j];
                    indexMin = j;
                }
            }

            //比较点击距离与曲线距离，小于一定距离才选中，不然返回
            if (min > 10)
            {
                // A click more than 10 from every marker is ignored.
                return;
            }

            //已经点选中了曲线内部，然后计算点击坐标的二维坐标
            CPolorisCoordinate cpo = new CPolorisCoordinate();
            // The new marker sits on the chosen one: r is its distance from the centre, o is its
            // screen angle, and pt is copied.
            cpo.r = CCommonLib.CalOriginalDist((float)(this.boardDrawSubRectangle.Left + this.boardDrawSubRectangle.Right) / 2, (float)(this.boardDrawSubRectangle.Top + this.boardDrawSubRectangle.Bottom) / 2,
                curvePointCent[indexMin].X, curvePointCent[indexMin].Y);
            cpo.o = GetAngleOfTwoPts(new Point((this.boardDrawSubRectangle.Left + this.boardDrawSubRectangle.Right) / 2, (this.boardDrawSubRectangle.Top + this.boardDrawSubRectangle.Bottom) / 2), curvePointCent[indexMin]);
            cpo.pt = curvePointCent[indexMin];

            // maxR is refreshed before rPercent is derived from it. Example: a distance of 75 with
            // maxR 150 gives rPercent 0.5.
            this.maxR = (int)(Math.Min(picHeight, picWidth) * 0.9 / 2.0);
            //增加当前坐标
            if (coordinatePos.Count == 0)
            {
                LinkedListNode<CPolorisCoordinateList> newCoordinateList = coordinatePos.AddFirst(new CPolorisCoordinateList());
                newCoordinateList.Value.list = new LinkedList<CPolorisCoordinate>();
                newCoordinateList.Value.visualCoor = true;
                newCoordinateList.Value.coordinateLineStyle = new CLineStyle(Color.Red, DashStyle.Dot, 2);
                LinkedListNode<CPolorisCoordinate> newCoordinatePos = newCoordinateList.Value.list.AddFirst(new CPolorisCoordinate());
                // In the first layer the distance is scaled by y2ValuePerPixel.
                newCoordinatePos.Value.r = (cpo.r / maxR) * maxR * y2ValuePerPixel;
                newCoordinatePos.Value.o = RotationClockValue2Real(cpo.o);
                newCoordinatePos.Value.pt = cpo.pt;
                newCoordinatePos.Value.rPercent = cpo.r / maxR;

                newCoordinatePos.Value.color = this.colorLine;
            }
            //增加大于10则返回不处理
            else if (coordinatePos.Count >= 10)
            {
                return;
            }
            else
            {
                LinkedListNode<CPolorisCoordinateList> newCoordinateList = coordinatePos.AddLast(new CPolorisCoordinateList());
                newCoordinateList.Value.list = new LinkedList<CPolorisCoordinate>();
                // A click-added later layer always shows its spoke, and copies its line style from
                // the layer that was last.
                newCoordinateList.Value.visualCoor = true;
                newCoordinateList.Value.coordinateLineStyle = new CLineStyle(coordinatePos.Last.Previous.Value.coordinateLineStyle.Color,
                    coordinatePos.Last.Previous.Value.coordinateLineStyle.Style,
                    coordinatePos.Last.Previous.Value.coordinateLineStyle.Width);

                LinkedListNode<CPolorisCoordinate> newCoordinatePos = newCoordinateList.Value.list.AddFirst(new CPolorisCoordinate());
                // Here the distance is stored as measured, without y2ValuePerPixel.
                newCoordinatePos.Value.r = cpo.r;
                newCoordinatePos.Value.o = RotationClockValue2Real(cpo.o);
                newCoordinatePos.Value.pt = cpo.pt;
                newCoordinatePos.Value.rPercent = cpo.r / maxR;

                switch (coordinatePos.Count)
                {
                    case 1:
                        newCoordinatePos.Value.color = Color.FromArgb(160, 32, 240);
                        break;
                    case 2:
                        newCoordinatePos.Value.color = Color.FromArgb(0x77, 0xB7, 0x2E);
                        break;
                    case 3:
                        newCoordinatePos.Value.color = Color.FromArgb(0x52, 0x86, 0xEE);
                        break;
                    case 4:
                        newCoordinatePos.Value.color = Color.FromArgb(0x90, 0xCC, 0x56);
                        break;
                    case 5:
                        newCoordinatePos.Value.color = Color.FromArgb(0x27, 0xAA, 0xD3);
                        break;
                    case 6:
                        newCoordinatePos.Value.color = Color.FromArgb(0xDD, 0x30, 0xC7);
                        break;
                    case 7:
                        newCoordinatePos.Value.color = Color.FromArgb(0xD1, 0xB9, 0x00);
                        break;
                    case 8:
                        newCoordinatePos.Value.color = Color.FromArgb(0x83, 0x75, 0xA9);
                        break;
                    case 9:
                        newCoordinatePos.Value.color = Color.FromArgb(0x8E, 0x7D, 0x00);
                        break;
                    case 10:
                        newCoordinatePos.Value.color = Color.FromArgb(0x6A, 0x47, 0x33);
                        break;
                }

            }
            
            #endregion 极坐标添加游标


            #region 重画
            //重画
            if (!this.rasterization)
            {
                // With rasterization on, no redraw is requested here.
                this.Refresh();
            }
            #endregion 重画
        }

        /// <summary>
        /// 响应用户的鼠标操作
        /// </summary>     
        private void CJiZuoBiaoTu_MouseClick(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// 响应用户的鼠标操作
        /// </summary>       
        private void CJiZuoBiaoTu_MouseDown(object sender, MouseEventArgs e)
        {
            // A left click only adds a marker while add-cursor mode is on.
            if (curveAddCursor && e.Button == MouseButtons.Left)
            {
                AddCursor_LeftMouseDown(sender, e);
            }
        }

        /// <summary>
        /// 响应用户的鼠标操作
        /// </summary>       
        private void CJiZuoBiaoTu_MouseMove(object sender, MouseEventArgs e)
        {

        }
        #endregion add cursor interface

        /// <summary>
        /// 响应用户的键盘操作：上下左右
        /// </summary>       
        protected override bool IsInputKey(Keys keyData)
        {
            // Returning true for every key lets the arrow keys reach CJiZuoBiaoTu_KeyDown instead
            // of moving focus.
            return true;
        }

        /// <summary>
        /// 左右键把游标的角度转10°，上下键把半径加减最大半径的5%
        /// </summary>
        private void CJiZuoBiaoTu_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
            {
                // Steps oPercent by 1/36 and wraps it into 0 up to 1: from 0, Left gives 35/36,
                // and from 35/36, Right gives 0.
                oPercent = (oPercent + (e.KeyCode == Keys.Right ? 1 : -1) / 36.0 + 1) % 1;
            }
            else if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
            {
                // Steps rPercent by 0.05 and clamps it to 0 to 1, so 0.98 with Up gives 1.
                rPercent = Math.Max(0, Math.Min(1, rPercent + (e.KeyCode == Keys.Up ? 0.05 : -0.05)));
            }
            else
            {
                // Other keys change nothing and cause no redraw.
                return;
            }
            // CalPoint moves every marker to the new fractions before the redraw.
            this.CalPoint();
            if (this.rasterization)
                this.DrawContent(this.graph);
            else
                this.Refresh();
        }
    }
}
