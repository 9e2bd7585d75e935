/*
 * Draws a one-line separator in the control's ForeColor, either horizontal or vertical through the
 * middle of its client area, by overriding DrawContent from its picture-viewer background base;
 * setting Orientation invalidates the control so the line is redrawn.
 */
using System.Drawing;
using System.Windows.Forms;
using pictureView;

namespace VelriFen.UCs
{
    public class UCLineSeperator : CPicViewerBackGround
    {
        /// <summary>
        /// Defaults to Horizontal, the enum's zero value.
        /// </summary>
        private Orientation orientation;

        public UCLineSeperator()
        {
            this.InitializeComponent();
        }

        public Orientation Orientation
        {
            get
            {
                return this.orientation;
            }
            set
            {
                this.orientation = value;
                // Without invalidating, the old line would stay until something else forces a
                // repaint.
                this.Invalidate();
            }
        }

        /// <summary>
        /// The line runs through the middle, across the width or down the height.
        /// </summary>
        protected override void DrawContent(Graphics graphicsObject)
        {
            int w = this.ClientSize.Width, h = this.ClientSize.Height;
            // Any value other than Horizontal draws vertically.
            if (this.orientation == Orientation.Horizontal)
            {
                // Integer division rounds down, so a height of 5 puts the line at y 2.
                this.DrawLine(0, h / 2, w, h / 2, graphicsObject, this.ForeColor);
            }
            else
            {
                this.DrawLine(w / 2, 0, w / 2, h, graphicsObject, this.ForeColor);
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
        }
    }
}
