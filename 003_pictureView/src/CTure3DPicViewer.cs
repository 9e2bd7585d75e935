/*
 * Stores curves as depth-tagged arrays in dataList, ordered from the highest ZValue to the lowest,
 * and draws them as a stack of profiles on the oblique frame of C3DPicViewer. AddPoints inserts a
 * curve and sets bCalAll. CalPoint, after the base, refits the X, Y and Z scales when auto scaling
 * is on, derives zValuePerPixel from zLength and the Z axis length, and ranks curves by how close
 * their middle point is to the mouse. PointOfNumberXYZ places a value on the front plane and
 * slides it back along the Z axis by its distance from zMax, so the highest ZValue is in front.
 * DrawContent paints the curves inside zRangeMin..zRangeMax from the back forward, and the zoom
 * handlers shift the current ranges or copy the Original ranges back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;

namespace pictureView
{
    public class CTure3DPicViewer : C3DPicViewer
    {
        /// <summary>
        /// Original values are the full data range found by AutomateScaleXY; the plain xMax, xMin,
        /// yMax, zMax and zMin are the current view range that zoom handlers move and reset paths
        /// copy back.
        /// </summary>
        protected double xMaxOriginal;
        protected double xMinOriginal;
        protected double xMax;
        protected double xMin;
        protected double yMax;
        protected int zMaxOriginal;
        protected int zMinOriginal;
        protected int zMax;
        protected int zMin;
        /// <summary>
        /// When set, FormKeyDown recomputes and repaints once more after the base handler.
        /// </summary>
        protected bool bIsRotate;
        /// <summary>
        /// Spread between the highest and lowest depth in range; together with the Z axis length it
        /// sets how far back curves are drawn.
        /// </summary>
        protected int zLength;
        /// <summary>
        /// Sorted by descending ZValue with at most one curve per ZValue; AddNode keeps that order
        /// and renumbers ZValueOrder from 0 at the front.
        /// </summary>
        protected LinkedList<XYArrData> dataList = new LinkedList<XYArrData>();
        protected double yMaxOriginal;
        private IContainer components;
        /// <summary>
        /// Set by AddPoints; until then CalPoint does only the base computation.
        /// </summary>
        protected bool bCalAll;
        /// <summary>
        /// Data units per screen pixel for each axis; zValuePerPixel is 0 when every curve shares
        /// one depth, which puts them all on the front plane.
        /// </summary>
        protected double xValuePerPixel;
        protected double yValuePerPixel;
        protected double zValuePerPixel;
        /// <summary>
        /// Written by AddCursor_LeftMouseDown for the picked point and curve; ScreenOut draws
        /// nothing while cursorData is null.
        /// </summary>
        protected int zCursorValue;
        protected double xCursorValue;
        protected LinkedListNode<XYArrData> cursorData;
        /// <summary>
        /// 只画深度在zRangeMin..zRangeMax间的曲线；默认全画，上限留出ZBiggerClicked加的余量
        /// </summary>
        protected int zRangeMin = Int32.MinValue;
        protected int zRangeMax = Int32.MaxValue / 2;
        /// <summary>
        /// Given the same lower bound as zRangeMin by the Z range buttons.
        /// </summary>
        protected int zMinRange;
        /// <summary>
        /// 按键缩放的步长倍数和缩放比
        /// </summary>
        protected int leftZoomInTimes = 1;
        protected int rightZoomInTimes = 1;
        protected double xRtByZoomIn = 1;
        protected double yRtByZoomIn = 1;
        /// <summary>
        /// Threshold in the reset tests of MakeXSmaller and MakeYSmaller, compared at half its
        /// value.
        /// </summary>
        protected double relativeFarFactor;
        /// <summary>
        /// 选中曲线的光标在前面的位置
        /// </summary>
        protected Point cursorPos;
        /// <summary>
        /// The cursor's X text uses the base class's X cursor precision.
        /// </summary>
        protected string cursorPrecision { get { return this.xCursorPrecisionStr; } }
        /// <summary>
        /// Alias for the base isAutomate flag, which AreaScale_LeftMouseUp clears.
        /// </summary>
        protected bool bIsAutomate { get { return this.isAutomate; } set { this.isAutomate = value; } }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        public CTure3DPicViewer()
        {
            this.InitializeComponent();
        }

        public virtual double XMaxOriginal
        {
            get
            {
                return this.xMaxOriginal;
            }
            set
            {
                this.xMaxOriginal = value;
            }
        }

        public virtual double XMinOriginal
        {
            get
            {
                return this.xMinOriginal;
            }
            set
            {
                this.xMinOriginal = value;
            }
        }

        public virtual double XMax
        {
            get
            {
                return this.xMax;
            }
            set
            {
                this.xMax = value;
            }
        }

        public virtual double XMin
        {
            get
            {
                return this.xMin;
            }
            set
            {
                this.xMin = value;
            }
        }

        public virtual double YMax
        {
            get
            {
                return this.yMax;
            }
            set
            {
                this.yMax = value;
            }
        }

        public virtual Int32 ZMaxOriginal
        {
            get
            {
                return this.zMaxOriginal;
            }
            set
            {
                this.zMaxOriginal = value;
            }
        }

        public virtual Int32 ZMinOriginal
        {
            get
            {
                return this.zMinOriginal;
            }
            set
            {
                this.zMinOriginal = value;
            }
        }

        public virtual Int32 ZMax
        {
            get
            {
                return this.zMax;
            }
            set
            {
                this.zMax = value;
            }
        }

        public virtual Int32 ZMin
        {
            get
            {
                return this.zMin;
            }
            set
            {
                this.zMin = value;
            }
        }

        public virtual bool BIsRotate
        {
            get
            {
                return this.bIsRotate;
            }
            set
            {
                this.bIsRotate = value;
            }
        }

        public virtual Int32 ZLength
        {
            get
            {
                return this.zLength;
            }
            set
            {
                this.zLength = value;
            }
        }

        //查找最大最小值，即考察屏幕显示的曲线部分
        //设置两套数据，以便自动缩放的进行
        //自动缩放时使用OriginalMax/Min,设置按键缩放时使用*Max/Min
        public virtual void AutomateScaleXY()
        {
            // Sentinels start inverted so the first value in range replaces them; curves outside
            // zRangeMin..zRangeMax do not count.
            xMinOriginal = Double.MaxValue;
            xMaxOriginal = Double.MinValue;
            yMaxOriginal = Double.MinValue;
            zMinOriginal = Int32.MaxValue;
            zMaxOriginal = Int32.MinValue;

            //考察curve横坐标
            Int32 num = dataList.Count;
            for (Int32 i = 0; i < num; ++i)
            {
                XYArrData data = dataList.ElementAt<XYArrData>(i);
                if (data.ZValue >= zRangeMin && data.ZValue <= zRangeMax)
                {
                    zMinOriginal = Math.Min(zMinOriginal, data.ZValue);
                    zMaxOriginal = Math.Max(zMaxOriginal, data.ZValue);
                    for (Int32 j = 0; j < data.ArrLen; ++j)
                    {
                        if (data.XData[j] < xMinOriginal)
                        {
                            xMinOriginal = data.XData[j];
                        }
                        if (data.XData[j] > xMaxOriginal)
                        {
                            xMaxOriginal = data.XData[j];
                        }
                        if (data.YData[j] > yMaxOriginal)
                        {
                            yMaxOriginal = data.YData[j];
                        }
                    }
                }
            }
            // Y is scaled from 0 rather than from a minimum; e.g. X 0..100 over 500 pixels and a Y
            // maximum of 50 over 250 pixels both give 0.2 per pixel.
            xValuePerPixel = (xMaxOriginal - xMinOriginal) / xLength;
            yValuePerPixel = yMaxOriginal / yLength;
            // A highest Y of 0 would make PointOfNumber divide by zero, so the scale falls back to
            // 1.
            if (yValuePerPixel == 0)
            {
                yValuePerPixel = 1;
            }

            xMax = xMaxOriginal;
            xMin = xMinOriginal;
            yMax = yMaxOriginal;
            //深度：最前为zMax，Z轴长zLength
            zMax = zMaxOriginal;
            zMin = zMinOriginal;
            // Depth spread, e.g. curves at 10 and 30 give 20; a single depth gives 0.
            zLength = zMaxOriginal - zMinOriginal;
        }

        //将X坐标插入linkedList中
        public void AddPoints(Int32 arrLen, Int32 zValue, double[] xArr, double[] yArr)
        {
            // A curve whose ZValue is already present replaces the old one instead of being added
            // beside it.
            AddNode(new XYArrData(arrLen, zValue, xArr, yArr));
            bCalAll = true;
        }

        //插入后重新分配每个XYArr的zValueOrder
        protected virtual void AddNode(XYArrData newNode)
        {
            //将新数据插入正确位置
            Int32 num = dataList.Count;
            LinkedListNode<XYArrData> tempLinkedNode;
            tempLinkedNode = dataList.First;

            // Walks from the front: the new curve goes before the first lower ZValue, replaces an
            // equal one, or is appended after the last; e.g. depths 30, 20, 10 plus 25 give 30,
            // 25, 20, 10.
            for (Int32 i = 0; i < num; ++i)
            {
                if (newNode.ZValue > (tempLinkedNode.Value).ZValue)
                {
                    dataList.AddBefore(tempLinkedNode, newNode);
                    break;
                }
                else if (newNode.ZValue == (tempLinkedNode.Value).ZValue) //相同则覆盖
                {
                    dataList.AddBefore(tempLinkedNode, newNode);
                    dataList.Remove(tempLinkedNode);
                    break;
                }
                else if (newNode.ZValue < (tempLinkedNode.Value).ZValue)
                {
                    if (tempLinkedNode.Next == null)
                    {
                        dataList.AddLast(newNode);
                        break;
                    }
                    else
                    {
                        tempLinkedNode = tempLinkedNode.Next;
                    }
                }
            }

            // An empty list skips the walk above, so the first curve is added here.
            if (dataList.Count == 0)
            {
                dataList.AddFirst(newNode);
            }
            //重新分配zValue
            tempLinkedNode = dataList.First;
            // ZValueOrder becomes the position counted from the front, 0 for the highest ZValue.
            for (Int32 i = 0; tempLinkedNode != null; ++i, tempLinkedNode = tempLinkedNode.Next)
            {
                tempLinkedNode.Value.ZValueOrder = i;
            }
        }

        protected virtual void RemoveNode(Int32 zValue)
        {
            LinkedListNode<XYArrData> tempLinkedNode;
            tempLinkedNode = dataList.First;
            // Only the first node with this ZValue is removed; an unknown value removes nothing,
            // but orders are still renumbered.
            while (tempLinkedNode != null)
            {
                if (tempLinkedNode.Value.ZValue == zValue)
                {
                    dataList.Remove(tempLinkedNode);
                    break;
                }
                tempLinkedNode = tempLinkedNode.Next;
            }

            //重新分配zValue
            tempLinkedNode = dataList.First;
            for (Int32 i = 0; tempLinkedNode != null; ++i, tempLinkedNode = tempLinkedNode.Next)
            {
                tempLinkedNode.Value.ZValueOrder = i;
            }
        }

        public void RemoveAllZValue()
        {
            // Clears the curves only; bCalAll and the scale and cursor fields keep their values.
            dataList.Clear();
        }

        public double YMaxOriginal
        {
            get
            {
                return this.yMaxOriginal;
            }
            set
            {
                this.yMaxOriginal = value;
            }
        }

        //考虑到旋转变换，计算点三位坐标时已考虑了旋转的影响，也就是说影响zValuePerPixel
        public override void CalPoint()
        {
            base.CalPoint();

            // When bCalAll is false, or before the layout gives the Z axis a length, only the base
            // computation runs.
            if (!bCalAll || bottomScreenLength == 0)
            {
                return;
            }
            //自动缩放初始x/y每个像素点代表的值
            if (bIsAutomate)
            {
                // Auto scaling refits the ranges from the data on every call; once an area
                // selection clears isAutomate, the current ranges are kept.
                AutomateScaleXY();
            }
            //计算zValue的每像素值
            zValuePerPixel = zLength / bottomScreenLength;
            // The 0.95 factor stretches the full spread to 1/0.95 of the Z axis; e.g. zLength 20
            // over a 100-pixel axis gives 0.19 per pixel, putting the lowest depth about 1.05 axis
            // lengths back.
            zValuePerPixel *= 0.95;
            // 屏幕最上一行的深度：最前的zMax在原点所在行，往上每像素少zValuePerPixel
            zMin = zMax - Convert.ToInt32((leftBottom.Y - 1) * zValuePerPixel);

            //用于鼠标选择
            zPointCoordinatePos.Clear();
            // The entries were just cleared, so with a single depth the ranking stays empty.
            if (0 == zValuePerPixel) //无多条曲线，不可选择多条曲线
            {
                return;
            }
            for (LinkedListNode<XYArrData> node = dataList.First; node != null; node = node.Next)
            {
                CCoordinatePos currentPoint = new CCoordinatePos();
                // Each curve, in or out of the depth range, is represented by its middle sample
                // and that sample's Manhattan distance to the mouse; e.g. point (120, 200) and
                // mouse (100, 210) give 30.
                currentPoint.pos = PointOfNumberXYZ(node.Value.ArrLen / 2, node.Value.ZValue, node.Value.XData, node.Value.YData);
                currentPoint.distance = Math.Abs(indicatorPosition.X - currentPoint.pos.X) + Math.Abs(indicatorPosition.Y - currentPoint.pos.Y);
                zPointCoordinatePos.AddLast(currentPoint);
            }
            //排序
            Int32 tempX;
            Int32 tempY;
            LinkedListNode<CCoordinatePos> nodePre;
            LinkedListNode<CCoordinatePos> nodeNext;
            // Exchange sort by ascending distance, so First ends up as the curve nearest the
            // mouse; entries swap their contents, not their nodes.
            for (nodePre = zPointCoordinatePos.First; nodePre != null; nodePre = nodePre.Next)
            {
                for (nodeNext = nodePre.Next; nodeNext != null; nodeNext = nodeNext.Next)
                {
                    if (nodePre.Value.distance > nodeNext.Value.distance) //交换
                    {
                        tempX = nodePre.Value.pos.X;
                        tempY = nodePre.Value.pos.Y;
                        var tempDistance = nodePre.Value.distance;
                        nodePre.Value.pos = new CCoordinate(nodeNext.Value.pos.X, nodeNext.Value.pos.Y);
                        nodePre.Value.distance = nodeNext.Value.distance;
                        nodeNext.Value.pos.X = tempX;
                        nodeNext.Value.pos.Y = tempY;
                        nodeNext.Value.distance = tempDistance;
                    }
                }
            }
        }

        public override void AreaScaleClicked()
        {
            // After the base handler the X view range returns to the full data range.
            base.AreaScaleClicked();

            xMax = xMaxOriginal;
            xMin = xMinOriginal;
        }

        protected override void DrawContent(Graphics graphicsObject)
        {
            // Cursor line and text are drawn first, so curve fills painted afterwards cover them
            // where they overlap.
            ScreenOut(graphicsObject);

            //按照深度由大到小打印各曲线，上面的曲线一定覆盖其下的曲线。
            Int32 num = dataList.Count;
            // Last holds the lowest ZValue, which is farthest back, so walking toward First paints
            // back to front and each nearer fill hides what lies behind it.
            LinkedListNode<XYArrData> tempLinkedNode = dataList.Last;
            for (Int32 i = 0; i < num; tempLinkedNode = tempLinkedNode.Previous, ++i)
            {
                //曲线在指定深度内才打印
                if (tempLinkedNode.Value.ZValue >= zRangeMin && tempLinkedNode.Value.ZValue <= zRangeMax)
                {
                    PrintCurve(graphicsObject, tempLinkedNode.Value.ArrLen, tempLinkedNode.Value.ZValue, tempLinkedNode.Value.XData, tempLinkedNode.Value.YData);
                }
            }
        }

        protected override void AddCursor_LeftMouseDown(object sender, MouseEventArgs e)
        {
            //检查当前鼠标点所在x坐标线是哪些zValue重合
            Int32 num = dataList.Count;
            LinkedListNode<XYArrData> tempLinkedNode;
            Int32 resultXpos;
            Int32 resultYpos;
            tempLinkedNode = dataList.Last;
            xCursorValue = -1; //记录选中曲线的下标

            // Curves are tested from back to front and each hit overwrites the one before, so the
            // frontmost curve whose band contains the pointer wins.
            for (Int32 i = 0; i < num; tempLinkedNode = tempLinkedNode.Previous, ++i)
            {
                // Polygon slots: ArrLen points along the curve, then the ArrLen base-line points
                // written backwards, and the first point again to close it. For example, ArrLen 5
                // gives currentTotalCount 10 and an array of 11.
                Int32 currentTotalCount = tempLinkedNode.Value.ArrLen * 2;
                PointF[] pArr = new PointF[currentTotalCount + 1];
                for (Int32 j = 0; j < tempLinkedNode.Value.ArrLen; ++j)
                {
                    pArr[j] = PointOfNumberXYZ(j, tempLinkedNode.Value.ZValue, tempLinkedNode.Value.XData, tempLinkedNode.Value.YData);
                }
                for (Int32 j = 0; j < tempLinkedNode.Value.ArrLen; ++j)
                {
                    pArr[currentTotalCount - 1 - j] = PointOfNumberXYZ(j, tempLinkedNode.Value.ZValue, tempLinkedNode.Value.XData, tempLinkedNode.Value.YData, true);
                }
                pArr[currentTotalCount] = pArr[0];

                System.Drawing.Drawing2D.GraphicsPath backupPath = new System.Drawing.Drawing2D.GraphicsPath();
                backupPath.AddPolygon(pArr);
                if (backupPath.IsVisible(e.X, e.Y))
                {
                    // 曲线上X离鼠标最近的点
                    Int32 k = 0;
                    // k becomes the sample whose projected X is closest to the pointer; on a tie
                    // the lower index is kept.
                    for (Int32 j = 1; j < tempLinkedNode.Value.ArrLen; ++j)
                    {
                        if (Math.Abs(pArr[j].X - e.X) < Math.Abs(pArr[k].X - e.X))
                        {
                            k = j;
                        }
                    }
                    xCursorValue = tempLinkedNode.Value.XData[k];
                    zCursorValue = tempLinkedNode.Value.ZValue;
                    // cursorPos.Y is the sample's screen row moved down by zPicArea.Y.
                    cursorPos.Y = PointOfNumberXYZ(k, tempLinkedNode.Value.ZValue, tempLinkedNode.Value.XData, tempLinkedNode.Value.YData).Y + zPicArea.Y;
                    cursorData = tempLinkedNode;
                }
            }
            // With no hit, the fallback is the farthest-back curve inside the depth range, at its
            // first sample; if none is in range, xCursorValue stays -1 and cursorData keeps its
            // earlier value.
            if (xCursorValue == -1)//没有选中，那么取在zNear和zFar之间的第一个值
            {
                tempLinkedNode = dataList.Last;
                for (Int32 i = 0; i < num; tempLinkedNode = tempLinkedNode.Previous, ++i)
                {
                    //曲线在指定深度内才打印
                    if (tempLinkedNode.Value.ZValue >= zRangeMin && tempLinkedNode.Value.ZValue <= zRangeMax)
                    {
                        xCursorValue = tempLinkedNode.Value.XData[0];
                        cursorPos.Y = PointOfNumberXYZ(0, tempLinkedNode.Value.ZValue, tempLinkedNode.Value.XData, tempLinkedNode.Value.YData).Y + zPicArea.Y;
                        zCursorValue = tempLinkedNode.Value.ZValue;
                        cursorData = tempLinkedNode;
                        break;
                    }
                }
            }

            resultXpos = NumericAnalysis.TruncOf(xCursorValue, cursorPrecision);
            resultYpos = NumericAnalysis.TruncOf(zCursorValue * zCoordinateUnitPercent, zCoordinatePrecisionStr);
            // The cursor's X is taken from the front plane, so the line ScreenOut draws has no
            // depth offset.
            cursorPos.X = PointOfNumber(xCursorValue, 0).X;
        }

        protected override void FormKeyDown(Object sender, KeyEventArgs e)
        {
            // The base handler already updates rotateAngle, calls CalPoint and repaints; with
            // bIsRotate set, both run once more here.
            base.FormKeyDown(sender, e);

            //isRotate能够由C3DPicViewer的FormKeyDown()中设定
            //重绘
            if (bIsRotate)
            {
                CalPoint();
                Refresh();
            }
        }

        protected override void AreaScale_LeftMouseUp(Object sender, MouseEventArgs e)
        {
            // The base handler copies the frame into pAreaSelected, clears isAutomate and bIsAllX,
            // and zeroes rctSelected before the code below runs.
            base.AreaScale_LeftMouseUp(sender, e);
            //checkbox选择后X的调整
            if (isAutomate)
            {
                xMin = xMinOriginal;
                xMax = xMaxOriginal;
            }
            else if (bIsAllX)
            {
                xMin = xMinOriginal;
                xMax = xMaxOriginal;
            }
            //在每条曲线中指向最近的ZValue
            indicatorPosition = new Point(pAreaSelected.X + rctSelected.X + rctSelected.Width / 2, leftBottom.Y - pAreaSelected.Y - rctSelected.Y - rctSelected.Height);
            // Because rctSelected is already zero, indicatorPosition above equals
            // (pAreaSelected.X, leftBottom.Y - pAreaSelected.Y), the selection's bottom-left
            // corner, and CalPoint ranks curves from that point.
            CalPoint();
            Refresh();
        }

        private void CTure3DPicViewer_KeyDown(Object sender, KeyEventArgs e)
        {
        }

        #region 三维投影
        /// <summary>
        /// 前面（深度zMax）上(x, y)的屏幕位置
        /// </summary>
        protected Point PointOfNumber(double x, double y)
        {
            // Y counts up from 0 with no minimum offset, and fractions of a pixel are truncated;
            // e.g. xMin 0 and 0.2 per pixel put x = 50 at 250 pixels right of the origin and y =
            // 50 at 250 pixels above it.
            return new Point(leftBottom.X + (int)((x - xMin) / xValuePerPixel), leftBottom.Y - (int)(y / yValuePerPixel));
        }

        /// <summary>
        /// 深度zValue处第index个点的屏幕位置：前面的点沿Z轴移(zMax - zValue)/zValuePerPixel像素；onBase时取该深度的底线（y为0）
        /// </summary>
        protected Point PointOfNumberXYZ(Int32 index, Int32 zValue, double[] x, double[] y, bool onBase = false)
        {
            Point pt = PointOfNumber(x[index], onBase ? 0 : y[index]);
            // depth is the fraction of the Z axis length to move back; e.g. zMax 30, zValue 10,
            // 0.19 per pixel and a 100-pixel axis give about 1.05, so with zPicArea (70, 70) the
            // point shifts 73 right and 73 up.
            double depth = zValuePerPixel == 0 ? 0 : (zMax - zValue) / zValuePerPixel / bottomScreenLength;
            return new Point(pt.X + (int)(depth * zPicArea.X), pt.Y - (int)(depth * zPicArea.Y));
        }

        /// <summary>
        /// 画深度zValue处的曲线：先用背景色填曲线和底线之间，遮住后面的曲线，再画线
        /// </summary>
        protected void PrintCurve(Graphics graphicsObject, Int32 arrLen, Int32 zValue, double[] x, double[] y)
        {
            // Points 0..arrLen-1 follow the curve and the rest trace its base line backwards, so
            // the array outlines one closed band.
            Point[] pts = new Point[arrLen * 2];
            for (Int32 j = 0; j < arrLen; ++j)
            {
                pts[j] = PointOfNumberXYZ(j, zValue, x, y);
                pts[arrLen * 2 - 1 - j] = PointOfNumberXYZ(j, zValue, x, y, true);
            }
            // The band is filled only when there are two or more samples.
            if (arrLen > 1)
            {
                using (SolidBrush brush = new SolidBrush(BackColor))
                {
                    graphicsObject.FillPolygon(brush, pts);
                }
            }
            // Only the first arrLen points are stroked, so the base line bounds the fill but is
            // not drawn.
            DrawLines(pts.Take(arrLen).ToArray(), picLineStyle, graphicsObject);
        }

        /// <summary>
        /// 光标操作时在前面画选中的X处的竖线，左上写出X和深度
        /// </summary>
        protected void ScreenOut(Graphics graphicsObject)
        {
            // Nothing is drawn until cursor mode is on and a curve has been picked.
            if (!isAddingCursor || cursorData == null)
            {
                return;
            }
            // A vertical line on the front plane from the X axis to the top of the front Y axis;
            // the X value and scaled depth are written on the top row at the origin's X.
            DrawLine(cursorPos.X, leftBottom.Y, cursorPos.X, leftBottom.Y - yLength, graphicsObject, CursorLineColor);
            DrawString(new CCoordinate(leftBottom.X, 0), cursorStrStyle, xCoordinateName + ": " + precisionStr2Format(xCursorValue, cursorPrecision) + "  " + zCoordinateName + ": " + precisionStr2Format(zCursorValue * zCoordinateUnitPercent, zCursorPrecisionStr), graphicsObject);
        }
        #endregion

        public override void MakeXBigger()
        {
            // After the base handler the X range is reset to the full data range.
            base.MakeXBigger();
            xMax = xMaxOriginal;
            xMin = xMinOriginal;
        }

        public override void MakeXSmaller()
        {
            Int32 currentZLen;
            if (0 != zValuePerPixel)
            {
                // Visible depth span in data units, about 0.95 of zLength after CalPoint; zLength
                // is used when there is no depth scale.
                currentZLen = Convert.ToInt32(this.bottomScreenLength * zValuePerPixel);
            }
            else
            {
                currentZLen = this.zLength;
            }
            // variation is ten pixels' worth of X; with 0.2 per pixel and rightZoomInTimes 1 it is
            // 2, so xMin drops by 8 and xMax rises by 4.
            double variation = xValuePerPixel * (10);
            xMax += (double)2 / rightZoomInTimes * variation;
            xMin -= (double)4 / rightZoomInTimes * variation;
            // When xMin reaches 0 or below while the depth span plus yMax stays within half of
            // relativeFarFactor, the range snaps back to the original; otherwise xMax takes back 3
            // steps for a net -1 step (-2 in the example) and xRtByZoomIn halves.
            if (xMin <= 0 && currentZLen + yMax <= 0.5 * this.relativeFarFactor)
            {
                xMin = xMinOriginal;
                xMax = xMaxOriginal;
            }
            else
            {
                xRtByZoomIn /= 2;
                xMax -= (double)3 / rightZoomInTimes * variation;
            }
        }

        public override void DrawOriginal()
        {
            base.DrawOriginal();

            // After the base reset the full X range is restored.
            xMax = xMaxOriginal;
            xMin = xMinOriginal;
        }

        public override void MakeYBigger()
        {
            base.MakeYBigger();

            // After the base handler the full depth range is restored.
            zMax = zMaxOriginal;
            zMin = zMinOriginal;
        }

        public override void MakeYSmaller()
        {
            base.MakeYSmaller();

            Int32 currentZLen = 0;
            if (0 != zValuePerPixel)
            {
                currentZLen = Convert.ToInt32(bottomScreenLength * zValuePerPixel);
            }
            else
            {
                currentZLen = zLength;
            }
            // Same scheme as MakeXSmaller, on Y and depth: with 0.2 per pixel and leftZoomInTimes
            // 1, variation is 2, so yMax rises by 4, zMax by 2 and zMin falls by 6 before the
            // test.
            double variation = yValuePerPixel * (10);
            yMax += (double)2 / leftZoomInTimes * variation;
            zMax += Convert.ToInt32((double)1 / leftZoomInTimes * variation);
            zMin -= Convert.ToInt32((double)3 / leftZoomInTimes * variation);

            // The reset restores yMax, zMax and zMin together; otherwise yMax takes back 6 for a
            // net -2 while the depth changes stay, and yRtByZoomIn halves.
            if (zMin <= 0 && currentZLen + yMax <= (0.5 * relativeFarFactor))
            {
                yMax = yMaxOriginal;
                zMax = zMaxOriginal;
                zMin = zMinOriginal;
            }
            else
            {
                yRtByZoomIn /= 2;
                yMax -= (double)3 / leftZoomInTimes * variation;
            }
        }

        public override void ZBiggerClicked()
        {
            // Widens the upper depth bound by five pixels' worth of depth, rounded by
            // Convert.ToInt32; the next line caps it at zMax - 0.1 * zMin.
            zRangeMax += Convert.ToInt32(zValuePerPixel * 5);
            // The lower bound becomes the depth at the mouse row, indicatorPosition.Y *
            // zValuePerPixel + zMin, or zMin + 1 when that is not positive; e.g. row 100, 0.19 and
            // zMin -46 give -27, so the bound is -45.
            zRangeMax = (Int32)(zRangeMax > (zMax - zMin * 0.1) ? (zMax - zMin * 0.1) : zRangeMax);
            //自动更新深度范围
            zMinRange = zRangeMin = (Int32)(indicatorPosition.Y * zValuePerPixel + zMin > 0 ? indicatorPosition.Y * zValuePerPixel + zMin : zMin + 1);
        }

        public override void ZSmallerClicked()
        {
            // Narrows the upper bound by twenty pixels' worth of depth and keeps it at least 1;
            // the lower bound is then set from the mouse row as in ZBiggerClicked.
            zRangeMax -= Convert.ToInt32(zValuePerPixel * 20);
            zRangeMax = zRangeMax <= 0 ? 1 : zRangeMax;
            //自动更新深度范围
            zMinRange = zRangeMin = (Int32)(indicatorPosition.Y * zValuePerPixel + zMin > 0 ? indicatorPosition.Y * zValuePerPixel + zMin : zMin + 1);
        }
    }
}
