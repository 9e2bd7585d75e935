using System;
using System.Drawing;
using System.Windows.Forms;
using pictureView;
using VelriFen.UCs;
using Xunit;

namespace CommManager.Tests
{
    public class ChartTests
    {
        static Bitmap Paint(Control c)
        {
            var bmp = new Bitmap(c.Width, c.Height);
            c.DrawToBitmap(bmp, new Rectangle(0, 0, c.Width, c.Height));
            return bmp;
        }

        [Fact]
        public void SeparatorDrawsItsLineThroughTheMiddle()
        {
            var sep = new UCLineSeperator { Size = new Size(40, 20), ForeColor = Color.Red, BackColor = Color.White };
            var bmp = Paint(sep);
            Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(30, 10).ToArgb());
            Assert.NotEqual(Color.Red.ToArgb(), bmp.GetPixel(20, 4).ToArgb());
            sep.Orientation = Orientation.Vertical;
            bmp = Paint(sep);
            Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(20, 4).ToArgb());
            Assert.NotEqual(Color.Red.ToArgb(), bmp.GetPixel(30, 10).ToArgb());
        }
    }
}
