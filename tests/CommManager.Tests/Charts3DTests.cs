/*
 * Drives the waterfall, time-waterfall, polar and Bode chart controls off screen and checks pixels
 * and picked values. Small subclasses expose the protected cursor state and feed mouse and key
 * events through the On* overrides, so no window has to be shown. Each test fixes the control
 * size, which fixes the layout, and the comments give that layout so the expected pixel
 * coordinates can be traced. Painting goes through the shared helpers of ChartTests.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using pictureView;
using Xunit;

namespace CommManager.Tests
{
    public class Charts3DTests
    {
        /// <summary>
        /// A single left click at the given point, with no wheel movement.
        /// </summary>
        static MouseEventArgs Left(int x, int y) => new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);

        // The mouse reaches the charts through the same On* calls the window system makes.
        class Waterfall : CTure3DPicViewer
        {
            /// <summary>
            /// The picked curve's depth and X value, read back after a click.
            /// </summary>
            public int PickedZ => zCursorValue;
            public double PickedX => xCursorValue;
            public void Down(int x, int y) => OnMouseDown(Left(x, y));
            public void Key(Keys k) => OnKeyDown(new KeyEventArgs(k));
        }

        class TimeWaterfall : CTure3DPicViewer2
        {
            /// <summary>
            /// The curves' time values in stored order, and the Y values of the curve at a given
            /// time.
            /// </summary>
            public DateTime[] Times => dataList.Select(d => d.zValue).ToArray();
            public double[] Y(DateTime t) => dataList.First(d => d.zValue == t).y;
            public DateTime CursorTime => zCursorValue;
            public void Key(Keys k) => OnKeyDown(new KeyEventArgs(k));
            public void Down(int x, int y) => OnMouseDown(Left(x, y));
        }

        class Polar : CJiZuoBiaoTu
        {
            /// <summary>
            /// The position and colour of the first point of each cursor layer.
            /// </summary>
            public Point[] Markers => coordinatePos.Select(l => l.list.First.Value.pt).ToArray();
            public Color[] Colors => coordinatePos.Select(l => l.list.First.Value.color).ToArray();
            public void Down(MouseButtons button, int x, int y) => OnMouseDown(new MouseEventArgs(button, 1, x, y, 0));
            public void Key(Keys k) => OnKeyDown(new KeyEventArgs(k));
        }

        class Bode : CBoTeTu
        {
            /// <summary>
            /// The current X limits, read after a box zoom.
            /// </summary>
            public double XMin => xMin;
            public double XMax => xMax;
            public void Mouse(string what, int x, int y)
            {
                // "down" begins a cursor pick or a zoom box, "move" drags it, and any other word
                // ends it with a click.
                if (what == "down") OnMouseDown(Left(x, y));
                else if (what == "move") OnMouseMove(Left(x, y));
                else OnMouseClick(Left(x, y));
            }
        }

        /// <summary>
        /// Builds a curve whose X values are its indexes 0, 1, 2 and so on.
        /// </summary>
        static YDataInfo Curve(string id, params double[] y) =>
            new YDataInfo { yID = id, arrLen = y.Length, xArr = y.Select((v, i) => (double)i).ToArray(), yArr = y };

        static Bitmap Paint(Control c) => ChartTests.Paint(c);

        static bool Near(Bitmap bmp, int x, int y, Color color) => ChartTests.Near(bmp, x, y, color);

        [Fact]
        public void WaterfallDrawsCurvesAtTheirDepthAndPicksTheClickedOne()
        {
            // 400x300: origin (25,256), X axis 265 px, Y 134 px, Z axis 100 px at 45° (70,70)
            var chart = new Waterfall { Size = new Size(400, 300) };
            chart.PicLineStyle.Color = Color.Red;
            double[] x = { 0, 5, 10 }, y = { 4, 4, 4 };
            chart.AddPoints(3, 0, x, y);
            chart.AddPoints(3, 10, x, y);
            var bmp = Paint(chart);
            // the front curve (z 10) runs along y 122 from x 25 to 290, the one at z 0 lies 73 px
            // further up and right, and the front one's fill hides it below 122
            Assert.True(Near(bmp, 150, 122, Color.Red));
            Assert.True(Near(bmp, 330, 49, Color.Red));
            Assert.False(Near(bmp, 330, 122, Color.Red));
            chart.AddCursorClicked();
            // x 150 lies 125 px along the 265 px axis, about 4.7 on a 0 to 10 scale, so the
            // nearest point is 5; y 200 lies below the back curve, so the front curve at z 10 is
            // picked.
            chart.Down(150, 200);
            Assert.Equal(10, chart.PickedZ);
            Assert.Equal(5, chart.PickedX);
            // y 100 lies above the front curve, so the back curve at z 0 is picked.
            chart.Down(150, 100);
            Assert.Equal(0, chart.PickedZ);
            // A turns the Z axis 10° up, and the back curve now starts left of x 98
            Assert.False(Near(bmp, 90, 48, Color.Red));
            chart.Key(Keys.A);
            Assert.True(Near(Paint(chart), 90, 48, Color.Red));
        }

        [Fact]
        public void TimeWaterfallKeepsTimeOrderReplacesAnEqualTimeAndMovesItsCursor()
        {
            var t0 = new DateTime(2024, 1, 1, 12, 0, 0);
            double[] x = { 0, 1, 2 };
            var chart = new TimeWaterfall { Size = new Size(400, 300) };
            chart.AddPoints(3, t0.AddSeconds(10), x, new double[] { 1, 1, 1 });
            chart.AddPoints(3, t0, x, new double[] { 2, 2, 2 });
            chart.AddPoints(3, t0.AddSeconds(20), x, new double[] { 3, 3, 3 });
            // Adding a second curve at t0 + 10 s replaces the first instead of adding a duplicate,
            // and curves stay sorted by time whatever order they arrive in.
            chart.AddPoints(3, t0.AddSeconds(10), x, new double[] { 5, 5, 5 });
            Assert.Equal(new[] { t0, t0.AddSeconds(10), t0.AddSeconds(20) }, chart.Times);
            Assert.Equal(5, chart.Y(t0.AddSeconds(10))[0]);
            chart.RemovePoint(t0.AddSeconds(10));
            Assert.False(chart.ContainsZValue(t0.AddSeconds(10)));
            Assert.True(chart.ContainsZValue(t0));
            // Removing a time that is no longer present throws ArgumentException.
            Assert.Throws<ArgumentException>(() => chart.RemovePoint(t0.AddSeconds(10)));

            // With two times left, PageUp wraps from the first to the last and PageDown wraps
            // back.
            chart.Key(Keys.PageUp);
            Assert.Equal(t0, chart.CursorTime);
            chart.Key(Keys.PageUp);
            Assert.Equal(t0.AddSeconds(20), chart.CursorTime);
            chart.Key(Keys.PageDown);
            Assert.Equal(t0, chart.CursorTime);
            // End takes the limits from the data: 20 s over the 100 px Z axis, 70 px up at 45°
            chart.Key(Keys.End);
            Paint(chart);
            chart.AddCursorClicked();
            // y 186 is 70 px above the origin at 256, the far end of the Z axis, which is t0 + 20
            // s; y 250 lies near the origin, which is t0.
            chart.Down(200, 186);
            Assert.Equal(t0.AddSeconds(20), chart.CursorTime);
            chart.Down(200, 250);
            Assert.Equal(t0, chart.CursorTime);
        }

        [Fact]
        public void PolarMarkersSnapToTheNearestPointAndFollowTheKeysRotationAndZoom()
        {
            // 336x336: centre (168,168), largest radius 151; the cursor sits at half of it, at the top
            var chart = new Polar { Size = new Size(336, 336) };
            // The chart is painted before and after the cursor is added, so the layout exists when
            // the marker is placed.
            Paint(chart);
            chart.AddCursorClicked();
            Paint(chart);
            // Half of radius 151 is about 75, so the marker sits at 168 - 75 = 93, straight above
            // the centre.
            Assert.Equal(new Point(168, 93), chart.Markers[0]);
            chart.curveAddCursor = true;
            // The right click does not add a layer, and the left click at (200,200) adds none
            // either, being away from the point.
            chart.Down(MouseButtons.Right, 172, 96);
            chart.Down(MouseButtons.Left, 200, 200);
            Assert.Single(chart.Markers);
            // A left click near the existing point adds a second layer snapped to the same point
            // (168,93).
            chart.Down(MouseButtons.Left, 172, 96);
            Assert.Equal(new[] { new Point(168, 93), new Point(168, 93) }, chart.Markers);
            Assert.Equal(Color.FromArgb(0x77, 0xB7, 0x2E), chart.Colors[1]);
            // at most 10 layers, each with its own colour
            for (int i = 0; i < 10; i++) chart.AddCursorClicked();
            // Ten more requests stop at ten layers, and every layer has its own colour.
            Assert.Equal(10, chart.Colors.Distinct().Count());

            chart.Key(Keys.Right);
            // Right moves the marker clockwise along its circle.
            Assert.Equal(new Point(181, 94), chart.Markers[0]);
            chart.Key(Keys.Left);
            chart.MakeYBigger();
            Paint(chart);
            // After MakeYBigger the same value lies at a smaller radius, 168 - 131 = 37 px, half
            // of 75.
            Assert.Equal(new Point(168, 131), chart.Markers[0]);
            chart.MakeYSmaller();
            chart.BClockWise = false;
            Paint(chart);
            // Counter-clockwise mirrors the marker below the centre at 168 + 75 = 243.
            Assert.Equal(new Point(168, 243), chart.Markers[0]);
            chart.BClockWise = true;
            chart.ClockWiseRotationAngel = Math.PI / 2;
            Paint(chart);
            // A rotation of π/2 moves the top position to the left, 75 px from the centre.
            Assert.Equal(new Point(93, 168), chart.Markers[0]);
        }

        [Fact]
        public void PolarChartDrawsItsCurves()
        {
            // 336x336: centre (168,168), the drawing area of 302 px spans the value 1 on either axis
            var chart = new Polar { Size = new Size(336, 336) };
            chart.PicLineStyle.Color = Color.Red;
            // 302 px span one unit, so 0.25 lies 75.5 px from the centre: the two lines run at y
            // 93 and y 243 between x 92 and x 244, and x 200 falls on both.
            foreach (double y in new[] { 0.25, -0.25 })
                chart.rYDataInfoBaseMapList.AddLast(new YDataInfo { arrLen = 2, xArr = new[] { -0.25, 0.25 }, yArr = new[] { y, y } });
            var bmp = Paint(chart);
            Assert.True(Near(bmp, 200, 93, Color.Red));
            Assert.True(Near(bmp, 200, 243, Color.Red));
        }

        [Fact]
        public void BodeCursorReadsBothCurvesAndTheBoxZoomsIn()
        {
            // 400x300: curve area (20,15)-(380,285), x 0..4 puts the points 90 px apart from 20
            var chart = new Bode { Size = new Size(400, 300) };
            var gain = Curve("dB", 0, -1, -3, -10, -20);
            var phase = Curve("deg", 0, -20, -45, -70, -85);
            chart.rYDataInfoBaseMapList.AddLast(gain);
            chart.rYDataInfoBaseMapList.AddLast(phase);
            chart.AutomateScaleXY();
            chart.AddCursorClicked();
            // x 205 is (205 - 20) / 90, about 2.06, so the cursor snaps to index 2 on both curves.
            chart.Mouse("down", 205, 100);
            var bmp = Paint(chart);
            Assert.Equal(2, gain.xCursorValue);
            Assert.Equal(-3, gain.yArr[gain.xCursorIndex]);
            Assert.Equal(-45, phase.yArr[phase.xCursorIndex]);
            // The cursor is drawn as a dark blue vertical line, so a pixel far below the click
            // carries its colour.
            Assert.Equal(Color.DarkBlue.ToArgb(), bmp.GetPixel(205, 250).ToArgb());

            chart.AddCursorClicked();
            chart.AreaScaleClicked();
            // The box from x 110 to x 290 maps to (110 - 20) / 90 = 1 and (290 - 20) / 90 = 3,
            // which become the new X limits.
            chart.Mouse("down", 110, 50);
            chart.Mouse("move", 290, 200);
            chart.Mouse("click", 290, 200);
            Assert.Equal(1, chart.XMin, 9);
            Assert.Equal(3, chart.XMax, 9);
            // The Y limits follow the box's vertical span in the old scale.
            Assert.InRange(gain.yMax, -2.6, -2.58);
            Assert.InRange(gain.yMin, -13.71, -13.69);
        }

        [Fact]
        public void ChartsWithoutCurvesPaintAndAClickPicksNothing()
        {
            var chart = new Waterfall { Size = new Size(400, 300) };
            chart.AddPoints(3, 7, new double[] { 0, 1, 2 }, new double[] { 1, 2, 1 });
            // After all curves are removed, painting still works and a click leaves depth 0 and X
            // -1, meaning nothing was picked.
            chart.RemoveAllZValue();
            Paint(chart);
            chart.AddCursorClicked();
            chart.Down(150, 200);
            Assert.Equal(0, chart.PickedZ);
            Assert.Equal(-1, chart.PickedX);

            var bode = new Bode { Size = new Size(400, 300) };
            // A chart with no curves scales, paints and zooms without leaving XMin at anything
            // other than 0.
            bode.AutomateScaleXY();
            bode.AddCursorClicked();
            bode.Mouse("down", 205, 100);
            Paint(bode);
            bode.MakeYBigger();
            Assert.Equal(0, bode.XMin);
        }

        [Fact]
        public void PolarMarkerIsPlacedWhenAddedAndKeepsItsRadiusOverRelayouts()
        {
            var chart = new Polar { Size = new Size(336, 336) };
            Paint(chart);
            chart.AddCursorClicked();
            // The marker is placed as soon as it is added, at half the largest radius.
            Assert.Equal(new Point(168, 93), chart.Markers[0]);
            // half the size (largest radius 75): the marker stays at half of it over two relayouts
            chart.Size = new Size(168, 168);
            chart.AutomateScaleXY();
            chart.AutomateScaleXY();
            Assert.Equal(new Point(84, 47), chart.Markers[0]);
            // and after a relayout at zero size
            chart.Size = Size.Empty;
            chart.AutomateScaleXY();
            chart.Size = new Size(168, 168);
            chart.AutomateScaleXY();
            Assert.Equal(new Point(84, 47), chart.Markers[0]);
        }

        [Fact]
        public void TimeWaterfallPaintKeepsThePickedCurveAndDrawsACurveOfOnePoint()
        {
            // limits from the settings: t0 - 100 s to t0 + 15 s, the curve at t0 + 20 s lies past them
            var t0 = new DateTime(2024, 1, 1, 12, 0, 0);
            var chart = new TimeWaterfall { Size = new Size(400, 300), ZMinOriginal = t0.AddSeconds(-100), ZMaxOriginal = t0.AddSeconds(15) };
            chart.AddPoints(3, t0, new double[] { 0, 1, 2 }, new double[] { 2, 2, 2 });
            chart.AddPoints(3, t0.AddSeconds(20), new double[] { 0, 1, 2 }, new double[] { 3, 3, 3 });
            Paint(chart);
            chart.AddCursorClicked();
            // The click at the far end of the Z axis still picks the curve at t0 + 20 s, and
            // painting keeps that pick even though the time lies past the set limits.
            chart.Down(200, 186);
            Paint(chart);
            Assert.Equal(t0.AddSeconds(20), chart.CursorTime);
            // A curve of a single point is added and painted to check that a one-point curve
            // draws.
            chart.AddPoints(1, t0.AddSeconds(5), new double[] { 1 }, new double[] { 2 });
            Paint(chart);
        }
    }
}
