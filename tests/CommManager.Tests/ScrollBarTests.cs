/*
 * Drives the custom scroll bars through their protected mouse handlers and their drawing, checking
 * value changes, clamping, thumb sizing, painting, a timed flash, background scaling and loading
 * from register memory. Two reflection helpers call the mouse handlers directly and read the
 * private thumb length, so each test can work out where a click lands from the bar's width, height
 * and range. The labelled user controls are checked through their inner bar and the events they
 * pass on.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using VelriFen.UCs;
using VelriFen.UCs.CusScrollbar;
using Xunit;

namespace CommManager.Tests
{
    public class ScrollBarTests
    {
        // What the user's mouse hands to the bar: its protected On… handler.
        static void Mouse(ScrollBarEx bar, string handler, int x, int delta = 0) =>
            typeof(ScrollBarEx).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null)
                .Invoke(bar, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, bar.Height / 2, delta) });

        /// <summary>
        /// Reads the non-public GetThumbSize result in pixels, so tests can place clicks on the
        /// thumb and check its length.
        /// </summary>
        static int ThumbSize(ScrollBarEx bar) =>
            (int)typeof(ScrollBarEx).GetMethod("GetThumbSize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(bar, null);

        [Fact]
        public void ClickDragAndWheelChangeTheValueAndTheLabelledBarPassesItOn()
        {
            var uc = new UCScrollbar3lbl { Size = new Size(450, 29) };
            using (uc)
            {
                uc.SetMaxMin(100, 0);
                int raised = 0;
                uc.ScrollValueChanged += (s, e) => raised++;
                var bar = uc.hScrollBar1;
                // Each arrow button is square, one bar height wide, so the track is the width
                // minus both arrows.
                int arrow = bar.Height, track = bar.Width - 2 * arrow;

                Mouse(bar, "OnMouseDown", bar.Width - 1);                   // right arrow: SmallChange
                Assert.Equal(1, uc.Value);
                Mouse(bar, "OnMouseDown", bar.Width - arrow - 2);           // track right of the thumb: LargeChange
                Assert.Equal(11, uc.Value);
                // The thumb's left edge at value 11 of the 0..100 range is the arrow plus 11/100
                // of the free travel (track minus thumb), integer-divided. Clicking two pixels in
                // grabs the thumb rather than the track.
                int thumbX = arrow + 11 * (track - ThumbSize(bar)) / 100;
                Mouse(bar, "OnMouseDown", thumbX + 2);                      // drag the thumb to the right end
                Mouse(bar, "OnMouseMove", bar.Width);
                Mouse(bar, "OnMouseUp", bar.Width);
                Assert.Equal(100, uc.Value);
                Mouse(bar, "OnMouseMove", arrow);                           // released: moving no longer drags
                Mouse(bar, "OnMouseWheel", arrow, 120);
                Assert.Equal(99, uc.Value);
                // Four events are expected: the arrow, the track click, the whole drag that lands
                // on 100, and the wheel step of 120 that takes the value back to 99. The move
                // after release adds none.
                Assert.Equal(4, raised);

                // With this flag set, the shrink below must pull the value to the new maximum of
                // 50 without raising ScrollValueChanged.
                uc.bIsChangeingRange = true;                                // range changes stay silent
                uc.SetMaxMin(50, 0);
                Assert.Equal(50, uc.Value);
                Assert.Equal(4, raised);

                // Setting the unit replaces the text after the '#' in the second label's name.
                uc.Lbl2Name = "实际值#mm";
                uc.Lbl2UnitName = "cm";
                Assert.Equal("实际值#cm", uc.Label2.Text);
            }
        }

        [Fact]
        public void BarPaintsTrackPercentFillThumbAndItsResourceImages()
        {
            // Value 50 puts the used-colour fill over about the left half of the track, so pixel
            // 40 falls inside it and pixel 170 outside. Equal gradient colours make the arrow area
            // solid blue.
            var bar = new ScrollBarEx { Size = new Size(200, 20), BackUsedShowPercent = true, BackUsedPercentColor = Color.Red, BarFromColor = Color.Blue, BarToColor = Color.Blue, Value = 50 };
            using (bar)
            using (var bmp = new Bitmap(200, 20))
            {
                bar.DrawToBitmap(bmp, new Rectangle(0, 0, 200, 20));
                Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(40, 10).ToArgb());     // used part of the track
                Assert.NotEqual(Color.Red.ToArgb(), bmp.GetPixel(170, 10).ToArgb()); // unused part
                Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(5, 5).ToArgb());      // arrow button
            }
        }

        [Fact]
        public void AutoThumbNeverExceedsTheTrack()
        {
            // Both bars are 30 by 12, so two 12-pixel arrows leave a 6-pixel track. LargeChange 50
            // against Maximum 5 asks for a thumb far longer than that.
            var plain = new ScrollBarEx { Size = new Size(30, 12), Maximum = 5, LargeChange = 50 };
            var auto = new ScrollbarExAutoThumb { Size = new Size(30, 12), Maximum = 5, LargeChange = 50 };
            Assert.True(ThumbSize(plain) > 6);          // the auto-length thumb overruns the 6-pixel track
            Assert.Equal(6, ThumbSize(auto));
            auto.Size = new Size(120, 12);              // track 96: 96*50/55
            // 96 * 50 / (5 + 50) = 87.27, truncated to 87.
            Assert.Equal(87, ThumbSize(auto));
            auto.Maximum = 1000;                        // small share: the minimum thumb
            // 96 * 50 / 1050 is about 4, so the thumb is raised to its 10-pixel floor.
            Assert.Equal(10, ThumbSize(auto));
        }

        [Fact]
        public void ValueOutsideTheRangeIsClampedAndRangeChangesPullItIn()
        {
            var bar = new ScrollBarEx { Minimum = 10, Maximum = 20 };
            var seen = new List<int>();
            bar.ValueChanged += (s, e) => seen.Add(bar.Value);
            // 500 is clamped to Maximum 20 and raises one event with that value.
            bar.Value = 500;
            bar.Value = 500;                            // unchanged: no event
            bar.Value = -5;
            // Moving Maximum below Minimum drags Minimum down to 5. It also pulls the current
            // value 10 into the new range, which raises the third event.
            bar.Maximum = 5;                            // below Minimum: Minimum follows
            Assert.Equal(new[] { 20, 10, 5 }, seen);
            Assert.Equal(5, bar.Minimum);
            // A value list switches the range to list indices, so three entries give 0..2.
            bar.LsValues = new List<double> { 1.5, 2.5, 3.5 };
            Assert.Equal(0, bar.Minimum);
            Assert.Equal(2, bar.Maximum);
        }

        [Fact]
        public void OneLabelBarFlashesUpAndDownThroughItsRange()
        {
            var uc = new UCScrollbar1lbl { Size = new Size(300, 29) };
            using (uc)
            {
                // The range 100..110 is walked in steps of 2 and then bounces between 108 and 110,
                // as the expected sequence shows.
                uc.SetMaxMin(110, 100);
                // Creates the handle so that work marshalled to the UI thread can run.
                uc.CreateControl();
                var seen = new ConcurrentQueue<int>();
                int ui = Thread.CurrentThread.ManagedThreadId, elsewhere = 0;
                uc.ScrollValueChanged += (s, e) => { seen.Enqueue(uc.Value); if (Thread.CurrentThread.ManagedThreadId != ui) elsewhere++; };
                uc.FlashScrollBar();
                var until = DateTime.Now.AddSeconds(5);
                // Pumps the message loop every 20 ms until ten values are seen and the flash is
                // over. It gives up after 5 s, so a stuck flash fails instead of hanging.
                while ((seen.Count < 10 || uc.bInflash) && DateTime.Now < until) { Application.DoEvents(); Thread.Sleep(20); }
                Assert.False(uc.bInflash);
                Assert.Equal(new[] { 102, 104, 106, 108, 110, 108, 110, 108, 110, 108 }, seen.ToArray());
                Assert.Equal(0, elsewhere);   // the bar changes on the UI thread
                Assert.False(uc.Label1.Visible);
            }
        }

        [Fact]
        public void TwoLabelBarScalesItsBackgroundFromTheOriginal()
        {
            var org = new Bitmap(10, 10);
            // Size changes rescale from the original bitmap each time, never from the previous
            // scaled copy.
            var uc = new UCScrollbar2lbl { BackgroundImage = org };
            uc.Size = new Size(200, 30);
            // Each scaled copy is one pixel larger than the control in both directions, so 200 by
            // 30 gives 201 by 31.
            Assert.Equal(new Size(201, 31), uc.BackgroundImage.Size);
            var first = uc.BackgroundImage;
            uc.Size = new Size(100, 20);
            Assert.Equal(new Size(101, 21), uc.BackgroundImage.Size);
            // A disposed Bitmap throws ArgumentException when its properties are read.
            Assert.Throws<ArgumentException>(() => first.Width);  // the earlier scaled copy is released
            Assert.Equal(10, org.Width);
        }

        [Fact]
        public void MemoryFedBarLoadsItsRangeAndSavesItsValue()
        {
            var bar = new HScrollImpMem { Name = "sbMem" };
            CtrlMemTests.WithForm(new[] { "sbMem=$(WriteAddr|HOLDTREGR7:R)$(ParaExps|HOLDTREGR7:R|HOLDTREGR8:R|HOLDTREGR9:R)" },
                (form, mems) =>
                {
                    // Registers 7, 8 and 9 are seeded with 30, 10 and 50, which the entry maps to
                    // the value, minimum and maximum in that order.
                    mems.SetUshortValues("HOLDTREG", 7, new ushort[] { 30, 10, 50 });
                    // The bar joins the form in the setup callback, before the check callback
                    // reads it.
                    form.Controls.Add(bar);
                },
                (form, mems) =>
                {
                    Assert.Equal((30, 10, 50), (bar.Value, bar.Minimum, bar.Maximum));
                    // The border limits take the same loaded minimum and maximum.
                    Assert.Equal((10, 50), (bar.MinBorder, bar.MaxBorder));
                    bar.Value = 45;
                    // Saving writes 45 to register 7, the bar's write address.
                    form.CtrlMemOp.TrySaveCtrlDataToMemEach(bar, mems);
                    ushort v = 0;
                    mems.GetUshortValue("HOLDTREG", 7, ref v);
                    Assert.Equal(45, v);
                });
        }
    }
}
