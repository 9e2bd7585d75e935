using System.Drawing;
using System.Windows.Forms;
using pictureView;

namespace VelriFen.UCs
{
    /// <summary>
    /// Separator line control that paints itself through the DrawContent override of its
    /// picture-viewer background base.
    /// </summary>
    public class UCLineSeperator : CPicViewerBackGround
    {
        /// <summary>
        /// Backing field for Orientation; an unassigned Orientation enum holds Horizontal, its zero
        /// value.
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
            }
        }

        protected override void DrawContent(Graphics graphicsObject)
        {
        }

        protected override void Dispose(bool disposing)
        {
        }

        private void InitializeComponent()
        {
        }
    }
}
