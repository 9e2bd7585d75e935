/*
 * Owner-drawn horizontal scrollbar. Mouse input and the Value setter keep the value within
 * [minimum, maximum] and raise ValueChanged. The layout helpers (ArrowLength, TrackLength,
 * GetThumbSize, ThumbRect) turn that value into the pixel positions used for both hit-testing and
 * painting. Dragging stores the grab offset on mouse down, converts mouse X back to a value on
 * move, and clears the offset on mouse up. The arrow and grip bitmaps are static and load once, on
 * the first paint of any instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using VelriFen.Properties;

namespace VelriFen.UCs
{
    /// <summary>
    /// 自绘水平滚动条：渐变的滚动区与滑块、已用百分比填充、两端箭头与滑块抓手图片
    /// </summary>
    public class ScrollBarEx : Control
    {
        private int maximum = 100, minimum = 0, value = 0;
        private List<double> lsValues;
        private int dragOffset = -1;       //拖动滑块时鼠标相对滑块左边的偏移，-1 表示未拖动

        /// <summary>
        /// 滑块的最小长度
        /// </summary>
        protected const int MinThumbSize = 10;

        private static Bitmap arrowLeft, arrowRight, grip;

        public event EventHandler ValueChanged;

        public ScrollBarEx()
        {
            // Double buffering, with all painting done in WM_PAINT, avoids flicker; ResizeRedraw
            // repaints on every resize so the layout is recomputed.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        #region 颜色与渐变
        public Color BackBorderColor { get; set; } = Color.Gray;
        public Color BackFromColor { get; set; } = Color.Gainsboro;
        public Color BackToColor { get; set; } = Color.White;
        public LinearGradientMode BackLinearGradientMode { get; set; } = LinearGradientMode.Vertical;
        /// <summary>
        /// 滚动区中最小值到当前值部分的填充色（BackUsedShowPercent 为 true 时）
        /// </summary>
        public Color BackUsedPercentColor { get; set; } = Color.CornflowerBlue;
        public bool BackUsedShowPercent { get; set; } = true;
        public Color BarBorderColor { get; set; } = Color.Gray;
        public Color BarFromColor { get; set; } = Color.White;
        public Color BarToColor { get; set; } = Color.Gainsboro;
        public LinearGradientMode BarLinearGradientMode { get; set; } = LinearGradientMode.Vertical;
        #endregion

        public int Maximum
        {
            get { return maximum; }
            // Lowering the maximum below the minimum pulls the minimum down: with minimum 20,
            // Maximum = 10 makes both 10. Reassigning Value then clamps it again and raises
            // ValueChanged if it moved.
            set { maximum = value; minimum = Math.Min(minimum, value); Value = this.value; }
        }

        public int Minimum
        {
            get { return minimum; }
            // Mirror rule: raising the minimum above the maximum lifts the maximum.
            set { minimum = value; maximum = Math.Max(maximum, value); Value = this.value; }
        }

        public int LargeChange { get; set; } = 10;

        public int SmallChange { get; set; } = 1;

        /// <summary>
        /// 限制在 [Minimum, Maximum] 之内，改变时引发 ValueChanged
        /// </summary>
        public int Value
        {
            get { return value; }
            set
            {
                // Out-of-range values are clamped rather than rejected, and an unchanged value
                // returns early, so no repaint or event fires.
                int v = Math.Max(minimum, Math.Min(maximum, value));
                if (v == this.value) return;
                this.value = v;
                Invalidate();
                OnValueChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// 离散值表：设置后范围为其下标 0 ~ Count-1
        /// </summary>
        public List<double> LsValues
        {
            get { return lsValues; }
            set
            {
                lsValues = value;
                if (value != null && value.Count > 0)
                {
                    Minimum = 0;
                    // Minimum is set first. With a list of 5 items the range becomes 0..4 and a
                    // value of 7 clamps to 4; a null or empty list leaves the range unchanged.
                    Maximum = value.Count - 1;
                }
            }
        }

        protected virtual void OnValueChanged(EventArgs e)
        {
            if (ValueChanged != null) ValueChanged(this, e);
        }

        #region 布局
        /// <summary>
        /// 两端箭头按钮的长度
        /// </summary>
        protected int ArrowLength
        {
            // Arrows are square up to half the width, so a 200×20 bar has 20-pixel arrows, and a
            // very narrow bar gives its whole width to the arrows.
            get { return Math.Min(Height, Width / 2); }
        }

        /// <summary>
        /// 两箭头之间的滚动区长度
        /// </summary>
        protected int TrackLength
        {
            get { return Width - 2 * ArrowLength; }
        }

        /// <summary>
        /// 滑块长度随 LargeChange 占范围的比例自动变化；范围小于 LargeChange 时会超出滚动区（见 ScrollbarExAutoThumb）
        /// </summary>
        protected virtual int GetThumbSize()
        {
            // Max(1, ...) avoids division by zero on an empty range. On a 160-pixel track with
            // LargeChange 10 over a range of 100, the thumb is 16 pixels.
            return Math.Max(MinThumbSize, TrackLength * LargeChange / Math.Max(1, maximum - minimum));
        }

        private Rectangle ThumbRect()
        {
            int thumb = GetThumbSize();
            int range = maximum - minimum;
            // The long cast keeps the product from overflowing int. Value 50 in 0..100 with a
            // 16-pixel thumb gives x = 20 + 50·144/100 = 92.
            int x = ArrowLength + (range > 0 ? (int)((long)(value - minimum) * (TrackLength - thumb) / range) : 0);
            return new Rectangle(x, 0, thumb, Height - 1);
        }
        #endregion

        #region 鼠标
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left) return;
            Rectangle thumb = ThumbRect();
            // Hits are tested in order: the arrow zones first, then the thumb, then paging to its
            // left or right. Testing against thumb.Y makes the thumb check depend only on X.
            if (e.X < ArrowLength) Value -= SmallChange;
            else if (e.X >= Width - ArrowLength) Value += SmallChange;
            else if (thumb.Contains(e.X, thumb.Y)) dragOffset = e.X - thumb.X;
            else if (e.X < thumb.X) Value -= LargeChange;
            else Value += LargeChange;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // free is the distance the thumb can travel; when no drag is under way or there is no
            // room to move, nothing changes.
            int free = TrackLength - GetThumbSize();
            if (dragOffset < 0 || free <= 0) return;
            int x = e.X - dragOffset - ArrowLength;
            // This inverts ThumbRect: a thumb left edge 72 pixels into a 144-pixel free span maps
            // to 0 + round(72·100/144) = 50. Positions beyond the track are clamped by Value.
            Value = minimum + (int)Math.Round((double)x * (maximum - minimum) / free);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            dragOffset = -1;
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // Wheel up (positive Delta) moves left by one SmallChange per event, whatever the size
            // of Delta.
            Value -= Math.Sign(e.Delta) * SmallChange;
        }
        #endregion

        #region 绘制
        private static void FillGradient(Graphics g, Rectangle r, Color from, Color to, LinearGradientMode mode, Color border)
        {
            // A LinearGradientBrush cannot be created on an empty rectangle, so zero-size areas
            // are skipped.
            if (r.Width <= 0 || r.Height <= 0) return;
            using (LinearGradientBrush brush = new LinearGradientBrush(r, from, to, mode))
                g.FillRectangle(brush, r);
            using (Pen pen = new Pen(border))
                g.DrawRectangle(pen, r);
        }

        private static void DrawCentered(Graphics g, Image img, Rectangle r)
        {
            if (img != null)
                g.DrawImage(img, r.X + (r.Width - img.Width) / 2, r.Y + (r.Height - img.Height) / 2, img.Width, img.Height);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The first paint of any instance loads the shared images. The down-arrow image is
            // cloned twice and each copy is turned a quarter turn, one each way, to make the left
            // and right arrows, so the resource itself is never rotated.
            if (grip == null)
            {
                grip = ScrollBarResources.GripNormal;
                arrowLeft = (Bitmap)ScrollBarResources.ScrollBarArrowDown.Clone();
                arrowRight = (Bitmap)ScrollBarResources.ScrollBarArrowDown.Clone();
                arrowLeft.RotateFlip(RotateFlipType.Rotate90FlipNone);
                arrowRight.RotateFlip(RotateFlipType.Rotate270FlipNone);
            }
            Graphics g = e.Graphics;
            int arrow = ArrowLength, h = Height - 1;
            // Each rectangle is one pixel narrower and shorter than its area, because
            // DrawRectangle draws the border one pixel past the width and height.
            Rectangle track = new Rectangle(arrow, 0, TrackLength - 1, h);
            FillGradient(g, track, BackFromColor, BackToColor, BackLinearGradientMode, BackBorderColor);
            // The fill covers min..value in proportion: value 50 in 0..100 on a 160-pixel track
            // fills 158·50/100 = 79 pixels inside the border.
            if (BackUsedShowPercent && maximum > minimum && value > minimum)
                using (SolidBrush brush = new SolidBrush(BackUsedPercentColor))
                    g.FillRectangle(brush, arrow + 1, 1, (int)((long)(TrackLength - 2) * (value - minimum) / (maximum - minimum)), h - 1);

            Rectangle left = new Rectangle(0, 0, arrow - 1, h), right = new Rectangle(Width - arrow, 0, arrow - 1, h);
            FillGradient(g, left, BarFromColor, BarToColor, BarLinearGradientMode, BarBorderColor);
            FillGradient(g, right, BarFromColor, BarToColor, BarLinearGradientMode, BarBorderColor);
            DrawCentered(g, arrowLeft, left);
            DrawCentered(g, arrowRight, right);

            // The thumb is painted last so it sits on top of the track fill.
            Rectangle thumb = ThumbRect();
            FillGradient(g, thumb, BarFromColor, BarToColor, BarLinearGradientMode, BarBorderColor);
            DrawCentered(g, grip, thumb);
        }
        #endregion
    }
}
