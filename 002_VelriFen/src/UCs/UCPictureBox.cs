/*
 * Shows one of two images, ImgNormal or ImgSpecial, switched by Toggle. Both are stored as bitmap
 * copies with ImageTransColor made transparent. Whenever either image, the choice or Enabled
 * changes, ShowImage puts the chosen image into Image, greyed when the box is disabled.
 * BackgroundImage is blocked.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace VelriFen.UCs
{
    public class UCPictureBox : PictureBox
    {
        private System.ComponentModel.IContainer components = null;

        protected Image imgRealColor = null;
        protected Color imageTransColor = Color.White;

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

        public UCPictureBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Disabled, the box shows a grey copy of the current image; imgRealColor keeps the original.
        /// </summary>
        protected override void OnEnabledChanged( EventArgs e )
        {
            base.OnEnabledChanged(e);
            ShowImage();
        }

        private void ShowImage()
        {
            // imgRealColor holds the chosen coloured image, so re-enabling restores it in place of
            // the grey copy.
            imgRealColor = bImgNormal ? imgNormal : imgSpecial;
            // A null image stays null, because CreateDisabledImage is only called on a real image.
            Image = Enabled || imgRealColor == null ? imgRealColor : ToolStripRenderer.CreateDisabledImage(imgRealColor);
        }

        private Image MakeTransparent(Image img)
        {
            if (img == null) return null;
            // A new Bitmap copy, so the caller's image is not changed.
            Bitmap bmp = new Bitmap(img);
            bmp.MakeTransparent(imageTransColor);
            return bmp;
        }

        public Color ImageTransColor
        { 
            get { return imageTransColor; }
            set
            {
                imageTransColor = value;
                // Re-setting the stored images runs MakeTransparent with the new colour; pixels
                // made transparent earlier stay transparent.
                ImgNormal = imgNormal;
                ImgSpecial = imgSpecial;
            }
        }

        protected Image imgNormal = null;
        public Image ImgNormal
        {
            get { return imgNormal; }
            set 
            {
                imgNormal = MakeTransparent(value);
                ShowImage();
            }
        }

        protected Image imgSpecial = null;
        public Image ImgSpecial
        {
            get { return imgSpecial; }
            set
            {
                imgSpecial = MakeTransparent(value);
                ShowImage();
            }
        }

        protected Boolean bImgNormal = true;

        public void Toggle()
        {
            // When the other image was never set, toggling shows an empty box.
            bImgNormal = !bImgNormal;
            ShowImage();
        }

        public override Image BackgroundImage
        {
            get
            {
                // Always null on reading; setting any value stores null in the base instead.
                return null;
            }
            set
            {
                base.BackgroundImage = null;
            }
        }
    }
}
