/*
 * Provides the chart controls' base class, with a fixed recalculate-then-draw paint order and
 * helpers for drawing lines, text and points. It also formats numbers and times from precision
 * strings with the invariant culture. Subclasses override the four steps, and they can rely on
 * sizes and points being fresh whenever their draw methods run. The mouse position is tracked for
 * overlays drawn in Paint handlers.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace pictureView
{
    /// <summary>
    /// 鼠标滚轮的作用
    /// </summary>
    public enum MouseWheelBehaviourEnum
    {
        BufferChanger
    }
    /// <summary>
    /// 画图区的像素尺寸，由CalBackGround按控件客户区计算
    /// </summary>
    public class CPicScale
    {
        /// <summary>
        /// Both sizes are set from ClientSize by CalBackGround.
        /// </summary>
        public int HorizontalPictureLengh;
        public int VerticalPictureLengh;
    }
    #region 所有图的绘图基类
    /// <summary>
    /// 图形控件的基类：每次重绘先计算 CalBackGround → CalPoint，再画 DrawBackGroundContent → DrawContent，
    /// 然后引发Paint事件，子类在其上画光标等提示。图直接画在控件自身上。
    /// </summary>
    public abstract class CPicViewerBackGround : UserControl
    {
        #region 画图区
        /// <summary>
        /// 整个画图区（客户区）
        /// </summary>
        protected Rectangle plotViewRct;
        /// <summary>
        /// 曲线所在的区域，鼠标的光标和区域操作只在其中有效；基类取整个客户区
        /// </summary>
        protected Rectangle rctPic;
        /// <summary>
        /// Stays null until the first CalBackGround, which runs on the first paint.
        /// </summary>
        public CPicScale PicScale { get; protected set; }
        public bool AllowCursor { get; set; }
        public bool UseDrawRct { get; set; }
        public bool UseDragView { get; set; }
        public MouseWheelBehaviourEnum MouseWheelBehaviour { get; set; }
        /// <summary>
        /// 画图的控件（本控件自身）
        /// </summary>
        public Control PictureBox { get { return this; } }
        protected CPicViewerBackGround pictureView { get { return this; } }
        /// <summary>
        /// 鼠标在画图区的最后位置（客户区坐标），鼠标离开后为(0,0)
        /// </summary>
        public new Point MousePosition { get; private set; }
        #endregion
        protected CPicViewerBackGround()
        {
            // The whole chart is redrawn on every paint, so double buffering prevents flicker.
            this.DoubleBuffered = true;
            // A resize repaints the whole client area, so CalBackGround picks up the new size.
            this.ResizeRedraw = true;
        }
        #region 绘图流程
        /// <summary>
        /// 按当前客户区计算画图区
        /// </summary>
        public virtual void CalBackGround()
        {
            this.PicScale = new CPicScale { HorizontalPictureLengh = this.ClientSize.Width, VerticalPictureLengh = this.ClientSize.Height };
            // Both rectangles are reset on every call. A subclass that narrows rctPic must do so
            // after calling this method.
            this.plotViewRct = this.rctPic = this.ClientRectangle;
        }
        protected virtual void DrawBackGroundContent(Graphics graphicsObject)
        {
        }
        /// <summary>
        /// 把数据换算成屏幕点
        /// </summary>
        public virtual void CalPoint()
        {
        }
        protected virtual void DrawContent(Graphics graphicsObject)
        {
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // 刻度随数据范围在CalPoint中算出，所以两步计算都在画背景之前
            this.CalBackGround();
            this.CalPoint();
            this.DrawBackGroundContent(e.Graphics);
            this.DrawContent(e.Graphics);
            // The base class raises Paint last, so handlers draw over the chart.
            base.OnPaint(e);
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            this.MousePosition = e.Location;
            base.OnMouseMove(e);
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            this.MousePosition = Point.Empty;
            base.OnMouseLeave(e);
        }
        #endregion
        #region 画线、字、点
        protected void DrawLine(CLineStyle lineStyle, Graphics graphicsObject)
        {
            // A new Pen is made for each call and released by using, with width and dash taken
            // from the style.
            using (Pen pen = new Pen(lineStyle.Color, lineStyle.Width) { DashStyle = lineStyle.Style })
            {
                graphicsObject.DrawLine(pen, lineStyle.X1, lineStyle.Y1, lineStyle.X2, lineStyle.Y2);
            }
        }
        protected void DrawLine(int x1, int y1, int x2, int y2, Graphics graphicsObject, Color color)
        {
            using (Pen pen = new Pen(color))
            {
                graphicsObject.DrawLine(pen, x1, y1, x2, y2);
            }
        }
        /// <summary>
        /// 折线；少于两个点时不画
        /// </summary>
        protected void DrawLines(Point[] pts, CLineStyle lineStyle, Graphics graphicsObject)
        {
            // GDI+ DrawLines needs at least two points, so shorter arrays are skipped.
            if (pts.Length < 2)
            {
                return;
            }
            using (Pen pen = new Pen(lineStyle.Color, lineStyle.Width) { DashStyle = lineStyle.Style })
            {
                graphicsObject.DrawLines(pen, pts);
            }
        }
        /// <summary>
        /// 在pos加上样式偏移处写字
        /// </summary>
        protected void DrawString(CCoordinate pos, CStringStyle strStyle, string str, Graphics graphicsObject, Color color)
        {
            // The hint is set on the caller's Graphics and is never restored, so later text on
            // that Graphics uses it too.
            graphicsObject.TextRenderingHint = strStyle.TextRenderingHint;
            using (SolidBrush brush = new SolidBrush(color))
            {
                graphicsObject.DrawString(str, strStyle.Font, brush, pos.x + strStyle.xOffSet, pos.y + strStyle.yOffSet);
            }
        }
        protected void DrawString(CCoordinate pos, CStringStyle strStyle, string str, Graphics graphicsObject)
        {
            this.DrawString(pos, strStyle, str, graphicsObject, strStyle.Color);
        }
        /// <summary>
        /// 在pt处逐行写字：写完后样式的yOffSet移到下一行，同一样式接着写的字排在下面
        /// </summary>
        protected void DrawString(string str, Point pt, CStringStyle strStyle, Graphics graphicsObject)
        {
            this.DrawString(new CCoordinate(pt), strStyle, str, graphicsObject);
            // This changes the shared style object. With a font height of 12 and a lineSpace of 2,
            // each call moves the next line down 14 pixels, so callers must reset yOffSet or later
            // text keeps drifting downward.
            strStyle.yOffSet += (int)(strStyle.Font.GetHeight(graphicsObject) + strStyle.lineSpace);
        }
        protected void DrawPoint(CDrawPointStyle pointStyle, Graphics graphicsObject)
        {
            int halfWidth = pointStyle.HalfWidth;
            // The shape is a square box of side 2·halfWidth centred on pos: a halfWidth of 3 gives
            // a 6x6 box starting at pos - 3.
            Rectangle rct = new Rectangle(pointStyle.pos.x - halfWidth, pointStyle.pos.y - halfWidth, 2 * halfWidth, 2 * halfWidth);
            using (SolidBrush brush = new SolidBrush(pointStyle.ColorIn))
            using (Pen pen = new Pen(pointStyle.Color))
            {
                // Any type other than Square is drawn as a circle. The fill comes before the
                // outline, so the outline stays visible.
                if (pointStyle.DrawPointType == EDrawPointType.Square)
                {
                    graphicsObject.FillRectangle(brush, rct);
                    graphicsObject.DrawRectangle(pen, rct);
                }
                else
                {
                    graphicsObject.FillEllipse(brush, rct);
                    graphicsObject.DrawEllipse(pen, rct);
                }
            }
        }
        #endregion
        #region 精度串
        /// <summary>
        /// 按精度串（如"0.00"）格式化数值
        /// </summary>
        protected string precisionStr2Format(double value, string precisionStr)
        {
            // The invariant culture always makes '.' the decimal point, whatever the machine's
            // settings.
            return value.ToString(precisionStr, CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// 时间按精度串的小数位数显示秒的小数，如"0.0"显示为 HH:mm:ss.f；含字母的串直接作时间格式
        /// </summary>
        protected string precisionStr2Format(DateTime value, string precisionStr)
        {
            // Trim strips 0, '.' and '#' from both ends. Anything left, such as letters in
            // "HH:mm", means the string is used as a time format.
            if (precisionStr.Trim('0', '.', '#').Length > 0)
            {
                return value.ToString(precisionStr, CultureInfo.InvariantCulture);
            }
            // "0.00" gives 2, which yields "HH:mm:ss.ff". An empty string or "0" has no dot, which
            // yields "HH:mm:ss". The cap is 7 because DateTime formats allow at most seven f's.
            int decimals = precisionStr.IndexOf('.') < 0 ? 0 : Math.Min(7, precisionStr.Length - precisionStr.IndexOf('.') - 1);
            return value.ToString(decimals == 0 ? "HH:mm:ss" : "HH:mm:ss." + new string('f', decimals), CultureInfo.InvariantCulture);
        }
        #endregion
    }
    #endregion
}
