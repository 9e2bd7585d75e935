using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using pictureView;
using VelriFen.UCs;
using Xunit;

namespace CommManager.Tests
{
    public class ChartTests
    {
        // The mouse reaches the chart through the same On* calls the window system makes.
        class MouseChart : CQuShiTu
        {
            public void Mouse(string what, int x, int y)
            {
                var e = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
                if (what == "down") OnMouseDown(e);
                else if (what == "move") OnMouseMove(e);
                else OnMouseUp(e);
            }
            public Point[] Pts => pts;
        }

        static readonly DateTime T0 = new DateTime(2024, 1, 1, 12, 0, 0);

        // 400x300: origin (25,256), X axis to 360, Y data over 240 px above the axis.
        static MouseChart Chart(params double[] y)
        {
            var chart = new MouseChart { Size = new Size(400, 300) };
            chart.PicLineStyle.Color = Color.Red;
            chart.AddPoints(y.Length, y.Select((v, i) => T0.AddSeconds(10 * i)).ToArray(), y);
            return chart;
        }

        internal static Bitmap Paint(Control c)
        {
            var bmp = new Bitmap(c.Width, c.Height);
            c.DrawToBitmap(bmp, new Rectangle(0, 0, c.Width, c.Height));
            return bmp;
        }

        internal static bool Near(Bitmap bmp, int x, int y, Color color) =>
            Enumerable.Range(-2, 5).Any(d => bmp.GetPixel(x, y + d).ToArgb() == color.ToArgb());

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

        [Fact]
        public void TrendChartPaintsTheCurveAndTheYTicks()
        {
            // Points land at (5,256), (205,16), (405,160).
            var bmp = Paint(Chart(0, 10, 4));
            Assert.True(Near(bmp, 105, 136, Color.Red));
            Assert.True(Near(bmp, 305, 88, Color.Red));
            Assert.False(Near(bmp, 305, 200, Color.Red));
            // the middle Y tick's grid line
            Assert.Equal(Color.GreenYellow.ToArgb(), bmp.GetPixel(350, 136).ToArgb());
        }

        [Fact]
        public void AutoScaleTakesTheDataRangeAndZoomStepsChangeIt()
        {
            var chart = Chart(0, 10, 4);
            Assert.Equal(T0, chart.XMinOriginal);
            Assert.Equal(T0.AddSeconds(20), chart.XMaxOriginal);
            Assert.Equal(0, chart.YMinOriginal);
            Assert.Equal(10, chart.YMaxOriginal);
            // the fit ends with one zoom-in step: span 0.9*20 s - 0.0001*20 s around the centre
            Assert.InRange((chart.XMin - T0).TotalSeconds, 1.0009, 1.0011);
            Assert.Equal(0.001, chart.YMin, 9);
            Assert.Equal(9.999, chart.YMax, 9);
            chart.MakeXSmaller();
            Assert.InRange((chart.XMax - chart.XMin).TotalSeconds, 19.99, 20.01);
            chart.MakeYSmaller();
            Assert.Equal(0, chart.YMin, 9);
        }

        [Theory]
        [InlineData(105, 50, 205, 150)]
        [InlineData(205, 150, 105, 50)]
        public void AreaZoomTurnsTheDraggedBoxIntoTheRangeAndTheXResetCentresOnTheData(int x0, int y0, int x1, int y1)
        {
            var chart = Chart(0, 10, 4);
            chart.AreaScaleClicked();
            Paint(chart);
            chart.Mouse("down", x0, y0);
            chart.Mouse("move", x1, y1);
            chart.Mouse("up", x1, y1);
            // 17.998 s over 360 px and 9.998 over 240 px, counted from the origin (25,256), whichever way the box is dragged
            Assert.InRange((chart.XMin - T0).TotalSeconds, 5.0, 5.001);
            Assert.InRange((chart.XMax - T0).TotalSeconds, 9.999, 10.001);
            Assert.InRange(chart.YMax, 8.58, 8.59);
            Assert.InRange(chart.YMin, 4.41, 4.42);
            chart.DrawOriginal();
            Assert.InRange((chart.XMin - T0).TotalSeconds + (chart.XMax - chart.XMin).TotalSeconds / 2, 9.99, 10.01);
        }

        [Fact]
        public void CursorMarksThePointAtTheMouse()
        {
            var chart = Chart(0, 10, 4);
            chart.AddCursorClicked();
            chart.Mouse("move", 150, 100);
            var bmp = Paint(chart);
            // point 1 at (205,16): its marker and the horizontal cursor line through it
            Assert.Equal(Color.DarkBlue.ToArgb(), bmp.GetPixel(205, 16).ToArgb());
            Assert.Contains(Enumerable.Range(30, 100), x => Near(bmp, x, 16, Color.DarkBlue));
            Assert.DoesNotContain(Enumerable.Range(30, 100), x => Near(bmp, x, 160, Color.DarkBlue));
        }

        [Fact]
        public void NoDataOnePointAndAFlatLineDrawWithoutFault()
        {
            var bmp = Paint(Chart());
            Assert.DoesNotContain(Enumerable.Range(0, 300), y => bmp.GetPixel(200, y).ToArgb() == Color.Red.ToArgb());

            var one = Chart(5);
            Paint(one);
            Assert.Equal(one.XMin, one.XMax);
            Assert.Equal(5, one.YMax);

            var flat = Chart(5, 5, 5);
            // a flat Y range keeps the whole X range, and the line lies on the axis row
            Assert.Equal(T0, flat.XMin);
            Assert.True(Near(Paint(flat), 200, 256, Color.Red));
            // a Y zoom step on it leaves Y flat and X where it was
            flat.XMin = T0.AddSeconds(5);
            flat.MakeYSmaller();
            Assert.Equal(5, flat.YMin);
            Assert.Equal(T0.AddSeconds(5), flat.XMin);
        }

        [Fact]
        public void LogViewPutsZeroOnTheAxisRow()
        {
            var chart = Chart(0, 1, 10, 100);
            Paint(chart);
            chart.XLogViewClicked();
            chart.CalPoint();
            Assert.Equal(256, chart.Pts[0].Y);
            // YMin back at 0: the decades count from the smallest value that is not 0
            chart.MakeYSmaller();
            Assert.Equal(new[] { 256, 256, 136, 16 }, chart.Pts.Select(p => p.Y));
        }
    }
}
