/*
 * Reads the seven-segment viewers back from their bitmaps. Lit probes one pixel inside each
 * segment and the decimal point, and counts a segment as lit when it is the white foreground
 * colour. Panel builds a panel with one 60-pixel cell per digit and 4-pixel margins, and Cells
 * reads its first cells in order.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using pictureView;
using Xunit;

namespace CommManager.Tests
{
    public class DigitsTests
    {
        // Lit segments A-G (and "." for the point) read back from a cell's bitmap; margins of 4 px.
        static string Lit(Control cell)
        {
            var bmp = (Bitmap)((PictureBox)cell.Controls[0]).Image;
            // r and b are the last pixels inside the 4-pixel margins, and m is the middle row,
            // rounded away from zero.
            int l = 4, t = 4, r = bmp.Width - 5, b = bmp.Height - 5, cx = (l + r) / 2;
            int m = t + (int)Math.Round((b - t) / 2d, MidpointRounding.AwayFromZero);
            var probes = new[] { ("A", cx, t + 1), ("B", r - 1, (t + m) / 2), ("C", r - 1, (m + b) / 2), ("D", cx, b - 1),
                ("E", l + 1, (m + b) / 2), ("F", l + 1, (t + m) / 2), ("G", cx, m - 1), (".", r - 8, b - 8) };
            return string.Concat(probes.Where(p => bmp.GetPixel(p.Item2, p.Item3).ToArgb() == Color.White.ToArgb()).Select(p => p.Item1));
        }

        static UcDigitalPannel Panel(int digits, bool stuffZero)
        {
            var p = new UcDigitalPannel { Size = new Size(60 * digits, 100), digitNum = digits, bStuffZeroForHighDigit = stuffZero,
                bgColor = Color.Black, frColor = Color.White, dWidthOfDigitalBar = 0.1, dDPRadius = 2,
                topRemender = 4, leftRemender = 4, rightRemender = 4, bottomRemender = 4 };
            p.DigitalPannelInitialize();
            return p;
        }

        static string[] Cells(UcDigitalPannel p, int digits) => p.Controls.Cast<Control>().Take(digits).Select(Lit).ToArray();

        [Fact]
        public void DigitShowsItsSegmentsAndThePoint()
        {
            var v = new UCDigitalViewer();
            v.DrawDigit(2, false);
            Assert.Equal("ABDEG", Lit(v));
            v.DrawDigit(7, true);
            Assert.Equal("ABC.", Lit(v));
        }

        [Fact]
        public void PanelShowsFloatsZeroStuffedOrBlankWithSign()
        {
            var p = Panel(5, true);
            p.DrawFloat(12.5f, 2);
            // Worked: 12.5 with two decimals in five zero-stuffed cells reads 0, 1, 2 with the
            // point, 5, 0; unstuffed, -3.25 puts the minus sign (G alone) first and leaves the
            // second cell blank.
            Assert.Equal(new[] { "ABCDEF", "BC", "ABDEG.", "ACDFG", "ABCDEF" }, Cells(p, 5));
            p.bStuffZeroForHighDigit = false;
            p.DrawFloat(-3.25f, 2);
            Assert.Equal(new[] { "G", "", "ABCDG.", "ABDEG", "ACDFG" }, Cells(p, 5));
        }

        [Fact]
        public void DigitPastTheGlyphsOrMoreDigitsThanCells()
        {
            var v = new UCDigitalViewer();
            // 18 has no glyph, so only the point is lit.
            v.DrawDigit(18, true);
            Assert.Equal(".", Lit(v));
            var p = Panel(4, true);
            // 12345.6 needs more digits than the four cells, and the expected cells read 3, 4, 5
            // with the point, 6.
            p.DrawFloat(12345.6f, 1);
            Assert.Equal(new[] { "ABCDG", "BCFG", "ACDFG.", "ACDEFG" }, Cells(p, 4));
        }

        [Fact]
        public void PanelsCellUnderTheDigitsShowsTheTopDigit()
        {
            var p = Panel(4, true);
            p.dDPRadius = 20;
            p.DrawFloat(12.34f, 2);
            // Controls[5] lies past the four digit cells; with a point radius of 20 the test
            // expects it to show 1, the leading digit of 12.34.
            Assert.Equal("BC", Lit(p.Controls[5]));
        }
    }
}
