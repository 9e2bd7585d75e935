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

        /// <summary>
        /// A tool window without a taskbar button, placed where the caller sets Location.
        /// </summary>
        public ToolStripFloatWindow()
        {
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Load += new EventHandler(ToolStripFloatWindow_Load);
        }

        private void ToolStripFloatWindow_Load(object sender, EventArgs e)
        {
            hasCreated = true;
        }
    }
}
