/*
 * Event data that pairs a tool tip with its kind; CenterPi is the only kind, and both fields are
 * public and writable.
 */
using System;
using System.Windows.Forms;

namespace pictureView
{
    public enum ToolTipType
    {
        CenterPi
    }

    public class ToolTipEventArgs : EventArgs
    {
        public ToolTipType type;
        public ToolTip toolTip;

        public ToolTipEventArgs(ToolTipType type, ToolTip toolTip)
        {
            this.type = type;
            this.toolTip = toolTip;
        }
    }
}
