using System;
using System.Windows.Forms;

namespace VelriFen.UCs.DragToolStrip
{
    public class ToolStripFloatWindow : Form
    {
        /// <summary>
        /// Exposed read-only through HasCreated, so callers cannot set it.
        /// </summary>
        private bool hasCreated;
        public bool HasCreated { get { return hasCreated; } }

        public ToolStripFloatWindow()
        {

        }

        private void ToolStripFloatWindow_Load(object sender, EventArgs e)
        {
          
           
        }
    }
}
