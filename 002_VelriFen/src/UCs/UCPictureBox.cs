using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace VelriFen.UCs
{
    /// <summary>
    /// Picture box that shows one of two images, switched by Toggle.
    /// </summary>
    public class UCPictureBox : PictureBox
    {
        private System.ComponentModel.IContainer components = null;

        protected Image imgRealColor = null;
        /// <summary>
        /// Colour used as transparent when the images are drawn; white unless set.
        /// </summary>
        protected Color imageTransColor = Color.White;

        protected override void Dispose(bool disposing)
        {

        }

        private void InitializeComponent()
        {

        }

        public UCPictureBox()
        {
           
        }

        protected override void OnEnabledChanged( EventArgs e )
        {
        }

        public Color ImageTransColor
        { 
            get { return imageTransColor; }
            set
            {
             
            }
        }

        protected Image imgNormal = null;
        public Image ImgNormal
        {
            get { return imgNormal; }
            set 
            {

            }
        }

        protected Image imgSpecial = null;
        public Image ImgSpecial
        {
            get { return imgSpecial; }
            set
            {

            }
        }

        /// <summary>
        /// True while the normal image is shown, false for the special one.
        /// </summary>
        protected Boolean bImgNormal = true;

        /// <summary>
        /// Switches between the normal and the special image.
        /// </summary>
        public void Toggle()
        {

        }

        /// <summary>
        /// The getter always returns null and the setter always hands null to the base, so no
        /// background image is ever set.
        /// </summary>
        public override Image BackgroundImage
        {
            get
            {
                return null;
            }
            set
            {
                base.BackgroundImage = null;
            }
        }
    }
}
