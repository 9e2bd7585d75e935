using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace pictureView
{
    /// <summary>
    /// 波特图
    /// </summary>
    public class CBoTeTu : CFalse3DPicViewer2
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region member variables
        /// <summary>
        /// These fields hide the base class's members of the same names wherever they are accessed
        /// as CBoTeTu.
        /// </summary>
        protected double xValuePerPixel;
        protected double yValuePerPixel;
        protected double y2ValuePerPixel;

        /// <summary>
        /// The last clicked cursor X in pixels, taken straight from the mouse position.
        /// </summary>
        protected int xCursorValue;

        protected Point leftMouseClickPos;
        /// <summary>
        /// True between a left press in select-scale mode and the next click or right press; a
        /// mouse move only repaints while it is true.
        /// </summary>
        protected bool bLeftMouseClicked;

        /// <summary>
        /// Whether each curve is visible. Both start true; this class only stores them and does not
        /// use them when drawing.
        /// </summary>
        protected bool bYVisible;
        protected bool bY2Visible;
        #endregion

        /// <summary> 
        /// 清理所有正在使用的资源。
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
            // 
            // CBoTeTu
            // 
            this.Name = "CBoTeTu";
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.CBoTeTu_MouseClick);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CBoTeTu_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.CBoTeTu_MouseMove);

            this.KeyDown += new KeyEventHandler(this.CBoTeTu_KeyDown);
        }

        public virtual bool BYVisible
        {
            get { return bYVisible; }
            set { bYVisible = value; }
        }

        public virtual bool BY2Visible
        {
            get { return bY2Visible; }
            set { bY2Visible = value; }
        }

        /// <summary>
        /// init
        /// </summary>
        public CBoTeTu()
        {
            InitializeComponent();

            this.bYVisible = true;
            this.bY2Visible = true;
        }

        public override void CalPoint()
        {
            base.CalPoint();
        }

        protected override void DrawContent(System.Drawing.Graphics graphicsObject)
        {
            base.DrawContent(graphicsObject);
        }

        public override void MakeXBigger()
        {
            base.MakeXBigger();
        }

        public override void MakeXSmaller()
        {
            base.MakeXSmaller();
        }

        public override void DrawOriginal()
        {
            base.DrawOriginal();
        }

        public override void MakeYBigger()
        {
            base.MakeYBigger();
        }

        public override void MakeYSmaller()
        {
            base.MakeYSmaller();
        }

        /// <summary>
        /// 响应用户的键盘操作：上下左右
        /// </summary>       
        protected override bool IsInputKey(Keys keyData)
        {
            return true;
        }

        /// <summary>
        /// 响应用户的鼠标操作
        /// </summary>     
        private void CBoTeTu_MouseClick(object sender, MouseEventArgs e)
        {
            // The zoom box is finished on click rather than on mouse-up, and the flag is cleared
            // either way so a stale drag cannot carry over.
            if (bLeftMouseClicked && curveSelectScale)
            {
                AreaScale_LeftMouseUp(sender, e);
            }
            bLeftMouseClicked = false;
        }

        protected virtual void RightMouseDown(object sender, MouseEventArgs e)
        {
            // A right press cancels any area selection in progress.
            bLeftMouseClicked = false;
        }

        public override void AddCursorClicked()
        {
            base.AddCursorClicked();
        }

        protected virtual void AddCursor_LeftMouseDown(object sender, MouseEventArgs e)
        {
            xCursorValue = e.X;

            if (!this.rasterization)
            {
                this.Refresh();
            }
        }

        protected virtual void AreaScale_LeftMouseDown(object sender, MouseEventArgs e)
        {
            // The start corner of the area selection.
            leftMouseClickPos = e.Location;
            bLeftMouseClicked = true;
        }

        protected virtual void AreaScale_LeftMouseMove(object sender, MouseEventArgs e)
        {
            if (bLeftMouseClicked)
            {
                // Repaints while dragging so the selection box follows the mouse.
                this.Invalidate();
            }
        }

        protected virtual void AreaScale_LeftMouseUp(object sender, MouseEventArgs e)
        {
            bLeftMouseClicked = false;

            if (!this.rasterization)
            {
                this.Refresh();
            }
        }

        private void CBoTeTu_KeyDown(object sender, KeyEventArgs e)
        {
        }

        public override void CalBackGround()
        {
            base.CalBackGround();
        }

        /// <summary>
        /// 响应用户的鼠标操作
        /// </summary>       
        private void CBoTeTu_MouseDown(object sender, MouseEventArgs e)
        {
            // A right press is handled on its own, and buttons other than left do nothing.
            if (e.Button == MouseButtons.Right)
            {
                RightMouseDown(sender, e);
                return;
            }

            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            leftMouseClickPos = e.Location;

            // Add-cursor mode takes priority over area selection when both are on.
            if (curveAddCursor)
            {
                AddCursor_LeftMouseDown(sender, e);
            }
            else if (curveSelectScale)
            {
                AreaScale_LeftMouseDown(sender, e);
            }
        }

        /// <summary>
        /// 响应用户的鼠标操作
        /// </summary>       
        private void CBoTeTu_MouseMove(object sender, MouseEventArgs e)
        {
            if (bLeftMouseClicked && curveSelectScale && e.Button == MouseButtons.Left)
            {
                AreaScale_LeftMouseMove(sender, e);
            }
        }
    }
}
