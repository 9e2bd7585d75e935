/*
 * Draws data curves with separate visibility switches for the first two, an optional vertical
 * cursor line with each curve's reading beside it, and a rubber-band box that zooms both axes. A
 * left press is routed by mode. In add-cursor mode it stores the pointer's pixel x in xCursorValue
 * and repaints. In area-select mode it records the corner and sets bLeftMouseClicked, and while
 * that flag is set each move invalidates so DrawContent paints the box. The click that ends the
 * drag calls AreaScale_LeftMouseUp, which rewrites xMin, xMax and every curve's yMin and yMax and
 * then runs CalPoint; a right press cancels the drag.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace pictureView
{
    /// <summary>
    /// 波特图
    /// </summary>
    public class CBoTeTu : CFalse3DPicViewer2
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region member variables
        /// <summary>
        /// Pixel x of the cursor line, taken from the mouse x on a left press; CalPoint compares it
        /// with the pts X values, which are pixels too.
        /// </summary>
        protected int xCursorValue;

        /// <summary>
        /// Corner where the current drag began, and whether an area-select drag is in progress; set
        /// on a left press in select mode, cleared by a right press and by the click that ends the
        /// drag.
        /// </summary>
        protected Point leftMouseClickPos;
        protected bool bLeftMouseClicked;

        /// <summary>
        /// Whether the first (magnitude) and the second (phase) curve are drawn. Both start true.
        /// </summary>
        protected bool bYVisible;
        protected bool bY2Visible;
        #endregion

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            // 
            // CBoTeTu
            // 
            this.Name = "CBoTeTu";
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.CBoTeTu_MouseClick);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CBoTeTu_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.CBoTeTu_MouseMove);

            this.KeyDown += new KeyEventHandler(this.CBoTeTu_KeyDown);
        }

        public virtual bool BYVisible
        {
            get { return bYVisible; }
            set { bYVisible = value; }
        }

        public virtual bool BY2Visible
        {
            get { return bY2Visible; }
            set { bY2Visible = value; }
        }

        /// <summary>
        /// init
        /// </summary>
        public CBoTeTu()
        {
            InitializeComponent();

            this.bYVisible = true;
            this.bY2Visible = true;
        }

        /// <summary>
        /// 每条曲线上X离光标最近的点记在xCursorIndex、xCursorValue
        /// </summary>
        public override void CalPoint()
        {
            // The search below reads t.pts, so it runs after the base call.
            base.CalPoint();
            foreach (YDataInfo t in this.rYDataInfoBaseMapList)
            {
                // A curve with no points keeps its previous cursor index and value.
                if (t.arrLen == 0)
                {
                    continue;
                }
                int index = 0;
                // Linear scan for the point whose pixel x is closest to the cursor; the strict <
                // keeps the earlier point on ties. Example: pts X 10, 20, 30 and cursor 24 give
                // distances 14, 4, 6, so index 1.
                for (int i = 1; i < t.arrLen; i++)
                {
                    if (Math.Abs(t.pts[i].X - xCursorValue) < Math.Abs(t.pts[index].X - xCursorValue))
                    {
                        index = i;
                    }
                }
                t.xCursorIndex = index;
                // The stored value is the data x at that index, not the pixel x.
                t.xCursorValue = t.xArr[index];
            }
        }

        /// <summary>
        /// 按BYVisible、BY2Visible画两条曲线；加游标时画竖线并在旁边写各曲线的值；拖框时画选框
        /// </summary>
        protected override void DrawContent(System.Drawing.Graphics graphicsObject)
        {
            int k = 0;
            foreach (YDataInfo t in this.rYDataInfoBaseMapList)
            {
                // Curve 0 follows bYVisible and curve 1 follows bY2Visible; a third or later curve
                // is always drawn because k != 1 is true for it.
                if (k == 0 ? bYVisible : k != 1 || bY2Visible)
                {
                    DrawCurve(t, graphicsObject);
                }
                k++;
            }
            if (curveAddCursor)
            {
                // The line spans the full height of the drawing rectangle at the cursor's pixel
                // column.
                DrawLine(xCursorValue, boardDrawSubRectangle.Top, xCursorValue, boardDrawSubRectangle.Bottom, graphicsObject, CursorLineColor);
                int row = boardDrawSubRectangle.Top;
                using (SolidBrush brush = new SolidBrush(CursorFontColor))
                {
                    // One text row per non-empty curve, starting at the rectangle top and stepping
                    // down one font height, 2 pixels right of the line; values use xCursorIndex
                    // from the last CalPoint, and a curve without its own precision string falls
                    // back to YCursorPrecisionStr.
                    foreach (YDataInfo t in this.rYDataInfoBaseMapList)
                    {
                        if (t.arrLen > 0)
                        {
                            graphicsObject.DrawString(t.yID + ": " + precisionStr2Format(t.yArr[t.xCursorIndex], t.yCursorPrecisionStr ?? YCursorPrecisionStr), Font, brush, xCursorValue + 2, row);
                            row += Font.Height;
                        }
                    }
                }
            }
            // The box joins the press corner and the current pointer; Min and Max normalise it so
            // a drag in any direction gives a positive width and height.
            if (bLeftMouseClicked && curveSelectScale)
            {
                Point pt = pictureView.MousePosition;
                graphicsObject.DrawRectangle(leftMousePurpose.PenMouseSelect, Rectangle.FromLTRB(Math.Min(pt.X, leftMouseClickPos.X), Math.Min(pt.Y, leftMouseClickPos.Y), Math.Max(pt.X, leftMouseClickPos.X), Math.Max(pt.Y, leftMouseClickPos.Y)));
            }
        }

        /// <summary>
        /// These overrides only forward to the base view.
        /// </summary>
        public override void MakeXBigger()
        {
            base.MakeXBigger();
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
        /// 响应用户的键盘操作：上下左右
        /// </summary>       
        protected override bool IsInputKey(Keys keyData)
        {
            // Returning true for every key lets arrow keys and other navigation keys reach KeyDown
            // instead of moving focus.
            return true;
        }

        /// <summary>
        /// 响应用户的鼠标操作
        /// </summary>     
        private void CBoTeTu_MouseClick(object sender, MouseEventArgs e)
        {
            // The click that ends a drag applies the zoom; the flag is then cleared in every case,
            // so later moves no longer draw the box.
            if (bLeftMouseClicked && curveSelectScale)
            {
                AreaScale_LeftMouseUp(sender, e);
            }
            bLeftMouseClicked = false;
        }

        protected virtual void RightMouseDown(object sender, MouseEventArgs e)
        {
            // A right press abandons any drag without changing the ranges.
            bLeftMouseClicked = false;
        }

        public override void AddCursorClicked()
        {
            base.AddCursorClicked();
        }

        protected virtual void AddCursor_LeftMouseDown(object sender, MouseEventArgs e)
        {
            // Moves the line to the pressed pixel column; when rasterization is on, no repaint is
            // requested here.
            xCursorValue = e.X;

            if (!this.rasterization)
            {
                this.Refresh();
            }
        }

        protected virtual void AreaScale_LeftMouseDown(object sender, MouseEventArgs e)
        {
            leftMouseClickPos = e.Location;
            bLeftMouseClicked = true;
        }

        protected virtual void AreaScale_LeftMouseMove(object sender, MouseEventArgs e)
        {
            if (bLeftMouseClicked)
            {
                // Repaints so DrawContent redraws the box at the new pointer position.
                this.Invalidate();
            }
        }

        protected virtual void AreaScale_LeftMouseUp(object sender, MouseEventArgs e)
        {
            bLeftMouseClicked = false;
            // 选框换成新的X范围和每条曲线的y范围
            Rectangle rct = boardDrawSubRectangle;
            // Normalised the same way as the drawn box, using the release point.
            Rectangle box = Rectangle.FromLTRB(Math.Min(e.X, leftMouseClickPos.X), Math.Min(e.Y, leftMouseClickPos.Y), Math.Max(e.X, leftMouseClickPos.X), Math.Max(e.Y, leftMouseClickPos.Y));
            // A click without dragging gives a zero-size box and leaves all ranges unchanged.
            if (box.Width > 0 && box.Height > 0)
            {
                // The old xMin is saved because both new bounds are offsets from it. Example: xMin
                // 0, xValuePerPixel 0.5, rct.Left 50 and a box from x 70 to 130 give xMin 10 and
                // xMax 40.
                double x0 = xMin;
                xMin = x0 + (box.Left - rct.Left) * xValuePerPixel;
                xMax = x0 + (box.Right - rct.Left) * xValuePerPixel;
                foreach (YDataInfo t in this.rYDataInfoBaseMapList)
                {
                    // Screen y grows downward, so values are measured up from rct.Bottom: the box
                    // bottom becomes yMin and its top becomes yMax. Example: yMin 0, valuePerPixel
                    // 0.5, rct.Bottom 300 and a box from y 160 to 260 give yMin 20 and yMax 70.
                    double valuePerPixel = ValuePerPixel(t.yMin, t.yMax, rct.Height), y0 = t.yMin;
                    t.yMin = y0 + (rct.Bottom - box.Bottom) * valuePerPixel;
                    t.yMax = y0 + (rct.Bottom - box.Top) * valuePerPixel;
                }
                // Points are recomputed from the new ranges before the repaint.
                CalPoint();
            }

            if (!this.rasterization)
            {
                this.Refresh();
            }
        }

        private void CBoTeTu_KeyDown(object sender, KeyEventArgs e)
        {
        }

        public override void CalBackGround()
        {
            base.CalBackGround();
        }

        /// <summary>
        /// 响应用户的鼠标操作
        /// </summary>       
        private void CBoTeTu_MouseDown(object sender, MouseEventArgs e)
        {
            // A right press is handled first and ends here; buttons other than left are ignored.
            if (e.Button == MouseButtons.Right)
            {
                RightMouseDown(sender, e);
                return;
            }

            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            // Stored on every left press, so a select drag always starts from this point.
            leftMouseClickPos = e.Location;

            // Add-cursor mode takes precedence when both modes are on.
            if (curveAddCursor)
            {
                AddCursor_LeftMouseDown(sender, e);
            }
            else if (curveSelectScale)
            {
                AreaScale_LeftMouseDown(sender, e);
            }
        }

        /// <summary>
        /// 响应用户的鼠标操作
        /// </summary>       
        private void CBoTeTu_MouseMove(object sender, MouseEventArgs e)
        {
            // Only left-button moves during an area-select drag trigger repaints.
            if (bLeftMouseClicked && curveSelectScale && e.Button == MouseButtons.Left)
            {
                AreaScale_LeftMouseMove(sender, e);
            }
        }
    }
}
