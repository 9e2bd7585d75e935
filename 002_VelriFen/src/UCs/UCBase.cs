/*
 * Base user control that joins the message system and draws its own shaped, optionally
 * gradient-filled background. AddMsg and BroadcastMsg send messages out through
 * TransRelController, and MsgHandler hands incoming ones to MainStream. MsgHandlerBody matches the
 * interface text to the language named in a load-robot message. OnPaint builds one rectangle or
 * rounded-rectangle path from ClientRectangle and radius, uses it as the control's Region, then
 * fills and outlines it. Subclasses override MsgHandlerBody and call the base version to keep the
 * language matching.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

using VelriFen.Globals;
using VelriFen.WorkFlow;

namespace VelriFen.UCs
{
    /// <summary>
    /// 用户控件基类。
    /// 主要完成消息广播收发、根据ResourceCulture配置文件自动匹配内容、边框绘制等功能。
    /// 界面的字符串资源根据当前的语言配置文件自动匹配
    /// </summary>
    public class UCBase : UserControl, IMsgHandler, IMsgBroadCastor
    {
        /// <summary>
        /// 初始化工作界面的内部字典。
        /// </summary>
        public Hashtable internationalDic;

        /// <summary>
        /// 资源配置文件对象。
        /// </summary>
        public ResourceCulture res;

        /// <summary>
        /// 开启资源配置文件对象，在绘制界面的时候自动根据当前的语言配置标识来匹配用户界面的文字。
        /// 该变量决定了有哪些文件词典被应用，默认为开启
        /// </summary>
        public bool bOpenCulture = true;

        /// <summary>
        /// Becomes true once a load-robot message carrying a language string has been handled,
        /// whether or not culture matching ran.
        /// </summary>
        public bool bLoadFinished = false;

        protected Color borderColor = Color.White;

        public Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; }
        }

        /// <summary>
        /// Pen width for the outline; 0 or less draws no border.
        /// </summary>
        protected int borderWidth = 1;

        public int BorderWidth
        {
            get { return borderWidth; }
            set { borderWidth = value; }
        }

        protected bool openLinearGradient = true;
        /// <summary>
        /// 是否打开画刷的线性色度渐变模式
        /// </summary>
        public bool OpenLinearGradient
        {
            get { return openLinearGradient; }
            set { openLinearGradient = value; }
        }

        /// <summary>
        /// Both gradient ends default to blue, so the fill is plain blue until one of them changes;
        /// BackColor is not used while the gradient is on.
        /// </summary>
        protected Color fromColor = Color.Blue;
        /// <summary>
        /// 线性刷子的起始颜色
        /// </summary>
        public Color FromColor
        {
            get { return fromColor; }
            set { fromColor = value; }
        }

        protected Color toColor = Color.Blue;
        /// <summary>
        /// 线性刷子的结束颜色
        /// </summary>
        public Color ToColor
        {
            get { return toColor; }
            set { toColor = value; }
        }

        protected LinearGradientMode linearGradientMode = LinearGradientMode.ForwardDiagonal;
        /// <summary>
        /// 线性渐变的方向
        /// </summary>
        public LinearGradientMode LinearGradientMode
        {
            get { return linearGradientMode; }
            set { linearGradientMode = value; }
        }

        /// <summary>
        /// 0 draws a square-cornered outline; a positive value rounds each corner with a quarter
        /// arc of diameter 2 * radius.
        /// </summary>
        protected int radius = 0;
        /// <summary>
        /// 圆角的半径
        /// </summary>
        public int Radius
        {
            get { return radius; }
            set { radius = value; }
        }

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 构造函数
        /// </summary>
        public UCBase()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        public void BroadcastMsg(CMsg msg)
        {
            TransRelController.Instance.BroadcastMsg(this, msg);
        }

        /// <summary>
        /// 消息稍后在界面线程上广播；控件句柄未建立时立即广播
        /// </summary>
        public void AddMsg(CMsg msg)
        {
            if (this.IsHandleCreated)
            {
                // BeginInvoke queues the broadcast on the thread that owns the handle and returns
                // at once; without a handle BeginInvoke cannot be used, so the message goes out
                // synchronously on the caller's thread.
                this.BeginInvoke(new Action<CMsg>(BroadcastMsg), msg);
            }
            else
            {
                BroadcastMsg(msg);
            }
        }

        /// <summary>
        /// 消息处理函数的消息处理代码。用于处理相应的消息
        /// </summary>
        /// <param name="msg"></param>
        public virtual void MsgHandlerBody(CMsg msg)
        {
            // Only messages with the load-robot key are handled here; a non-string value is
            // ignored and leaves bLoadFinished unchanged.
            if (msg.msgData.ContainsKey(CMsg.MSG_KEY_LOADROBOT))
            {
                string language;
                language = msg.msgData[CMsg.MSG_KEY_LOADROBOT] as string;
                if (language != null)
                {
                    // Matching is skipped in the designer and when bOpenCulture is false.
                    if (this.bOpenCulture && !this.DesignMode)
                    {
                        ResourceCulture.MatchCulture(this.internationalDic, language, this, this.ParentForm);
                    }
                    this.bLoadFinished = true;
                }
            }
        }

        /// <summary>
        /// 消息处理函数
        /// </summary>
        /// <param name="msg">消息体</param>
        public virtual void MsgHandler(CMsg msg)
        {
            VelriFen.Globals.MainStream.Instance.OnMsgHandler(this, msg);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // A transparent control paints its parent's background itself and gets no fill below,
            // only the outline.
            if (this.BackColor == Color.Transparent)
            {
                this.OnPaintBackground(e);
            }
            Rectangle rect = this.ClientRectangle;
            Graphics graphics = e.Graphics;

            GraphicsPath path = new GraphicsPath();
            if (this.radius == 0)
            {
                path.AddLine(rect.X, rect.Y, rect.Right, rect.Y);
                path.AddLine(rect.Right, rect.Y, rect.Right, rect.Bottom);
                path.AddLine(rect.Right, rect.Bottom, rect.X, rect.Bottom);
                path.AddLine(rect.X, rect.Bottom, rect.X, rect.Y);
            }
            else
            {
                // Worked example for radius 5 on a 100 by 40 client area: the top edge runs from x
                // 5 to 95, and the top-right arc sits in the 10 by 10 box at (90, 0), sweeping
                // from 270 to 360 degrees.
                path.AddLine(rect.X + radius, rect.Y, rect.Right - radius, rect.Y);
                path.AddArc(rect.Right - radius * 2, rect.Y, radius * 2, radius * 2, 270, 90);
                path.AddLine(rect.Right, rect.Y + radius, rect.Right, rect.Bottom - radius);
                path.AddArc(rect.Right - radius * 2, rect.Bottom - radius * 2, radius * 2, radius * 2, 0, 90);
                path.AddLine(rect.Right - radius, rect.Bottom, rect.X + radius, rect.Bottom);
                path.AddArc(rect.X, rect.Bottom - radius * 2, radius * 2, radius * 2, 90, 90);
                path.AddLine(rect.X, rect.Bottom - radius, rect.X, rect.Y + radius);
                path.AddArc(rect.X, rect.Y, radius * 2, radius * 2, 180, 90);
            }
            path.CloseFigure();
            // The control's Region is replaced on every paint, so the rounded shape also clips the
            // window and its child painting to the path.
            base.Region = new Region(path);

            if (this.BackColor != Color.Transparent)
            {
                LinearGradientBrush brush;
                if (this.openLinearGradient)
                {
                    brush = new LinearGradientBrush(rect, fromColor, toColor, linearGradientMode);
                }
                else
                {
                    // With the gradient off, a brush whose two ends are both BackColor gives a
                    // solid BackColor fill.
                    brush = new LinearGradientBrush(rect, this.BackColor, this.BackColor, linearGradientMode);
                }
                graphics.FillPath(brush, path);
                brush.Dispose();
            }

            if (this.borderWidth > 0)
            {
                Pen pen = new Pen(borderColor, borderWidth);
                graphics.DrawPath(pen, path);
                pen.Dispose();
            }
            path.Dispose();

            // In the designer, the control's name is drawn in red at the top-left corner.
            if (this.DesignMode)
            {
                e.Graphics.DrawString(this.Name, System.Drawing.SystemFonts.DefaultFont, Brushes.Red, 0, 0);
            }
        }

        /// <summary> 
        /// 清理所有正在使用的资源。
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

        /// <summary> 
        /// 设计器支持所需的方法 - 不要使用代码编辑器 
        /// 修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // UCBase
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Name = "UCBase";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
