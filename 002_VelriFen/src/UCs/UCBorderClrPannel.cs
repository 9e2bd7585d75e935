/*
 * A panel that paints an optional linear-gradient background and an optional border, square or
 * with rounded corners, from properties set in code or the designer. Clicking it offers the panel
 * as targetOBJ of its FormLayoutCons form when that form has none yet, then raises the normal
 * Click. It keeps its scroll position when child controls receive focus and repaints after
 * scrolling.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VelriFen.UCs
{
    public class UCBorderClrPannel : Panel
    {
        private System.Windows.Forms.Panel panelPos;
        private System.ComponentModel.IContainer components = null;

        #region 构造
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public UCBorderClrPannel()
        {
            InitializeComponent();
            // The border is drawn relative to the client size, so the whole panel must repaint on
            // resize, not only the newly exposed edges.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint, true);
            UpdateStyles();
        }
        #endregion

        #region 自定义属性
        /// <summary>
        /// None of these property setters invalidates the panel, so a change shows only on the next
        /// repaint.
        /// </summary>
        protected Color borderColor = Color.Red;
        public Color BorderColor
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return borderColor; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { borderColor = value; }
        }
        /// <summary>
        /// Defaults to 0, which draws no border until a width is set.
        /// </summary>
        protected int borderWidth;
        public int BorderWidth
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return borderWidth; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { borderWidth = value; }
        }

        /// <summary>
        /// The gradient is on by default, from light grey to Gray; linearGradientMode starts as
        /// Horizontal, the enum's zero value.
        /// </summary>
        protected bool openLinearGradient = true;
        public bool OpenLinearGradient
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return openLinearGradient; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { openLinearGradient = value; }
        }
        protected Color fromColor = Color.FromArgb(225, 225, 225);
        public Color FromColor
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return fromColor; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { fromColor = value; }
        }
        protected Color toColor = Color.Gray;
        public Color ToColor
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return toColor; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { toColor = value; }
        }
        protected System.Drawing.Drawing2D.LinearGradientMode linearGradientMode;
        public System.Drawing.Drawing2D.LinearGradientMode LinearGradientMode
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return linearGradientMode; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { linearGradientMode = value; }
        }
        protected int radius;
        public int Radius
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return radius; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { radius = value;}
        }
        #endregion

        #region 鼠标获得与失去焦点功能
        //将面板本身的点击事件，交付像是Cons组件一样，调用组件本身的控制器的Click(),从而实现通过点击
        //边框，全转移值所包含的所有的Cons.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         private void TargetSelf()
         {
             // Only the first panel clicked becomes the target while targetOBJ is empty. Without a
             // FormLayoutCons form, nothing is set.
             FormLayoutCons form = FindForm() as FormLayoutCons;
             if (form != null && form.targetOBJ == null)
                 form.targetOBJ = this;
         }
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         protected override void OnClick(EventArgs e)
         {
             // The target is set before base.OnClick so Click handlers already see it.
             TargetSelf();
             base.OnClick(e);
         }
        #endregion

        #region 滚动重绘
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         protected override void OnScroll(ScrollEventArgs se)
         {
             base.OnScroll(se);
             // Forces a full repaint at the new scroll offset instead of keeping the pixels moved
             // by the scroll.
             Invalidate();
         }
         
         
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         protected override Point ScrollToControl(Control activeControl)
         {
             // Returning the current location prevents the panel from
             // scrolling to the active control when the panel loses and regains focus
             return this.AutoScrollPosition;
         }
        #endregion

        #region 启用线性渐变之绘制边框
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnPaint(PaintEventArgs e)
        {
            // LinearGradientBrush rejects an empty rectangle, so a panel of zero width or height
            // skips the fill.
            if (openLinearGradient && ClientRectangle.Width > 0 && ClientRectangle.Height > 0)
            {
                using (System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(ClientRectangle, fromColor, toColor, linearGradientMode))
                    e.Graphics.FillRectangle(brush, ClientRectangle);
            }
            if (borderWidth > 0)
            {
                // One pixel is taken off so the right and bottom strokes fall inside the client
                // area: a 100x50 panel gives the rectangle 0,0,99,49. The pen is centred on the
                // path, so part of a wide border is clipped at the edges.
                Rectangle rect = new Rectangle(0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
                using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath())
                using (Pen pen = new Pen(borderColor, borderWidth))
                {
                    if (radius > 0)
                    {
                        // Four quarter arcs in 2*radius squares, going clockwise from the top-left
                        // corner (180°, 270°, 0°, 90°); CloseFigure joins them with straight
                        // edges. A radius of 10 rounds each corner within a 20x20 box.
                        path.AddArc(rect.X, rect.Y, radius * 2, radius * 2, 180, 90);
                        path.AddArc(rect.Right - radius * 2, rect.Y, radius * 2, radius * 2, 270, 90);
                        path.AddArc(rect.Right - radius * 2, rect.Bottom - radius * 2, radius * 2, radius * 2, 0, 90);
                        path.AddArc(rect.X, rect.Bottom - radius * 2, radius * 2, radius * 2, 90, 90);
                        path.CloseFigure();
                    }
                    else
                    {
                        path.AddRectangle(rect);
                    }
                    e.Graphics.DrawPath(pen, path);
                }
            }
            // The base paint runs after the custom drawing, so Paint handlers draw on top of the
            // gradient and border.
            base.OnPaint(e);
        }
        protected bool bHoriMiddle = false;
        public bool BHoriMiddle
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return bHoriMiddle; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { bHoriMiddle = value; }
        }
        #endregion

        #region 绘制边框颜色
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            try
            {
                // With BHoriMiddle set, the method returns early when editTable is null; in either
                // case nothing else is done.
                if (bHoriMiddle)
                {
                    if (EditTableHeadCfgForm.editTable == null)
                        return;
                }
            }

            catch (Exception ex)
            {
                FormExceptionError.Show(ex);
            }
        }
        #endregion 

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelPos = new System.Windows.Forms.Panel();
        }
    }
}
