/*
 * Draws a two-axis chart on top of CPicViewerBackGround. C2DPicviewer turns percentage settings
 * into a pixel origin, axis line, lower frame line and curve rectangle rctPic in CalBackGround,
 * then paints the axis, title, tick lines and unit labels from two tick lists. C2DPicViewerXTime
 * holds time and value samples: AddPoints copies them, AutomateScaleXY sets the data ranges, and
 * CalPoint maps samples to pixels and rebuilds five ticks per axis from the current ranges and
 * originalPoint. The zoom methods change those ranges and call CalPoint again. The mouse handlers
 * share leftMousePurpose for area zoom, the cursor readout and a left-click menu.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using pictureView.Properties;

namespace pictureView
{
    #region 自变量物理符号下，绘制完整二维坐标系的图片
    /// <summary>
    /// Owns the layout settings and the background painting. Subclasses supply the tick lists and
    /// the curve.
    /// </summary>
    public class C2DPicviewer : CPicViewerBackGround
    {
        /// <summary>
        /// Created in InitializeComponent and freed in Dispose.
        /// </summary>
        private IContainer components;
        #region 可修改属性
        //轴自动更新的阈值
        public double autoKeepIntervalOnYChange = 20;
        /// <summary>
        /// With an 800 px width this puts the origin at X = 50. DrawOriginal resets the value to
        /// this same number.
        /// </summary>
        protected double originalPointXPercent = 0.0625;
        /// <summary>
        /// Origin Y as a fraction of picture height from the top: 0.8542 puts the axis near the
        /// bottom, with the curve above it.
        /// </summary>
        protected double originalPointYPercent = 0.8542;
        /// <summary>
        /// In this class only MakeXBigger and MakeXSmaller change it, in steps of 0.0001, kept
        /// between 0.0001 and 1.
        /// </summary>
        protected double xCoordinateUnitPercent = 0.0145;
        /// <summary>
        /// Added to the Y unit label's position in DrawBackGroundContent. MakeYBigger and
        /// MakeYSmaller step it by 0.0001, kept between 0 and 1.
        /// </summary>
        protected double yCoordinateUnitPercent = 0.0338;
        protected string xCoordinateName = "x";
        protected string xCoordinateUnitName = "nm";
        protected string yCoordinateName = "y";
        protected string yCoordinateUnitName = "m";
        protected Color coordinateFontColor = Color.Lime;
        protected Color coordinateLineColor = Color.GreenYellow;
        protected Color cursorLineColor = Color.DarkBlue;
        protected Color cursorFontColor = Color.DarkBlue;
        protected string picName = "x曲线的y切片";
        protected CDrawPointStyle drawPointStyle = new CDrawPointStyle();
        #endregion
        /// <summary>
        /// Pixel origin, recomputed by CalBackGround. CalPoint places samples relative to it, and
        /// it is also the bottom-left corner of rctPic.
        /// </summary>
        protected Point originalPoint = new Point();
        /// <summary>
        /// Null until CalPoint runs with data. CalPoint replaces both lists on every call, and
        /// DrawBackGroundContent skips each list while it is null.
        /// </summary>
        protected LinkedList<CCoordinatePos> xPointCoordinatePos;
        protected LinkedList<CCoordinatePos> yPointCoordinatePos;
        /// <summary>
        /// The same instance is assigned to every tick in CalPoint, so changing it restyles all
        /// tick labels.
        /// </summary>
        protected CStringStyle coordinateStrStyle = new CStringStyle(100, 12, Color.Lime, System.Drawing.Text.TextRenderingHint.ClearTypeGridFit, "Arial", 192, 16, 5f);
        /// <summary>
        /// CalBackGround sets its endpoints on each layout. X2 is also the right edge of rctPic and
        /// the end of the Y grid lines.
        /// </summary>
        protected CLineStyle coordinateLineStyle = new CLineStyle(2, Color.GreenYellow, DashStyle.DashDotDot);
        protected CStringStyle xUnitStrStyle = new CStringStyle(100, 12, Color.Lime, System.Drawing.Text.TextRenderingHint.ClearTypeGridFit, "Arial", 200, 12);
        protected CStringStyle yUnitStrStyle = new CStringStyle(100, 12, Color.Lime, System.Drawing.Text.TextRenderingHint.ClearTypeGridFit, "Arial", 200, 12);
        protected CStringStyle picNameStrStyle = new CStringStyle(100, 12, Color.Gold, System.Drawing.Text.TextRenderingHint.ClearTypeGridFit, "Arial", 100, 36);
        protected CStringStyle cursorStrStyle = new CStringStyle(100, 12, Color.DarkBlue, System.Drawing.Text.TextRenderingHint.ClearTypeGridFit, "Arial", 200, 12);
        protected CLineStyle cursorLineStyle = new CLineStyle(1, Color.DarkBlue, DashStyle.DashDotDot);
        protected string xCoordinatePrecisionStr = "0.0";
        protected string yCoordinatePrecisionStr = "0.0";
        protected string xCursorPrecisionStr = "0.0";
        protected string yCursorPrecisionStr = "0.0";
        /// <summary>
        /// Used three ways: as the axis end (0.9 of the width) in CalBackGround, as the pixel span
        /// in CalPoint's ticks-per-pixel divisor, and as the shrink factor in the MakeXBigger zoom
        /// of the time subclass.
        /// </summary>
        public double xCoordinateLinePercent = 0.9;
        /// <summary>
        /// Data Y range is spread over this fraction of picture height in CalPoint, upward from the
        /// axis row, so it must stay below OriginalPointYPercent to fit.
        /// </summary>
        public double yCoordinateLinePercent = 0.8;
        /// <summary>
        /// Its Y1 is the lower frame row where X tick labels sit. The time subclass also uses it as
        /// the pen for the curve polyline in DrawContent.
        /// </summary>
        protected CLineStyle picLineStyle = new CLineStyle(3, Color.GreenYellow, DashStyle.Solid);
        protected Color cursorBackGroundColor = Color.WhiteSmoke;
        /// <summary>
        /// MouseType selects what the left button does. It also carries the drag rectangle and the
        /// IsMouseDown flag shared by the mouse and Paint handlers.
        /// </summary>
        protected ELeftMousePurpose leftMousePurpose = new ELeftMousePurpose();
        /// <summary>
        /// Marker drawn at the sample nearest the mouse in cursor mode.
        /// </summary>
        protected CDrawPointStyle cursorPointStyle = new CDrawPointStyle(new CCoordinate(), 4, Color.Black, Color.DarkBlue);
        /// <summary>
        /// Exposed as BXLogViewed. When true, CalPoint maps Y values and Y tick labels on a log10
        /// scale.
        /// </summary>
        protected bool bIsLogCoordinate = false;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.SuspendLayout();
            // 
            // C2DPicviewer
            // 
            this.BackColor = System.Drawing.Color.Gray;
            this.Load += new System.EventHandler(this.C2DPicviewer_Load);
            this.ResumeLayout(false);

        }
        #endregion
        /// <summary>
        /// 整个界面放大一点点
        /// </summary>
        public virtual void MakeXBigger()
        {
            // Clamped at 1: 0.0145 becomes 0.0146. The time subclass calls this before changing
            // its X range.
            this.xCoordinateUnitPercent = (this.xCoordinateUnitPercent + 0.0001) >= 1 ? 1 : this.xCoordinateUnitPercent + 0.0001;
        } 
        /// <summary>
        /// 整个界面缩小一点点
        /// </summary>
        public virtual void MakeXSmaller()
        {
            // The floor is 0.0001, so repeated calls never reach 0.
            this.xCoordinateUnitPercent = (this.xCoordinateUnitPercent - 0.0001) <= 0 ? 0.0001 : this.xCoordinateUnitPercent - 0.0001;
        }
        /// <summary>
        /// 把X坐标的原点移回预设的位置
        /// </summary>
        public virtual void DrawOriginal()
        {
            // Only the X origin fraction is reset. The Y origin and both unit fractions keep their
            // current values.
            this.originalPointXPercent = 0.0625;
        }
        /// <summary>
        /// 原始点的X坐标在PictureBox长度上的百分比位置
        /// </summary>
        public double OriginalPointXPercent { get => this.originalPointXPercent; set => this.originalPointXPercent = value; }
        /// <summary>
        /// 原始点的Y坐标在PictureBox长度上的百分比位置
        /// </summary>
        public double OriginalPointYPercent { get => this.originalPointYPercent; set => this.originalPointYPercent = value; }
        /// <summary>
        /// 每工作单位在X轴上所占屏幕长度的百分比
        /// </summary>
        public double XCoordinateUnitPercent { get => this.xCoordinateUnitPercent; set => this.xCoordinateUnitPercent = value; }
        /// <summary>
        /// 每工作单位在Y轴上所占屏幕长度的百分比
        /// </summary>
        public double YCoordinateUnitPercent { get => this.yCoordinateUnitPercent; set => this.yCoordinateUnitPercent = value; }        /// <summary>
        /// X坐标名称
        /// </summary>
        public string XCoordinateName { get => this.xCoordinateName; set => this.xCoordinateName = value; }
        /// <summary>
        /// X坐标的单位名称
        /// </summary>
        public string XCoordinateUnitName { get => this.xCoordinateUnitName; set => this.xCoordinateUnitName = value; }
        /// <summary>
        /// Y坐标名称
        /// </summary>
        public string YCoordinateName { get => this.yCoordinateName; set => this.yCoordinateName = value; }
        /// <summary>
        /// Y坐标的单位名称
        /// </summary>
        public string YCoordinateUnitName { get => this.yCoordinateUnitName; set => this.yCoordinateUnitName = value; }
        /// <summary>
        /// 坐标字体的颜色
        /// </summary>
        public Color CoordinateFontColor { get => this.coordinateFontColor; set => this.coordinateFontColor = value; }
        /// <summary>
        /// 坐标线的颜色
        /// </summary>
        public Color CoordinateLineColor { get => this.coordinateLineColor; set => this.coordinateLineColor = value; }
        /// <summary>
        /// 光标移动的直线线条颜色
        /// </summary>
        public Color CursorLineColor { get => this.cursorLineColor; set => this.cursorLineColor = value; }
        /// <summary>
        /// 光标移动的直线字体的颜色
        /// </summary>
        public Color CursorFontColor { get => this.cursorFontColor; set => this.cursorFontColor = value; }
        /// <summary>
        /// X坐标下曲线的名称
        /// </summary>
        public string PicName { get => this.picName; set => this.picName = value; }
        /// <summary>
        /// 绘制点的样式
        /// </summary>
        public CDrawPointStyle DrawPointStyle { get => this.drawPointStyle; set => this.drawPointStyle = value; }
        /// <summary>
        /// 坐标点字的样式
        /// </summary>
        public CStringStyle CoordinateStrStyle { get => this.coordinateStrStyle; set => this.coordinateStrStyle = value; }
        /// <summary>
        /// 坐标线的样式
        /// </summary>
        public CLineStyle CoordinateLineStyle { get => this.coordinateLineStyle; set => this.coordinateLineStyle = value; }
        /// <summary>
        /// X坐标单位字的样式
        /// </summary>
        public CStringStyle XUnitStrStyle { get => this.xUnitStrStyle; set => this.xUnitStrStyle = value; }
        /// <summary>
        /// Y坐标单位字的样式
        /// </summary>
        public CStringStyle YUnitStrStyle { get => this.yUnitStrStyle; set => this.yUnitStrStyle = value; }
        /// <summary>
        /// 曲线名字的样式
        /// </summary>
        public CStringStyle PicNameStrStyle { get => this.picNameStrStyle; set => this.picNameStrStyle = value; }
        /// <summary>
        /// 光标所在位置辅助信息的字样
        /// </summary>
        public CStringStyle CursorStrStyle { get => this.cursorStrStyle; set => this.cursorStrStyle = value; }
        /// <summary>
        /// 光标移动时出现的辅助直线的样式
        /// </summary>
        public CLineStyle CursorLineStyle { get => this.cursorLineStyle; set => this.cursorLineStyle = value; }
        /// <summary>
        /// X坐标曲线在X轴方向上的长度相对PictureBox的百分比
        /// </summary>
        public double XCoordinateLinePercent { get => this.xCoordinateLinePercent; set => this.xCoordinateLinePercent = value; }
        /// <summary>
        /// Y坐标曲线在Y轴方向上的长度相对PictureBox的百分比
        /// </summary>
        public double YCoordinateLinePercent { get => this.yCoordinateLinePercent; set => this.yCoordinateLinePercent = value; }
        /// <summary>
        /// Sets the base viewer's cursor, rectangle and wheel behaviour before the designer setup
        /// runs.
        /// </summary>
        public C2DPicviewer():base()
        {
            #region 图片的初始设置
            this.AllowCursor = true;
            this.UseDrawRct = true;
            this.UseDragView = false;
            this.MouseWheelBehaviour = MouseWheelBehaviourEnum.BufferChanger;
            #endregion
            InitializeComponent();
        }
        /// <summary>
        /// Base layout runs first, and the code below reads PicScale, so PicScale must be set by
        /// then. CalPoint later reads originalPoint and the line styles set here.
        /// </summary>
        public override void CalBackGround()
        {
            base.CalBackGround();
            #region 计算原点位置并设定原始坐标
            // Width 800 × 0.0625 gives X = 50.
            this.originalPoint.X = (int)(this.OriginalPointXPercent * PicScale.HorizontalPictureLengh);
            // Screen Y grows downwards. With a height of 480 and 0.8542 this gives Y = 410.
            this.originalPoint.Y = (int)(this.OriginalPointYPercent * PicScale.VerticalPictureLengh);
            this.coordinateLineStyle.X1 = this.originalPoint.X;
            // The axis runs from the origin to 0.9 of the width: with 800, from 50 to 720.
            this.coordinateLineStyle.X2 = (int)(PicScale.HorizontalPictureLengh * this.xCoordinateLinePercent);
            this.coordinateLineStyle.Y1 = this.coordinateLineStyle.Y2 = this.originalPoint.Y;

            this.picLineStyle.X1 = this.originalPoint.X;
            this.picLineStyle.X2 = this.coordinateLineStyle.X2;
            // Lower frame line sits at height*(1 - 0.15*YPercent). With 480 and 0.8542 that is
            // 418, just below the axis at 410; the X ticks run down to it.
            this.picLineStyle.Y1 = (int)(this.PicScale.VerticalPictureLengh * (1 - this.OriginalPointYPercent * 0.15));
            this.picLineStyle.Y2 = this.picLineStyle.Y1;
            // 曲线区：从原点到X轴末端、从顶到坐标轴，光标和区域放大的像素按它换算
            this.rctPic = Rectangle.FromLTRB(this.originalPoint.X, 0, this.coordinateLineStyle.X2, this.originalPoint.Y);
            #endregion
        }
        #region 画背景图
        //>>>>>>>>>>>>>>画坐标线
        protected virtual void DrawCoordinateLine(LinkedListNode<CCoordinatePos> tmpNode, Graphics graphicsObject)
        {
            // Each X tick is a vertical line from the axis row down to the lower frame row. Its
            // label is drawn at the tick's stored position.
            this.DrawLine(tmpNode.Value.pos.x, this.coordinateLineStyle.Y1, tmpNode.Value.pos.x, (int)(PicScale.VerticalPictureLengh * (1 - this.OriginalPointYPercent * 0.15)), graphicsObject, this.CoordinateLineColor);
            this.DrawString(tmpNode.Value.pos, new CStringStyle(tmpNode.Value.CoordinateStrStyle), tmpNode.Value.str, graphicsObject, this.CoordinateFontColor);
        }
        //<<<<<<<<<<<<<<
        //>>>>>>>>>>>>>>总背景
        protected override void DrawBackGroundContent(Graphics graphicsObject)
        {
            // Base background first, so the axis and ticks are painted over it.
            base.DrawBackGroundContent(graphicsObject);
            #region 画坐标线
            this.DrawLine(this.coordinateLineStyle, graphicsObject);
            #region 画x坐标曲线名字
            // Title placed at 45% of the width and 0.7 × YPercent of the height: 480 × 0.8542 ×
            // 0.7 gives Y = 287.
            CCoordinate pos = new CCoordinate((int)(PicScale.HorizontalPictureLengh * 0.45), (int)(PicScale.VerticalPictureLengh * (this.OriginalPointYPercent * 0.7)));
            this.DrawString(pos, this.PicNameStrStyle, this.PicName, graphicsObject);
            #endregion
            // Tick lists are unset until there is data; the Y unit label is drawn only when X ticks exist.
            if (this.xPointCoordinatePos != null)
            {
                #region 画X坐标
                LinkedListNode<CCoordinatePos> tmpNode = this.xPointCoordinatePos.First;
                while (tmpNode != null)
                {
                    this.DrawCoordinateLine(tmpNode, graphicsObject);
                    tmpNode = tmpNode.Next;
                }
                #endregion
                #region Y单位值
                // Y unit label at 90% of the width plus the style's own horizontal offset.
                pos.x = (int)(PicScale.HorizontalPictureLengh * 0.90) + this.YUnitStrStyle.xAbsOffSet;
                // Negated origin row plus offset, then raised by yCoordinateUnitPercent of the
                // height: with 480, 0.8542, offset 0 and 0.0338 this is −410 + 16 = −394.
                pos.y = -((int)(PicScale.VerticalPictureLengh * OriginalPointYPercent) + this.YUnitStrStyle.YAbsOffSet) + (int)(this.yCoordinateUnitPercent * PicScale.VerticalPictureLengh);
                this.DrawString(pos, this.YUnitStrStyle, this.YCoordinateUnitName, graphicsObject);
                #endregion
            }
            #region 画Y坐标
            if (this.yPointCoordinatePos != null)
            {
                foreach (CCoordinatePos tmpPos in this.yPointCoordinatePos)
                {
                    // Each Y tick becomes a horizontal grid line across the curve area, from the
                    // origin X to the axis end.
                    this.DrawLine(this.originalPoint.X, tmpPos.pos.y, this.coordinateLineStyle.X2, tmpPos.pos.y, graphicsObject, this.CoordinateLineColor);
                    this.DrawString(tmpPos.pos, new CStringStyle(tmpPos.CoordinateStrStyle), tmpPos.str, graphicsObject, this.CoordinateFontColor);
                }
            }
            #endregion
            #region X单位
            pos.x = (int)(PicScale.HorizontalPictureLengh * 0.95);
            // X unit label at 95% of the width, on the origin row shifted by the style's vertical
            // offset.
            pos.y = (int)(PicScale.VerticalPictureLengh * OriginalPointYPercent) + this.XUnitStrStyle.YAbsOffSet;
            this.DrawString(pos, this.XUnitStrStyle, this.XCoordinateUnitName, graphicsObject);
            #endregion
            #endregion
        }
        //<<<<<<<<<<<<<<
        #endregion
        #region 鼠标事件冒泡
        private void C2DPicviewer_Load(object sender, EventArgs e)
        {

        }
        #endregion
        /// <summary>
        /// X坐标刻度的显示精度
        /// </summary>
        public virtual string XCoordinatePrecisionStr { get => this.xCoordinatePrecisionStr; set => this.xCoordinatePrecisionStr = value; }
        /// <summary>
        /// Y坐标刻度的显示精度
        /// </summary>
        [DefaultValue("0.0")]
        public virtual string YCoordinatePrecisionStr { get => this.yCoordinatePrecisionStr; set => this.yCoordinatePrecisionStr = value; }
        /// <summary>
        /// 光标在X坐标的显示精度
        /// </summary>
        [DefaultValue("0.0")]
        public virtual string XCursorPrecisionStr { get => this.xCursorPrecisionStr; set => this.xCursorPrecisionStr = value; }
        /// <summary>
        /// 光标在Y坐标的显示精度
        /// </summary>
        [DefaultValue("0.0")]
        public virtual string YCursorPrecisionStr { get => this.yCursorPrecisionStr; set => this.yCursorPrecisionStr = value; }
        public virtual CLineStyle PicLineStyle { get => this.picLineStyle; set => this.picLineStyle = value; }
        public virtual Color CursorBackGroundColor { get => this.cursorBackGroundColor; set => this.cursorBackGroundColor = value; }
        #region 上下左右缩放的改进
        /// <summary>
        /// Y横坐标上移
        /// </summary>
        public virtual void MakeYBigger()
        {
            // Clamped at 2 and 1. The time subclass overrides this without calling it, so there
            // the Y origin and unit fraction stay fixed.
            this.originalPointYPercent = this.originalPointYPercent + 0.0001 >= 2 ? 2 : this.originalPointYPercent + 0.0001;
            this.yCoordinateUnitPercent = this.yCoordinateUnitPercent + 0.0001 >= 1 ? 1 : this.yCoordinateUnitPercent + 0.0001;
        }
        /// <summary>
        /// Y横坐标下移
        /// </summary>
        public virtual void MakeYSmaller()
        {
            // Floors are −0.2 for the origin fraction and 0 for the unit fraction.
            this.originalPointYPercent = this.originalPointYPercent - 0.0001 <= -0.2 ? -0.2 : this.originalPointYPercent - 0.0001;
            this.yCoordinateUnitPercent = this.yCoordinateUnitPercent - 0.0001 <= 0 ? 0 : this.yCoordinateUnitPercent - 0.0001;
        }
        #endregion
        #region 为左键菜单留的接口
        #region 光标操作
        /// <summary>
        /// These mode setters only change MouseType. The time subclass's MouseMove and MouseDown
        /// handlers act on Cursor and AreaScale, and its MouseDown also calls the None hook for the
        /// None mode.
        /// </summary>
        public virtual void AddCursorClicked()
        {
            this.leftMousePurpose.MouseType = ELeftMouseType.Cursor;
        }
        #endregion
        #region 倍频变换
        public virtual void BeiPinClicked()
        {
            this.leftMousePurpose.MouseType = ELeftMouseType.BeiPinMul;
        }
        #endregion
        #region 希尔伯特变换
        public virtual void XiHuaClicked()
        {
            this.leftMousePurpose.MouseType = ELeftMouseType.XiHuaChange;
        }
        #endregion
        #region 区域操作
        public virtual void AreaScaleClicked()
        {
            this.leftMousePurpose.MouseType = ELeftMouseType.AreaScale;
        }
        #endregion
        #region 区域压缩
        public virtual void ZBiggerClicked()
        {
            this.leftMousePurpose.MouseType = ELeftMouseType.BigSignal;
        }
        #endregion
        #region 区域拉伸
        public virtual void ZSmallerClicked()
        {
            this.leftMousePurpose.MouseType = ELeftMouseType.SmallSignal;
        }
        #endregion
        /// <summary>
        /// Returns true for any point.
        /// </summary>
        protected virtual bool drawRctContaints(Point pt)
        {
            return true;
        }
        #endregion
        #region 光标操作
        public CDrawPointStyle CursorPointStyle { get => this.cursorPointStyle; set => this.cursorPointStyle = value; }
        #endregion
        /// <summary>
        /// Flipping this changes only the flag; the points are remapped the next time CalPoint
        /// runs.
        /// </summary>
        public virtual void XLogViewClicked()
        {
            this.BXLogViewed = !this.BXLogViewed;            
        }
        #region 鼠标属性
        public ELeftMousePurpose LeftMousePurpose { get => this.leftMousePurpose; set => this.leftMousePurpose = value; }
        #endregion
        #region 图象属性
        /// <summary>
        /// 两个x坐标是否对数化
        /// </summary>
        public bool BXLogViewed { get => this.bIsLogCoordinate; set => this.bIsLogCoordinate = value; }
        #endregion
    }
    #endregion
    #region 自变量为xTime的形式
    /// <summary>
    /// Plots a time series. X values are DateTime ticks, Y values are doubles, and all pixel
    /// mapping goes through xValuePerPixel and yValuePerPixel.
    /// </summary>
    public class C2DPicViewerXTime : C2DPicviewer
    {
        private IContainer components;
        /// <summary>
        /// The Original fields keep the data extents set by AutomateScaleXY. The other four are the
        /// view being drawn, which the zoom methods and the area zoom change.
        /// </summary>
        protected DateTime xMaxOriginal;
        protected DateTime xMinOriginal;
        protected DateTime xMax;
        protected DateTime xMin;
        protected double yMax;
        protected double yMin;
        protected double yMaxOriginal;
        protected double yMinOriginal;

        /// <summary>
        /// Private copies made by AddPoints. pts runs parallel to them and holds each sample's
        /// pixel position; arrLen is the sample count.
        /// </summary>
        protected DateTime[] xArr;
        protected double[] yArr;
        protected Point[] pts;
        protected int arrLen;

        /// <summary>
        /// Ticks per pixel and Y units (or log10 units) per pixel, rebuilt by each CalPoint. Area
        /// zoom and the cursor readout use them to turn pixels back into values.
        /// </summary>
        protected double xValuePerPixel;
        protected double yValuePerPixel;

        protected bool bLeftMouseClicked = false;
        /// <summary>
        /// Press location, compared in MouseClick to tell a plain click from a drag.
        /// </summary>
        protected Point leftMouseClickPos;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.SuspendLayout();
            // 
            // C2DPicViewerXTime
            // 
            this.BackColor = System.Drawing.Color.Gray;
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.C2DPicViewerXTime_MouseMove);
            this.MouseHover += new System.EventHandler(this.C2DPicViewerXTime_MouseHover);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.C2DPicViewerXTime_MouseClick);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.C2DPicViewerXTime_Paint);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.C2DPicViewerXTime_MouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.C2DPicViewerXTime_MouseUp);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// The base constructor has already set the viewer flags by the time the designer setup
        /// attaches the mouse and Paint handlers.
        /// </summary>
        public C2DPicViewerXTime():base()
        {
            InitializeComponent();
        }
        #region 横坐标自定义时间计算
        /// <summary>
        /// 初始最大X坐标
        /// </summary>
        public virtual DateTime XMaxOriginal { get => this.xMaxOriginal; set => this.xMaxOriginal = value; }
        /// <summary>
        /// 初始最小X坐标
        /// </summary>
        public virtual DateTime XMinOriginal { get => this.xMinOriginal; set => this.xMinOriginal = value; }
        /// <summary>
        /// 界面最大X坐标
        /// </summary>
        public virtual DateTime XMax { get => this.xMax; set => this.xMax = value; }
        /// <summary>
        /// 界面最小X坐标
        /// </summary>
        public virtual DateTime XMin { get => this.xMin; set => this.xMin = value; }
        /// <summary>
        /// 界面最大Y坐标
        /// </summary>
        public virtual double YMax { get => this.yMax; set => this.yMax = value; }
        /// <summary>
        /// 界面最小Y坐标
        /// </summary>
        public virtual double YMin { get => this.yMin; set => this.yMin = value; }
        /// <summary>
        /// 初始最大Y坐标
        /// </summary>
        public virtual double YMaxOriginal { get => this.yMaxOriginal; set => this.yMaxOriginal = value; }
        /// <summary>
        /// 初始最小Y坐标
        /// </summary>
        public virtual double YMinOriginal { get => this.yMinOriginal; set => this.yMinOriginal = value; }
        #endregion
        #region 缩放滚轮改进
        /// <summary>
        /// 添加曲线数据点
        /// </summary>
        public virtual void AddPoints(int arrLen, DateTime[] xArr, double[] yArr)
        {
            // Only the first arrLen entries are copied, so later changes to the caller's arrays
            // are not seen. Array.Copy throws if either source is shorter than arrLen.
            this.arrLen = arrLen;
            this.xArr = new DateTime[arrLen];
            this.yArr = new double[arrLen];
            // Allocated here at the sample count so CalPoint can fill it in place.
            this.pts = new Point[arrLen];
            Array.Copy(xArr, this.xArr, arrLen);
            Array.Copy(yArr, this.yArr, arrLen);
            // Ranges are reset from the new data, which also recomputes the pixels.
            AutomateScaleXY();
        }
        /// <summary>
        /// Fits the ranges to the data, then applies one zoom step on each axis. Each step calls
        /// CalPoint, so the points are mapped on return. It does nothing with no data.
        /// </summary>
        public virtual void AutomateScaleXY()
        {
            if (this.xArr == null || this.arrLen <= 0)
            {
                return;
            }
            // Only the first and last samples set the X range, so the samples must be in ascending
            // time order for the range to cover them.
            this.XMin = this.xArr[0];
            this.XMax = this.xArr[this.arrLen - 1];
            // The range starts inverted so the first sample replaces both bounds.
            this.YMax = Double.MinValue;
            this.YMin = Double.MaxValue;
            for (int i = 0; i < this.arrLen; i++)
            {
                this.YMax = Math.Max(this.yArr[i], this.YMax);
                this.YMin = Math.Min(this.yArr[i], this.YMin);
            }
            // The data extents are saved before zooming. Later zoom steps and resets measure from
            // these.
            this.xMinOriginal = this.XMin;
            this.xMaxOriginal = this.XMax;
            this.yMinOriginal = this.YMin;
            this.yMaxOriginal = this.YMax;
            // With a non-flat Y range, the X span becomes 0.9 of itself minus 0.0001 of the
            // original, centred: a 3600 s span becomes 3239.64 s. The Y range is then pulled in by
            // 0.0001 of its span at each end. With flat Y data, X is reset to the full original
            // range.
            MakeXBigger();
            MakeYBigger();
        }
        /// <summary>
        /// Rebuilds pts and both tick lists from the current ranges, originalPoint and
        /// coordinateLineStyle, so CalBackGround's values must be current. It does nothing without
        /// PicScale or samples.
        /// </summary>
        public override void CalPoint()
        {
            base.CalPoint();
            if (this.PicScale != null && this.arrLen > 0)
            {
                // With a 1000 px width, XCoordinateLinePercent 0.9 and a 1-hour span (36e9 ticks),
                // that is 40e6 ticks per pixel. An empty span (one point, or equal min and max)
                // gives 0, taken as 1 so those points sit on the origin or the axis row.
                this.xValuePerPixel = (this.XMax.Ticks - this.XMin.Ticks) * 1.0 / (PicScale.HorizontalPictureLengh * this.XCoordinateLinePercent);
                // 对数坐标从log10|YMin|量起，YMin为0时从最小的非0绝对值量起
                double logMin = Math.Log10(this.YMin != 0 ? Math.Abs(this.YMin) : this.yArr.Take(this.arrLen).Where(v => v != 0).Select(v => Math.Abs(v)).DefaultIfEmpty(1).Min());
                // 对数坐标下每像素的Y值也按对数计
                this.yValuePerPixel = (this.BXLogViewed ? Math.Log10(Math.Abs(this.YMax)) - logMin : this.YMax - this.YMin) * 1.0 / (PicScale.VerticalPictureLengh * this.YCoordinateLinePercent);
                this.xValuePerPixel = this.xValuePerPixel == 0 ? 1 : this.xValuePerPixel;
                this.yValuePerPixel = this.yValuePerPixel == 0 ? 1 : this.yValuePerPixel;
                for (int i = 0; i < this.arrLen; i++)
                {
                    // Offset from XMin in ticks, divided by ticks per pixel, plus the origin. At
                    // 40e6 ticks per px, a sample 30 minutes in (18e9 ticks) lands at 450 + 50 =
                    // 500.
                    this.pts[i].X = (int)((this.xArr[i].Ticks - this.XMin.Ticks) / this.xValuePerPixel + this.originalPoint.X);
                    // Log example: logMin 0, YMax 1000 and 384 px give 3/384 per px, so Y = 10
                    // lands at 410 − 128 = 282.
                    if (this.BXLogViewed)
                    {
                        // Log mode measures from logMin; a zero Y value sits on the axis row.
                        this.pts[i].Y = (int)(this.originalPoint.Y - ((this.yArr[i] == 0 ? logMin : Math.Log10(Math.Abs(this.yArr[i]))) - logMin) / this.yValuePerPixel);
                    }
                    else
                    {
                        // Linear example: YMin 0, YMax 100 and a 384 px height (480 × 0.8) give
                        // 0.2604 per px, so Y = 50 lands at 410 − 192 = 218.
                        this.pts[i].Y = (int)(this.originalPoint.Y - (this.yArr[i] - this.YMin) / this.yValuePerPixel);
                    }
                }
                #region 刻度
                // X、Y轴各等分4段，刻度值由像素换算回数据，按刻度精度显示
                this.xPointCoordinatePos = new LinkedList<CCoordinatePos>();
                this.yPointCoordinatePos = new LinkedList<CCoordinatePos>();
                // Axis length in pixels from the origin to the axis end. yLength is the height
                // that the Y range is spread over.
                int xLength = this.coordinateLineStyle.X2 - this.originalPoint.X;
                int yLength = (int)(PicScale.VerticalPictureLengh * this.YCoordinateLinePercent);
                for (int i = 0; i <= 4; i++)
                {
                    CCoordinatePos xPos = new CCoordinatePos();
                    // X ticks sit at quarter steps along the axis, on the lower frame row.
                    xPos.pos = new CCoordinate(this.originalPoint.X + xLength * i / 4, this.picLineStyle.Y1);
                    // The step in pixels is integer arithmetic before it is scaled: an axis of 670
                    // px gives 167 px for i = 1, then 167 × ticks per px is added to XMin.
                    xPos.str = precisionStr2Format(new DateTime((long)(this.XMin.Ticks + xLength * i / 4 * this.xValuePerPixel)), this.XCoordinatePrecisionStr);
                    xPos.CoordinateStrStyle = this.coordinateStrStyle;
                    this.xPointCoordinatePos.AddLast(xPos);
                    CCoordinatePos yPos = new CCoordinatePos();
                    // Y tick labels start at x = 0. Each tick sits a quarter of yLength higher
                    // than the one before, counting up from the axis row.
                    yPos.pos = new CCoordinate(0, this.originalPoint.Y - yLength * i / 4);
                    double yValue = yLength * i / 4 * this.yValuePerPixel;
                    // In log mode the label is the power of ten: with logMin 0 and 3/384 per px,
                    // the top tick (384 px) reads 10^3 = 1000.
                    yPos.str = precisionStr2Format(this.BXLogViewed ? Math.Pow(10, logMin + yValue) : this.YMin + yValue, this.YCoordinatePrecisionStr);
                    yPos.CoordinateStrStyle = this.coordinateStrStyle;
                    this.yPointCoordinatePos.AddLast(yPos);
                }
                #endregion
            }
        }
        /// <summary>
        /// Base content first, then the polyline through every mapped point, drawn with
        /// picLineStyle.
        /// </summary>
        protected override void DrawContent(Graphics graphicsObject)
        {
            base.DrawContent(graphicsObject);
            if (this.pts != null && this.arrLen > 0)
            {
                this.DrawLines(this.pts, this.picLineStyle, graphicsObject);
            }
        }
        /// <summary>
        /// X横坐标变宽
        /// </summary>
        public override void MakeXBigger()
        {
            base.MakeXBigger();
            // A flat Y range sends X back to the full original range instead of zooming.
            if (this.YMax - this.YMin == 0)
            {
                this.XMax = xMaxOriginal;
                this.XMin = xMinOriginal;
            }
            else
            {
                // New span = xCoordinateLinePercent × current span − 0.0001 × original span: 3600
                // s becomes 3240 − 0.36 = 3239.64 s.
                double xCoordinateLineLengh = this.xCoordinateLinePercent * (XMax.Ticks - xMin.Ticks);
                xCoordinateLineLengh -= (XMaxOriginal.Ticks - XMinOriginal.Ticks) * 0.0001;
                // Floor of 10 ticks, so the span stays positive.
                if (xCoordinateLineLengh <= 0)
                {
                    xCoordinateLineLengh = 10;
                }
                // The centre is kept, so the zoom closes in on the middle of the current view.
                double centerCoordinate = this.xMin.Ticks + (this.xMax.Ticks - this.xMin.Ticks) / 2;
                this.xMax = new DateTime((long)(centerCoordinate + xCoordinateLineLengh / 2));
                this.xMin = new DateTime((long)(centerCoordinate - xCoordinateLineLengh / 2));
            }
            this.CalPoint();
        }
        /// <summary>
        /// X横坐标变窄
        /// </summary>
        public override void MakeXSmaller()
        {
            base.MakeXSmaller();
            if (this.YMax - this.YMin == 0)
            {
                this.xMax = xMaxOriginal;
                this.xMin = xMinOriginal;
            }
            else
            {
                // Widens to span/0.9 plus 0.0001 of the original span, about undoing one MakeXBigger step.
                double xCoordinateLineLengh = (xMax.Ticks - xMin.Ticks) / this.xCoordinateLinePercent;
                xCoordinateLineLengh += (xMaxOriginal.Ticks - xMinOriginal.Ticks) * 0.0001;
                // The centre is kept, as in MakeXBigger, so the view widens evenly on both sides.
                double centerCoordinate = this.xMin.Ticks + (this.xMax.Ticks - this.xMin.Ticks) / 2;
                this.xMax = new DateTime((long)(centerCoordinate + xCoordinateLineLengh / 2));
                this.xMin = new DateTime((long)(centerCoordinate - xCoordinateLineLengh / 2));
            }
            // Points and ticks are remapped to the new range.
            this.CalPoint();
        }
        /// <summary>
        /// X坐标移回预设的位置
        /// </summary>
        public override void DrawOriginal()
        {
            // Base resets the X origin fraction. A flat Y range sends X back to the raw data
            // extents.
            base.DrawOriginal();
            if (this.YMax - this.YMin == 0)
            {
                this.xMax = xMaxOriginal;
                this.xMin = xMinOriginal;
            }
            else
            {
                // Span becomes original/percent (1/0.9 of the data span), so the data fills the
                // axis line, centred on the data.
                double xCoordinateLineLengh = (xMaxOriginal.Ticks - xMinOriginal.Ticks) / this.XCoordinateLinePercent;
                // Centre of the original data, not of the current view, so any panning is undone.
                double centerCoordinate = this.xMinOriginal.Ticks + (this.xMaxOriginal.Ticks - this.xMinOriginal.Ticks) / 2;
                this.xMax = new DateTime((long)(centerCoordinate + xCoordinateLineLengh / 2));
                this.xMin = new DateTime((long)(centerCoordinate - xCoordinateLineLengh / 2));
            }
            this.CalPoint();
        }
        /// <summary>
        /// Y纵坐标变高
        /// </summary>
        public override void MakeYBigger()
        {
            // Does not call the base method, so the Y origin fraction and unit fraction stay
            // fixed. Only the value range changes.
            if (this.yMax - this.yMin == 0)
            {
                this.yMax = yMaxOriginal;
                this.yMin = yMinOriginal;
            }
            else
            {
                // Each end moves in by 0.0001 of the original span: a 0..100 range becomes
                // 0.01..99.99.
                this.yMax -= (this.yMaxOriginal - this.yMinOriginal) * 0.0001;
                this.yMin += (this.yMaxOriginal - this.yMinOriginal) * 0.0001;
            }
            this.CalPoint();
        }
        /// <summary>
        /// Y纵坐标变矮
        /// </summary>
        public override void MakeYSmaller()
        {
            if (this.yMax - this.yMin == 0)
            {
                this.yMax = yMaxOriginal;
                this.yMin = yMinOriginal;
            }
            else
            {
                // Each end moves out by 0.0001 of the original span: a 0..100 range becomes
                // −0.01..100.01.
                this.yMax += (this.yMaxOriginal - this.yMinOriginal) * 0.0001;
                this.yMin -= (this.yMaxOriginal - this.yMinOriginal) * 0.0001;
            }
            this.CalPoint();
        }
        #endregion

        #region 鼠标动作
        /// <summary>
        /// Empty hooks. Subclasses override them for moves in any other mode and for right-button
        /// presses.
        /// </summary>
        protected virtual void None_MouseMove(object sender, MouseEventArgs e)
        {

        }
        protected virtual void RightMouseDown(object sender, MouseEventArgs e)
        {

        }
        #endregion
        #region 鼠标光标
        /// <summary>
        /// In AreaScale mode moves grow the selection box. In Cursor mode each move triggers a
        /// repaint so Paint redraws the readout. All other modes go to the None hook.
        /// </summary>
        private void C2DPicViewerXTime_MouseMove(object sender, MouseEventArgs e)
        {
            switch (this.leftMousePurpose.MouseType)
            {
                case ELeftMouseType.AreaScale:
                    this.AreaScale_LeftMouseMove(sender, e);
                    break;
                case ELeftMouseType.Cursor:
                    // Paint画光标
                    this.pictureView.Invalidate();
                    break;
                default:
                    this.None_MouseMove(sender, e);
                    break;
            }
        }
        #endregion
        private void C2DPicViewerXTime_MouseHover(object sender, EventArgs e)
        {
        }

        #region 左键操作冒泡
        #region 区域放大
        /// <summary>
        /// Zooms both axes to the dragged box, using the scale in force before the zoom. A release
        /// at the press point, or outside rctPic, leaves the ranges unchanged.
        /// </summary>
        protected virtual void AreaScale_LeftMouseUp(object sender, MouseEventArgs e)
        {
            if (this.leftMousePurpose.rctSelectFromMouseDown.Left == e.X && this.leftMousePurpose.rctSelectFromMouseDown.Top == e.Y)
            {
                return;
            }
            if (this.rctPic.Contains(e.X, e.Y))
            {
                // Selection top and bottom are turned into Y values from the picture bottom, using
                // the scale in force before the zoom; a box dragged up or left has its edges swapped.
                this.yMax = this.YMin + (this.rctPic.Bottom - Math.Min(this.leftMousePurpose.rctSelectFromMouseDown.Top, this.leftMousePurpose.rctSelectFromMouseDown.Bottom)) * this.yValuePerPixel;
                // Must come after the yMax line: both read the old YMin, and this line would
                // otherwise use the new one.
                this.yMin = this.YMin + (this.rctPic.Bottom - Math.Max(this.leftMousePurpose.rctSelectFromMouseDown.Top, this.leftMousePurpose.rctSelectFromMouseDown.Bottom)) * this.yValuePerPixel;

                // Offsets from rctPic.Left are converted with the old scale: with Left 50 and 40e6
                // ticks per px, a drag from 150 to 250 gives XMax = XMin + 200 px and XMin = XMin
                // + 100 px. XMax must be set first because both read the old XMin.
                this.XMax = new DateTime((long)(this.XMin.Ticks + (Math.Max(e.X, this.leftMousePurpose.rctSelectFromMouseDown.Left) - this.rctPic.Left) * this.xValuePerPixel));
                this.XMin = new DateTime((long)(this.XMin.Ticks + (Math.Min(e.X, this.leftMousePurpose.rctSelectFromMouseDown.Left) - this.rctPic.Left) * this.xValuePerPixel));
                this.CalPoint();
            }
            // Repaints the old box area, and clearing IsMouseDown stops Paint from drawing the box
            // again.
            this.PictureBox.Invalidate(this.leftMousePurpose.rctSelectFromMouseDown);
            this.leftMousePurpose.IsMouseDown = false;
        }
        #endregion
        #region 左键菜单显示
        /// <summary>
        /// Built once on first use. It belongs to components, so it is disposed with the control.
        /// </summary>
        private ContextMenuStrip leftMenu;
        private void C2DPicViewerXTime_MouseClick(object sender, MouseEventArgs e)
        {
            // 左键在按下处抬起才弹出菜单，拖动（区域放大）不弹
            if (e.Button != MouseButtons.Left || e.Location != this.leftMouseClickPos)
            {
                return;
            }
            if (this.leftMenu == null)
            {
                this.leftMenu = new ContextMenuStrip(this.components);
                this.leftMenu.Items.Add("光标操作", null, (s, a) => this.AddCursorClicked());
                this.leftMenu.Items.Add("区域放大", null, (s, a) => this.AreaScaleClicked());
                // Toggles log mode and requests a repaint.
                this.leftMenu.Items.Add("对数坐标", null, (s, a) => { this.XLogViewClicked(); this.Invalidate(); });
            }
            // The menu opens at the click point in control coordinates.
            this.leftMenu.Show(this, e.Location);
        }
        #endregion
        #endregion
        #region 画辅助光标操作
        /// <summary>
        /// Draws overlays on top of the plot: the area-zoom box while dragging, and in Cursor mode
        /// a horizontal line, marker and two value strings at the sample nearest the mouse.
        /// </summary>
        private void C2DPicViewerXTime_Paint(object sender, PaintEventArgs e)
        {
            #region 画一些光标提示操作
            Graphics tmpGraphicsObject = e.Graphics;
            if (this.PicScale != null)
            {
                if (this.leftMousePurpose.IsMouseDown)
                {
                    tmpGraphicsObject.DrawRectangle(this.leftMousePurpose.PenMouseSelect, this.leftMousePurpose.rctSelectFromMouseDown);
                }
                if (this.xArr != null && this.yArr != null)
                {
                    #region 光标操作
                    if (this.LeftMousePurpose.MouseType == ELeftMouseType.Cursor)
                    {
                        if (this.pts != null && this.xArr != null)
                        {
                            // No readout is drawn while the mouse sits at (0, 0) or outside the
                            // curve area.
                            if (this.pictureView.MousePosition != new Point(0, 0) && this.rctPic.Contains(this.pictureView.MousePosition))
                            {
                                bool b = false;
                                int index = 0;
                                // Picks the first sample whose pixel X is at or right of the
                                // mouse. This relies on pts rising in X, as time-ordered samples
                                // do. Past the last sample nothing is found and nothing is drawn.
                                for (int i = 0; i < this.pts.Length; i++)
                                {
                                    if (this.pts[i].X >= this.pictureView.MousePosition.X)
                                    {
                                        b = true;
                                        index = i;
                                        break;
                                    }
                                }
                                if (b)
                                {
                                    // Offsets are cleared so both strings are drawn right at the
                                    // sample point.
                                    this.cursorStrStyle.xOffSet = 0;
                                    this.cursorStrStyle.yOffSet = 0;
                                    this.CursorLineStyle.X1 = this.originalPoint.X;
                                    // The line runs from the origin to 4% of the picture width
                                    // short of plotViewRct's right edge, at the sample's height.
                                    this.CursorLineStyle.X2 = (int)(this.plotViewRct.Right - this.PicScale.HorizontalPictureLengh * 0.04);
                                    this.CursorLineStyle.Y1 = this.CursorLineStyle.Y2 = this.pts[index].Y;
                                    this.DrawLine(this.CursorLineStyle, tmpGraphicsObject);
                                    this.DrawPoint(new CDrawPointStyle(new CCoordinate(new Point(this.pts[index].X, this.pts[index].Y)), this.CursorPointStyle), tmpGraphicsObject);
                                    // The time is rebuilt from the sample's pixel X, so it is
                                    // exact only to one pixel's worth of ticks. The Y string uses
                                    // the stored sample value itself.
                                    DateTime tm = new DateTime((long)(this.XMin.Ticks + (this.pts[index].X - this.rctPic.Left) * this.xValuePerPixel));
                                    // Both strings use the same point and style, so they are drawn
                                    // at the same spot.
                                    this.DrawString(precisionStr2Format(tm, this.XCursorPrecisionStr), this.pts[index], this.CursorStrStyle, tmpGraphicsObject);
                                    this.DrawString(precisionStr2Format(this.yArr[index], this.YCursorPrecisionStr), this.pts[index], this.CursorStrStyle, tmpGraphicsObject);
                                }
                            }
                        }
                    }
                    #endregion
                }
            }
            #endregion
        }
        #region 鼠标事件冒泡
        protected virtual void None_LeftMouseDown(object sender, MouseEventArgs e)
        {

        }
        #region 区域放大
        /// <summary>
        /// Starts the box at the press point. A press outside rctPic clears the down flag, so no
        /// box is drawn and no zoom follows.
        /// </summary>
        protected virtual void AreaScale_LeftMouseDown(object sender, MouseEventArgs e)
        {
            this.leftMousePurpose.IsMouseDown = true;
            this.leftMousePurpose.rctSelectFromMouseDown.Location = e.Location;
            if (!this.rctPic.Contains(e.Location))
            {
                this.leftMousePurpose.IsMouseDown = false;
            }
        }
        protected virtual void AreaScale_LeftMouseMove(object sender, MouseEventArgs e)
        {
            // Leaving the curve area cancels the drag, so the release does not zoom.
            if (!this.rctPic.Contains(e.Location))
            {
                this.leftMousePurpose.IsMouseDown = false;
            }
            if (this.LeftMousePurpose.IsMouseDown)
            {
                // Width and height go negative when the drag runs left or up.
                // AreaScale_LeftMouseUp orders the edges with Min and Max.
                this.leftMousePurpose.rctSelectFromMouseDown.Width = e.X - this.leftMousePurpose.rctSelectFromMouseDown.Left + 1;
                this.leftMousePurpose.rctSelectFromMouseDown.Height = e.Y - this.leftMousePurpose.rctSelectFromMouseDown.Top;
                this.pictureView.Invalidate();
            }
        }
        #endregion
        /// <summary>
        /// A right press goes only to the RightMouseDown hook. A left press records its position
        /// for the click test, then starts an area drag or calls the None hook, depending on the
        /// mode.
        /// </summary>
        private void C2DPicViewerXTime_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                this.RightMouseDown(sender, e);
                return;
            }
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            this.bLeftMouseClicked = true;
            this.leftMouseClickPos = e.Location;
            if (this.leftMousePurpose.MouseType == ELeftMouseType.AreaScale)
            {
                this.AreaScale_LeftMouseDown(sender, e);
            }
            else if (this.leftMousePurpose.MouseType == ELeftMouseType.None)
            {
                this.None_LeftMouseDown(sender, e);
            }
        }
        /// <summary>
        /// Only a left release is handled here. Other buttons leave the state unchanged.
        /// </summary>
        private void C2DPicViewerXTime_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            this.bLeftMouseClicked = false;
            // 选框在按下处之外开始或已拖出曲线区时不放大
            if (this.leftMousePurpose.MouseType == ELeftMouseType.AreaScale && this.leftMousePurpose.IsMouseDown)
            {
                // The ranges have already been recomputed inside the call.
                this.AreaScale_LeftMouseUp(sender, e);
                // 范围变了，整图重画
                this.pictureView.Invalidate();
            }
        }
        #endregion 
        #endregion
    }
    #endregion
    #region 画趋势图
    /// <summary>
    /// Behaves exactly like C2DPicViewerXTime, apart from its own component container.
    /// </summary>
    public class CQuShiTu : C2DPicViewerXTime
    {
        private IContainer components;
        public CQuShiTu() : base()
        {
            InitializeComponent();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
    #endregion 
}
