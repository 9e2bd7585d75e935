using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace VelriFen.UCs
{
    public class picsScroller : PictureBox
    {
        private IContainer components;
        protected List<Image> lsImgs;
        protected int curImgIdx;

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

        public picsScroller()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The setter keeps the caller's list reference, so later changes by the caller show here.
        /// </summary>
        public List<Image> Images
        {
            get
            {
                return lsImgs;
            }
            set
            {
                lsImgs = value;
            }
        }

        /// <summary>
        /// Shows Images[value]; an index outside Images throws ArgumentOutOfRangeException and
        /// leaves the index and the shown image as they were.
        /// </summary>
        public int CurImageIndex
        {
            get
            {
                return curImgIdx;
            }
            set
            {
                Image = lsImgs[value];
                curImgIdx = value;
            }
        }

        /// <summary>
        /// Steps to the next image, back to the first after the last; calls base so Click handlers
        /// still run.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            if (lsImgs != null && lsImgs.Count > 0)
            {
                CurImageIndex = (curImgIdx + 1) % lsImgs.Count;
            }
            base.OnClick(e);
        }
    }
}
