/*
 * Shows a number as a row of UCDigitalViewer cells. DigitalPannelInitialize must run first: it
 * clears the child controls, builds digitNum + 2 cells and copies the public colour and spacing
 * fields into each one, so those fields have to be set before it is called. DrawDigitalPannel
 * draws digit codes that the caller supplies. DrawFloat splits a float into digit codes, blanks or
 * the minus code, plus a point flag. Both then move the last cell into a box worked out from the
 * point radius and draw one more digit there. Cell digitNum is laid out but neither method redraws
 * it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
namespace pictureView
{
    public class UcDigitalPannel : UserControl
    {
        private IContainer components = null;
        public int digitNum;//数字的个数，从左往右从0开始编号
        public Boolean bStuffZeroForHighDigit;//是否显示数字时在高位用0补齐
        public Color bgColor;//背景的颜色
        public Color frColor;//数字的颜色
        public double dWidthOfDigitalBar;//数字柱占不包括空白空间的数字框的宽度的百分比（0~1的比例），和方框长度所占的比例也相同
        public double dDistanceFromRBToDP;//数字右边到小数点的距离，单位像素
        public double dDPRadius;//小数点的半径，单位为像素
        public double topRemender, leftRemender, rightRemender, bottomRemender;//检测条的位移
        public double pixelOfEmptyBetweenTwoBars;//空的数字条的的长度
        /// <summary>
        /// Holds digitNum + 2 cells. It stays null until DigitalPannelInitialize runs, so
        /// RefreshDigitalPannel and both Draw methods throw if called before it.
        /// </summary>
        UCDigitalViewer[] digitsViewer;//存储数字控件的数组
        /// <summary>
        /// 释放所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ResumeLayout(false);
        }
        #endregion
        public UcDigitalPannel()
        {
            InitializeComponent();
        }
        public void RefreshDigitalPannel()
        {
            foreach (UCDigitalViewer viewer in this.digitsViewer)
                viewer.RefreshDigit();
            // Focus always goes to cell 0, so the panel needs at least one cell.
            this.digitsViewer[0].Focus();
        }
        public void DigitalPannelInitialize()
        {
            // Removes the cells from any earlier call, so calling this again does not stack a
            // second set of controls.
            this.Controls.Clear();
            int colInPannel = digitNum + 2;//数字下方显示小数点
            this.digitsViewer = new UCDigitalViewer[colInPannel];
            for (int i = 0; i < colInPannel; i++)
            {
                this.digitsViewer[i] = new UCDigitalViewer();
                // Divides by digitNum, not by the cell count. With Width 120 and digitNum 4 each
                // cell is 30 px wide, so cells 4 and 5 start at 120 and 150, past the right edge.
                // A digitNum of 0 throws DivideByZeroException.
                int cellWidth = this.Width / digitNum;
                this.digitsViewer[i].Bounds = new Rectangle(i * cellWidth, 0, cellWidth, this.Height);//数字框从左往右排列
                this.digitsViewer[i].bgSbr.Color = this.bgColor;
                this.digitsViewer[i].frSbr.Color = this.frColor;
                this.digitsViewer[i].bViewDPoint = false;//默认该数字下不带有小数点
                // The side margins are taken off before the ratio is applied: 0.5 × (30 − 2 − 2)
                // gives 13 px.
                this.digitsViewer[i].widthOfDigitalBar = dWidthOfDigitalBar * (cellWidth - leftRemender - rightRemender);//比例换算为像素
                this.digitsViewer[i].pixelOfEmptyBetweenTwoBars = pixelOfEmptyBetweenTwoBars;
                this.digitsViewer[i].topRemender = this.topRemender;
                this.digitsViewer[i].leftRemender = this.leftRemender;
                this.digitsViewer[i].rightRemender = this.rightRemender;
                this.digitsViewer[i].bottomRemender = this.bottomRemender;
                this.digitsViewer[i].DrawDigitInitialize();
                this.Controls.Add(this.digitsViewer[i]);
            }
        }
        public void DrawDigitalPannel(int[] digits, Boolean[] viewPoint, int len)
        {
            // Writes into the caller's arrays. Every entry from len onward is set to digit 0 with
            // no point, and the caller sees those changes.
            for (int i = len; i < digits.Length; i++)
            {
                digits[i] = 0;
                viewPoint[i] = false;
            }
            // digits and viewPoint need at least digitNum + 2 entries: cells 0 to digitNum − 1 are
            // drawn here, and digits[digitNum + 1] is read below.
            for (int i = 0; i < digitNum; i++)
            {
                this.digitsViewer[i].DrawDigit(digits[i], viewPoint[i]);
            }
            double dRate = this.dDPRadius / this.digitsViewer[0].Width;//小数点直径占数字框的百分比
            int wWithSameOpt = Math.Max(this.digitsViewer[0].Width, (int)this.pixelOfEmptyBetweenTwoBars);//所有拥有数字框的控件宽度，取数字带上空闲空间的最大值
            // The int cast covers the whole sum before the integer /2. With cell width 30, empty
            // gap 10, radius 3, digitNum 4 and distance 5: (36 × 4 + 5) = 149, and 149 / 2 = 74.
            int origrangeX = (int)((wWithSameOpt + 2 * this.dDPRadius) * digitNum + this.dDistanceFromRBToDP) / 2;//小数点所在的X坐标，考虑横坐标
            // Width × dRate is just the radius, so this works out to Height − (int)(r / 2) − 1.
            // With Height 60 and r 3: 60 − 1 − 1 = 58.
            int origrangeY = this.digitsViewer[0].Height - (int)(this.digitsViewer[0].Width * dRate / 2) - 1;//小数点所在的Y坐标，考虑纵坐标
            // Reads the last cell's current width, so the box depends on the bounds set by the
            // previous call. The first time, with width 30: aX = 74 − 6 − 30 = 38 and bX = 74 + 36
            // = 110; aY = 55 and bY = 64.
            int aX = origrangeX - (int)(2 * dDPRadius) - Math.Max(wWithSameOpt, this.digitsViewer[digitNum + 1].Width);//左上角点设置 
            int aY = origrangeY - (int)(dDPRadius);//左上角点设置
            int bX = origrangeX + (int)(2 * dDPRadius + Math.Max(wWithSameOpt, this.digitsViewer[digitNum + 1].Width));//右下角的X坐标
            int bY = origrangeY + (int)(2 * dDPRadius);//右下角的Y坐标
            this.digitsViewer[digitNum + 1].Bounds = new Rectangle(aX, aY, bX - aX, bY - aY);//最后一个数字即为小括号中的数字 
            this.digitsViewer[digitNum + 1].DrawDigit(digits[digitNum + 1], false);//结尾填充                    
        }
        public void DrawFloat(float value, int DPointNum)
        {
            // Rounded so the power of ten is exact, for example 100 for DPointNum 2.
            int nPow = (int)Math.Round(Math.Pow(10, DPointNum));
            int intPart = (int)value;
            // Scales the value to an integer: 3.14 with DPointNum 2 gives 314. The cells show its
            // lowest digitNum digits, so 12345 in four cells reads 2345.
            int longIntPart = (int)Math.Round(value * nPow);
            // Top digit of the shown number, for the last cell.
            int first = Math.Abs(longIntPart) / (int)Math.Round(Math.Pow(10, digitNum - 1)) % 10;
            for (int i = 0; i < digitNum; i++)
            {
                // Flags the point after the units cell, DPointNum cells before the last.
                Boolean bPointFromLast = DPointNum > 0 && i == digitNum - 1 - DPointNum;
                // Digit for cell i, counted from the left. With digitNum 4 and 314, cells 0 to 3
                // get 0, 3, 1 and 4.
                int tmpDigit = Math.Abs(longIntPart) / (int)Math.Round(Math.Pow(10, digitNum - 1 - i)) % 10;
                // Only cells left of the units cell can be blanked, so the units digit always
                // shows. For 314, cell 0 is blanked because 314 < 1000. For 0.05 (scaled to 5),
                // cell 0 is blanked but cell 1 still shows 0.
                if (!bStuffZeroForHighDigit && i < digitNum - 1 - DPointNum && Math.Abs(longIntPart) < Math.Pow(10, digitNum - 1 - i))
                {
                    tmpDigit = -1;//高位不补0时显示空白
                }
                // Runs after the blank rule, so for any negative value cell 0 gets code 17, even
                // when it would have held a digit.
                if (i == 0 && value < 0)
                {
                    tmpDigit = 17;//负数在最高位显示负号
                }
                this.digitsViewer[i].DrawDigit(tmpDigit, bPointFromLast);
            }
            //存储预览信息的真正X坐标
            double dRate = this.dDPRadius / this.digitsViewer[0].Width;
            // Same box computation as in DrawDigitalPannel, again reading the last cell's current
            // width.
            int wWithSameOpt = Math.Max(this.digitsViewer[0].Width, (int)this.pixelOfEmptyBetweenTwoBars);
            int origrangeX = (int)((wWithSameOpt + 2 * this.dDPRadius) * digitNum + this.dDistanceFromRBToDP) / 2;
            int origrangeY = this.digitsViewer[0].Height - (int)(this.digitsViewer[0].Width * dRate / 2) - 1;
            int aX = origrangeX - (int)(2 * dDPRadius) - Math.Max(wWithSameOpt, this.digitsViewer[digitNum + 1].Width);
            int aY = origrangeY - (int)(dDPRadius);
            int bX = origrangeX + (int)(2 * dDPRadius + Math.Max(wWithSameOpt, this.digitsViewer[digitNum + 1].Width));
            int bY = origrangeY + (int)(2 * dDPRadius);
            this.digitsViewer[digitNum + 1].Bounds = new Rectangle(aX, aY, bX - aX, bY - aY);
            // Recomputed with the same formula. The last cell shows the top digit of the scaled
            // value, 0 for 314 in four cells.
            first = Math.Abs(longIntPart) / (int)Math.Round(Math.Pow(10, digitNum - 1)) % 10;                  
            this.digitsViewer[digitNum + 1].DrawDigit(first, false);//00的显示
        }
    }
}
