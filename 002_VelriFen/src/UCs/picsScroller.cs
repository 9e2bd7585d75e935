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
        /// Any int is accepted, including negatives or values past Images.Count. Nothing checks the
        /// range.
        /// </summary>
        public int CurImageIndex
        {
            get
            {
                return curImgIdx;
            }
            set
            {
                curImgIdx = value;
            }
        }

        /// <summary>
        /// Calls base so Click handlers still run. The shown image is not changed.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
        }
    }
}
