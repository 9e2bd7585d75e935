/*
 * A panel that paints its whole client area with a fixed 45-degree linear gradient between two set
 * colours. Double buffering and redraw on resize keep the gradient stretched across the panel as
 * its size changes.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace VelriFen.UCs
{
    public class GradientPannel : UCBase
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private System.ComponentModel.IContainer components = null;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

        #region 启用线性渐变绘制Panel
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public GradientPannel()
        {
            InitializeComponent();
            // Set up double buffering as well as resize redraw in the
            // constructor.
            SetStyle(ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.ResizeRedraw, true);
            // UpdateStyles applies the styles just set to the control.
            UpdateStyles();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnPaint(PaintEventArgs e)
        {
            // The following code is for the purpose of formatting the color to a gradient color.
            // You can change the colors by changing the color in Color.FromArgb(red:value, green:value, blue:value)
              using (LinearGradientBrush brush = new LinearGradientBrush(ClientRectangle,
                                                               Color.FromArgb(16, 76, 95),
                                                               Color.FromArgb(32, 157, 189),
                                                               45f))
                  e.Graphics.FillRectangle(brush, ClientRectangle);
        }
        #endregion 
    }
}
