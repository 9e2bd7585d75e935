/*
 * An empty UserControl: the constructor creates a component container, and Dispose frees that
 * container before calling the base Dispose, with no drawing or behaviour of its own.
 */
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
namespace pictureView
{
    public class CColorChanger : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        protected override void Dispose(bool Disposing)
        {
            if (Disposing)
            {
                if (this.components != null)
                    this.components.Dispose();
            }
            base.Dispose(Disposing);
        }
        public CColorChanger()
        {
            InitializeComponent();
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }    
}
