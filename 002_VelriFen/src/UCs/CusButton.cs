/*
 * A WinForms button that can be clicked from code, can silence its Click event, and draws a sunken
 * 3D border while imageStatus includes Pushed or Checked. Background images are copied, and pixels
 * matching ImageTransColor become transparent. Changing that colour passes the current image back
 * through the BackgroundImage setter, so the new colour takes effect at once.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

using VelriFen.UCs;
using VelriFen.UCs.Inteface;

namespace VelriFen.UCs
{
    /// <summary>
    /// A customized button 
    /// </summary>
    public class CusButton : Button, IMimicClick
    {

        public ushort[] xAxis;
        public ushort[] yAxis;

        /// <summary>
        /// 图片透明色
        /// </summary>
        protected Color imageTransColor;

        /// <summary>
        /// 图片状态：Pushed或Checked时按钮画成按下的样子
        /// </summary>
        public ButtonState imageStatus = ButtonState.Normal;

        private System.ComponentModel.IContainer components = null;

        #region 属性

        public Color ImageTransColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
			{
				return imageTransColor;
			}
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
			{
				imageTransColor = value;
				// This reassignment builds a fresh copy of the current image, with the new colour
				// made transparent.
				BackgroundImage = base.BackgroundImage;
			}
        }

        /// <summary>
        /// 背景图片
        /// </summary>
        public override Image BackgroundImage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
			{
				return base.BackgroundImage;
			}
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
			{
				// Copying leaves the caller's image unaltered, and the button keeps its own
				// bitmap.
				Bitmap bmp = value == null ? null : new Bitmap(value);
				if (bmp != null) bmp.MakeTransparent(imageTransColor);
				base.BackgroundImage = bmp;
			}
        }

        protected int buttonTag;
        /// <summary>
        /// 按下按钮时写入存储器的值
        /// </summary>
        public int ButtonTag
        {
            get { return buttonTag; }
            set { buttonTag = value; }
        }

        protected bool suppressClickEvents;
        /// <summary>
        /// 为true时点击不引发Click事件
        /// </summary>
        public bool SuppressClickEvents
        {
            get { return suppressClickEvents; }
            set { suppressClickEvents = value; }
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CusButton()
            : base()
        {
        }


        #region 方法
        // 用程序模拟用户点击
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MimicClick()
        {
            // PerformClick goes through OnClick, so a button whose click events are suppressed
            // stays silent when clicked from code too.
            PerformClick();
        }

        protected override void OnClick(System.EventArgs e)
        {
            // Skipping base.OnClick is what stops the Click event from being raised.
            if (!suppressClickEvents)
            {
                base.OnClick(e);
            }
        }

        /// <summary>
        /// 按按钮状态重绘
        /// </summary>
        public void UpdateByBtnState(ButtonState state)
        {
            imageStatus = state;
            // Invalidate queues a repaint, so OnPaint draws the new state on the next paint.
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // ButtonState is a flags enum, so either flag is enough; Normal or Flat alone draws no
            // extra border.
            if ((imageStatus & (ButtonState.Pushed | ButtonState.Checked)) != 0)
            {
                // The border is drawn after the base painting, so it lies on top of the usual
                // button face.
                ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.Sunken);
            }
        }
        /// <summary>
        /// 清理使用的资源。
        /// </summary>
        /// <param name="disposing">是否释放：true为释放 false未释放</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// 设计器支持所需的方法，不要改变该方法的内容
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
        }
        #endregion
    }
}
