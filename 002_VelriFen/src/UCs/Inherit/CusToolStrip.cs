/*
 * Lets a ToolStrip float out. A press on its visible grip starts a drag, and releasing the button
 * outside the parent's client area moves the strip into a ToolStripFloatWindow owned by the
 * parent's form. Closing that window puts the strip back into the control it came from. The drag
 * flag and the saved parent carry state between the mouse handlers.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using VelriFen.UCs.DragToolStrip;

namespace VelriFen.UCs.Inherit
{
    public class CusToolStrip : ToolStrip
    {
        private IContainer components;
        private ToolStripFloatWindow floatWindow;
        private Control dockParent;
        private bool bDragging;

        public CusToolStrip()
        {
            InitializeComponent();
        }

        public CusToolStrip(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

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

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Only a press inside a visible grip counts as a drag, and any other press clears the
            // flag.
            bDragging = GripStyle == ToolStripGripStyle.Visible && GripRectangle.Contains(e.Location);
        }

        /// <summary>
        /// Released after dragging the grip outside its container, the strip floats in a
        /// ToolStripFloatWindow at the pointer.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            Point p = PointToScreen(e.Location);
            // A strip that is already floating is not floated again, and a release inside the
            // parent leaves the strip docked.
            if (bDragging && floatWindow == null && !Parent.RectangleToScreen(Parent.ClientRectangle).Contains(p))
            {
                // The parent is saved first because adding the strip to the float window's
                // Controls changes Parent.
                dockParent = Parent;
                floatWindow = new ToolStripFloatWindow();
                floatWindow.FormClosing += new FormClosingEventHandler(floatWindow_FormClosing);
                floatWindow.Controls.Add(this);
                floatWindow.ClientSize = Size;
                floatWindow.Location = p;
                floatWindow.Show(dockParent.FindForm());
            }
            // The flag is cleared on every release, so each drag needs a fresh press on the grip.
            bDragging = false;
        }

        /// <summary>
        /// Closing the float window docks the strip back into its container.
        /// </summary>
        private void floatWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            dockParent.Controls.Add(this);
            // Clearing the window reference allows the strip to float out again later.
            floatWindow = null;
        }
    }
}
