/*
 * Extends UCScrollbar3lbl so that its background image is stretched to the control's size on every
 * resize, scaling each time from the image last set from outside.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using VelriFen.WorkFlow;


namespace VelriFen.UCs
{
    public class UCScrollbar2lbl : UCScrollbar3lbl
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public UCScrollbar2lbl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 释放所有使用的资源
        /// </summary>
        /// <param name="disposing">若应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private Image orgBackgroundImage;
        private Bitmap scaledBackgroundImage;

        private void UCScrollbar2lbl_SizeChanged(object sender, EventArgs e)
        {
            if (this.BackgroundImage != null)
            {
                // A background set from outside becomes the original that each resize scales from.
                if (this.BackgroundImage != scaledBackgroundImage) orgBackgroundImage = this.BackgroundImage;
                // Scaling always starts from orgBackgroundImage rather than the last scaled copy,
                // so repeated resizes do not build on one another; a 200×30 control gets a 201×31
                // bitmap.
                Bitmap bm = new Bitmap(orgBackgroundImage, new Size(this.Width + 1, this.Height + 1));
                this.BackgroundImage = bm;
                // The previous scaled bitmap is disposed only after the new one is in place, and
                // the original image is never disposed here.
                if (scaledBackgroundImage != null) scaledBackgroundImage.Dispose();
                scaledBackgroundImage = bm;
            }
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.SizeChanged += new EventHandler(UCScrollbar2lbl_SizeChanged);
            // 
            // UCScrollbar2lbl
            // 
            this.Name = "UCScrollbar2lbl";
            this.ResumeLayout(false);

        }

        #endregion


    }
}
