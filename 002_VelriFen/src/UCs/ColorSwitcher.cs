using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VelriFen.UCs
{
    public class ColorSwitcher : UserControl
    {
        /// <summary>
        /// color index and color
        /// </summary>
        protected Dictionary<ushort, Color> colorDic;

        /// <summary>
        /// Key into colorDic; being ushort, an index is limited to 0 to 65535.
        /// </summary>
        protected ushort colorIndex;

        public ushort ColorIndex
        {
            get
            {
               return 0;
            }
            set
            {  }
        }

        public ColorSwitcher()
        {
          
        }


        /// <summary>
        /// The base OnPaintBackground is not called, so the background is not erased before OnPaint
        /// runs.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
         
        }

        protected override void OnPaint(PaintEventArgs e)
        {
         
        }

        private IContainer components;

        protected override void Dispose(bool disposing)
        {
           
        }

        private void InitializeComponent()
        {
       
        }
    }
}
