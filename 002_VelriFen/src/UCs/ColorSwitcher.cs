/*
 * Paints its whole client area in one solid colour, found by looking up ColorIndex in colorDic.
 * The dictionary starts empty and is filled by derived classes. Setting ColorIndex invalidates the
 * control, and ResizeRedraw repaints it on every resize.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VelriFen.UCs
{
    public class ColorSwitcher : UserControl
    {
        /// <summary>
        /// color index and color
        /// </summary>
        protected Dictionary<ushort, Color> colorDic;

        protected ushort colorIndex;

        public ushort ColorIndex
        {
            get
            {
               return colorIndex;
            }
            set
            {
                colorIndex = value;
                Invalidate();
            }
        }

        public ColorSwitcher()
        {
            InitializeComponent();
            colorDic = new Dictionary<ushort, Color>();
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }


        /// <summary>
        /// Left empty because OnPaint covers the full client rectangle. Skipping the separate
        /// background pass, together with double buffering, avoids flicker.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
         
        }

        /// <summary>
        /// Fills the control with the colour of ColorIndex; an index without a colour shows BackColor.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Color clr;
            // An empty dictionary, or an index with no entry, falls back to BackColor.
            if (!colorDic.TryGetValue(colorIndex, out clr))
            {
                clr = BackColor;
            }
            using (SolidBrush brush = new SolidBrush(clr))
            {
                e.Graphics.FillRectangle(brush, ClientRectangle);
            }
            base.OnPaint(e);
        }

        private IContainer components;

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
            components = new Container();
        }
    }
}
