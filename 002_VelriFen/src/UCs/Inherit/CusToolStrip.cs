using System.ComponentModel;
using System.Windows.Forms;

namespace VelriFen.UCs.Inherit
{
    public class CusToolStrip : ToolStrip
    {
        private IContainer components;

        public CusToolStrip()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Designer constructor. Adding this strip to container makes the container dispose it. A
        /// null container throws.
        /// </summary>
        public CusToolStrip(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

        /// <summary>
        /// components is disposed only when disposing is true, then base releases the strip.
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
            components = new Container();
        }
    }
}
