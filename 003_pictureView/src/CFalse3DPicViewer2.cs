/*
 * Plots several curves against one shared X range, each curve with its own Y range.
 * AutomateScaleXY sets the ranges from the data. CalBackGround sets the curve rectangle 5% inside
 * the client area. CalPoint turns each curve's xArr and yArr into pixel points stored on the
 * curve. The draw methods read that rectangle and those points, so both calculations must come
 * first. The grid labels the first two curves, one on each side. The zoom and reset methods change
 * the ranges and call Refresh.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace pictureView
{
    /// <summary>
    /// 工具栏上的按钮
    /// </summary>
    [Flags]
    public enum ToolBarEnum
    {
        /// <summary>
        /// Each value is its own power of two, so buttons can be combined: initPhoto | initSetting
        /// = 6.
        /// </summary>
        initHovering = 1,
        initPhoto = 2,
        initSetting = 4,
        initUserAdjust = 8,
        initYScale = 16,
        initAddCursor = 32,
        initBackTop = 64
    }

    /// <summary>
    /// 要显示的提示，每种一个ToolTip
    /// </summary>
    [Flags]
    public enum ToolTipEnum
    {
        initCenterPI = 1
    }

    /// <summary>
    /// 伪三维坐标线的笔
    /// </summary>
    public class CFalse3DPens
    {
        public Pen penLineFalse3DCoordinate = new Pen(Color.Gray, 1);
    }

    /// <summary>
    /// 游标处的X和各曲线的y
    /// </summary>
    public class XYYData
    {
        public double cursorXValue;
        public int cursorIndex;
        public double XValue;
        public double[] YValues;
    }

    /// <summary>
    /// 几条y曲线共用X轴的图：第一条曲线的刻度在左边（y轴），第二条在右边（y2轴），每条按自己的yMin..yMax占满高度。
    /// 曲线放进rYDataInfoBaseMapList后调用AutomateScaleXY。
    /// </summary>
    public class CFalse3DPicViewer2 : C2DPicviewer
    {
        #region 数据与比例
        /// <summary>
        /// List order matters. The first curve fills yValuePerPixel and the left labels, and the
        /// second fills y2ValuePerPixel and the right labels. Later curves are scaled and drawn but
        /// get no labels.
        /// </summary>
        public LinkedList<YDataInfo> rYDataInfoBaseMapList = new LinkedList<YDataInfo>();
        protected double xMin;
        protected double xMax;
        protected double xValuePerPixel;
        /// <summary>
        /// 第一、第二条曲线每像素的y值
        /// </summary>
        protected double yValuePerPixel;
        protected double y2ValuePerPixel;
        protected double yPrecision;
        protected double y2Precision;
        protected CPointFloat curvePrecision = new CPointFloat(1, 1);
        /// <summary>
        /// Formats the X labels and both sets of Y labels on the grid.
        /// </summary>
        protected string curvePrecisionStr = "0.00";
        /// <summary>
        /// 重算点列后调用
        /// </summary>
        public MethodInvoker invoker = delegate { };
        #endregion

        #region 画图区与样式
        protected int picWidth;
        protected int picHeight;
        /// <summary>
        /// 曲线区：四周各留5%写刻度；背景在subRefreshBackGroundRectangle与它一样大时整个重画
        /// </summary>
        protected Rectangle boardDrawSubRectangle;
        protected Rectangle subRefreshBackGroundRectangle;
        protected Color colorBackground = Color.White;
        protected Color colorAxisLine = Color.Gray;
        protected Color colorLine = Color.Red;
        protected Pen penCoordinate = new Pen(Color.Black);
        protected CFalse3DPens p = new CFalse3DPens();
        /// <summary>
        /// 光栅方式直接画在graph上；本控件画在自身上，不用光栅
        /// </summary>
        protected bool rasterization;
        protected Graphics graph;
        #endregion

        /// <summary>
        /// 左键加游标、左键拖框放大
        /// </summary>
        public bool curveAddCursor;
        public bool curveSelectScale;

        #region 工具栏与提示
        private ToolTipEnum toolTipEnum;
        /// <summary>
        /// Holds at most one ToolTip per type. The ToolTipEnum setter creates them, and Dispose
        /// releases them.
        /// </summary>
        private readonly Dictionary<ToolTipType, ToolTip> toolTips = new Dictionary<ToolTipType, ToolTip>();
        public ToolBarEnum ToolBarEnum { get; set; }
        public ToolTipEnum ToolTipEnum
        {
            get { return this.toolTipEnum; }
            set
            {
                this.toolTipEnum = value;
                // ContainsKey stops a second ToolTip from being made when the flag is set again.
                // Clearing the flag later leaves the existing ToolTip in place.
                if ((value & ToolTipEnum.initCenterPI) != 0 && !this.toolTips.ContainsKey(ToolTipType.CenterPi))
                {
                    this.toolTips[ToolTipType.CenterPi] = new ToolTip();
                }
            }
        }
        /// <summary>
        /// 提示的字改了
        /// </summary>
        public event EventHandler<ToolTipEventArgs> ToolTipChanged;
        protected void ChangeToolTipText(ToolTipType type, string text)
        {
            ToolTip toolTip;
            // A type whose ToolTip was never created is ignored, and no event is raised for it.
            if (this.toolTips.TryGetValue(type, out toolTip))
            {
                toolTip.SetToolTip(this, text);
                this.ToolTipChanged?.Invoke(this, new ToolTipEventArgs(type, toolTip));
            }
        }
        #endregion

        public override void CalBackGround()
        {
            // The base call has to come first, because it fills the PicScale that is read next.
            base.CalBackGround();
            this.picWidth = PicScale.HorizontalPictureLengh;
            this.picHeight = PicScale.VerticalPictureLengh;
            // Integer division sets the margin: a 400x300 client area leaves 20 and 15 pixels,
            // giving the rectangle (20,15,360,270).
            this.boardDrawSubRectangle = Rectangle.Inflate(this.ClientRectangle, -this.picWidth / 20, -this.picHeight / 20);
            // rctPic is narrowed to the curve area, so cursor and selection work is limited to it.
            this.subRefreshBackGroundRectangle = this.rctPic = this.boardDrawSubRectangle;
        }

        /// <summary>
        /// 背景、边框和4等分的网格；下面写X值，左边写第一条曲线的y值，右边写第二条的
        /// </summary>
        protected override void DrawBackGroundContent(Graphics graphicsObject)
        {
            Rectangle rct = this.boardDrawSubRectangle;
            using (SolidBrush brush = new SolidBrush(this.colorBackground))
            using (SolidBrush textBrush = new SolidBrush(this.penCoordinate.Color))
            {
                graphicsObject.FillRectangle(brush, rct);
                // Five lines, from i = 0 to 4, draw the edges and three inner lines. X grows to
                // the right, while Y starts at the bottom, so label i matches its line: with xMin
                // 0 and xMax 100, i = 1 writes "25.00" at the first quarter.
                for (int i = 0; i <= 4; i++)
                {
                    int x = rct.Left + rct.Width * i / 4;
                    int y = rct.Bottom - rct.Height * i / 4;
                    graphicsObject.DrawLine(this.p.penLineFalse3DCoordinate, x, rct.Top, x, rct.Bottom);
                    graphicsObject.DrawLine(this.p.penLineFalse3DCoordinate, rct.Left, y, rct.Right, y);
                    // The text's top-left corner sits on the bottom edge, so X labels fall into
                    // the lower margin.
                    graphicsObject.DrawString(precisionStr2Format(this.xMin + (this.xMax - this.xMin) * i / 4, this.curvePrecisionStr), this.Font, textBrush, x, rct.Bottom);
                    int k = 0;
                    foreach (YDataInfo t in this.rYDataInfoBaseMapList.Take(2))
                    {
                        string str = precisionStr2Format(t.yMin + (t.yMax - t.yMin) * i / 4, this.curvePrecisionStr);
                        // The second curve's text is measured and right-aligned to end at the
                        // right edge. Both labels sit one font height above their line.
                        float left = k++ == 0 ? rct.Left : rct.Right - graphicsObject.MeasureString(str, this.Font).Width;
                        graphicsObject.DrawString(str, this.Font, textBrush, left, y - this.Font.Height);
                    }
                }
            }
            // The border is drawn last, so it stays on top of the fill and the grid.
            graphicsObject.DrawRectangle(this.penCoordinate, rct);
        }

        protected double ValuePerPixel(double min, double max, int pixels)
        {
            double valuePerPixel = (max - min) / pixels;
            // A range of zero, where all values are equal, becomes 1 per pixel, so CalPoint never
            // divides by zero. For example, 0 to 100 over 200 pixels gives 0.5.
            return valuePerPixel == 0 ? 1 : valuePerPixel;
        }

        public override void CalPoint()
        {
            base.CalPoint();
            Rectangle rct = this.boardDrawSubRectangle;
            this.xValuePerPixel = ValuePerPixel(this.xMin, this.xMax, rct.Width);
            int k = 0;
            foreach (YDataInfo t in this.rYDataInfoBaseMapList)
            {
                double valuePerPixel = ValuePerPixel(t.yMin, t.yMax, rct.Height);
                if (k == 0)
                {
                    this.yValuePerPixel = valuePerPixel;
                }
                else if (k == 1)
                {
                    this.y2ValuePerPixel = valuePerPixel;
                }
                // The array is replaced only when it is too short, so it may hold stale points
                // beyond arrLen. DrawCurve therefore takes only arrLen of them.
                if (t.pts == null || t.pts.Length < t.arrLen)
                {
                    t.pts = new Point[t.arrLen];
                }
                for (int i = 0; i < t.arrLen; i++)
                {
                    // Needs xArr and yArr to hold at least arrLen values. With xMin 0, 0.5 per
                    // pixel and a left edge of 20, x = 50 maps to pixel 120. Y counts up from the
                    // bottom, and both casts truncate. Values outside the current, possibly
                    // zoomed, range give points outside the rectangle.
                    t.pts[i] = new Point(rct.Left + (int)((t.xArr[i] - this.xMin) / this.xValuePerPixel), rct.Bottom - (int)((t.yArr[i] - t.yMin) / valuePerPixel));
                }
                t.bCalPoint = true;
                k++;
            }
        }

        /// <summary>
        /// X取所有曲线的范围，每条曲线的y取自己的范围
        /// </summary>
        public virtual void AutomateScaleXY()
        {
            // Starting at the extremes means the first value replaces both bounds. Double.MinValue
            // is the most negative double.
            this.xMin = Double.MaxValue;
            this.xMax = Double.MinValue;
            foreach (YDataInfo t in this.rYDataInfoBaseMapList)
            {
                t.yMin = Double.MaxValue;
                t.yMax = Double.MinValue;
                for (int i = 0; i < t.arrLen; i++)
                {
                    this.xMin = Math.Min(this.xMin, t.xArr[i]);
                    this.xMax = Math.Max(this.xMax, t.xArr[i]);
                    t.yMin = Math.Min(t.yMin, t.yArr[i]);
                    t.yMax = Math.Max(t.yMax, t.yArr[i]);
                }
            }
            // No points in any curve leaves xMin above xMax, so the fallback range 0 to 1 is used
            // instead.
            if (this.xMin > this.xMax)
            {
                this.xMin = 0;
                this.xMax = 1;
            }
        }

        /// <summary>
        /// 画各条曲线；没有Graphics（非光栅方式的graph）时不画
        /// </summary>
        protected override void DrawContent(Graphics graphicsObject)
        {
            if (graphicsObject == null)
            {
                return;
            }
            foreach (YDataInfo t in this.rYDataInfoBaseMapList)
            {
                DrawCurve(t, graphicsObject);
            }
        }

        protected void DrawCurve(YDataInfo t, Graphics graphicsObject)
        {
            // A single point has nothing to join. The curve's own line style wins, and the
            // control's style is the fallback.
            if (t.pts != null && t.arrLen > 1)
            {
                DrawLines(t.pts.Take(t.arrLen).ToArray(), t.picLineStyle ?? this.picLineStyle, graphicsObject);
            }
        }

        #region 缩放：X范围和每条曲线的y范围绕中心缩放一成
        public override void MakeXBigger()
        {
            // A factor below 1 narrows the range around its centre, which zooms in: 0 to 100
            // becomes 5 to 95. The 1/0.9 factor used by MakeXSmaller undoes one step, up to
            // rounding.
            ZoomX(0.9);
        }

        public override void MakeXSmaller()
        {
            ZoomX(1 / 0.9);
        }

        public override void MakeYBigger()
        {
            ZoomY(0.9);
        }

        public override void MakeYSmaller()
        {
            ZoomY(1 / 0.9);
        }

        public override void DrawOriginal()
        {
            // The ranges are recomputed from the data, which undoes every zoom.
            AutomateScaleXY();
            Refresh();
        }

        private void ZoomX(double factor)
        {
            double center = (this.xMin + this.xMax) / 2, half = (this.xMax - this.xMin) / 2 * factor;
            this.xMin = center - half;
            this.xMax = center + half;
            Refresh();
        }

        private void ZoomY(double factor)
        {
            // All curves scale together, each around its own centre, so their relative placement
            // is kept.
            foreach (YDataInfo t in this.rYDataInfoBaseMapList)
            {
                double center = (t.yMin + t.yMax) / 2, half = (t.yMax - t.yMin) / 2 * factor;
                t.yMin = center - half;
                t.yMax = center + half;
            }
            Refresh();
        }
        #endregion

        #region 左键用途
        public override void AddCursorClicked()
        {
            this.curveAddCursor = !this.curveAddCursor;
            // Refresh redraws after the toggle. AreaScaleClicked below toggles its flag without
            // redrawing.
            Refresh();
        }

        public override void AreaScaleClicked()
        {
            this.curveSelectScale = !this.curveSelectScale;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // The ToolTips are released only on an explicit Dispose, not from a finalizer, and the
            // base class is disposed afterwards.
            if (disposing)
            {
                foreach (ToolTip toolTip in this.toolTips.Values)
                {
                    toolTip.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
