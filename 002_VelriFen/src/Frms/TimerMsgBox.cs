/*
 * Shows a small non-modal message window that closes itself. Show creates the form, fills in the
 * text, caption, image and timeout, and shows it over the owner, which defaults to the active
 * form. On Load the timer starts with the timeout as its interval, and its first tick closes the
 * form. The timer's Tag tracks closing: the first FormClosing only sets it to true, and any later
 * one disables the timer.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VelriFen.Frms
{
    public  class TimerMsgBox : Form
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        public System.Windows.Forms.PictureBox pictureBox1;
        public System.Windows.Forms.Label label1;
        string msg;
        int timeout;
        private System.Windows.Forms.Timer t;
        protected System.Drawing.Image img;
        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所必需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.t = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(4, 2);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(20, 20);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(280, 140);
            this.label1.TabIndex = 1;
            this.label1.Text = "label1";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // t
            // 
            this.t.Tick += new System.EventHandler(this.t_Tick);
            // 
            // TimerMsgBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(280, 140);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label1);
            this.Name = "TimerMsgBox";
            this.Text = "提示";
            this.Load += new System.EventHandler(this.TimerMsgBox_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TimerMsgBox_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TimerMsgBox()
        {
            InitializeComponent();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static TimerMsgBox Show(string msg, string cap = "", Image img = null,int timeout = 800)
        {
            // Form.ActiveForm is null when no form of this application is active, and the window
            // then opens without an owner.
            return Show(Form.ActiveForm, msg, cap, img, timeout);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static TimerMsgBox Show(IWin32Window owner, string msg, string cap = "", Image img = null, int timeout = 800)
        {
            TimerMsgBox frm = new TimerMsgBox();
            frm.Img = img;
            frm.label1.Text = msg;
            frm.Text = cap;
            // timeout is the timer interval in milliseconds, so the default 800 closes the box
            // after about 0.8 s. A value below 1 makes the Interval assignment in Load throw.
            frm.timeout = timeout;
            frm.msg = msg;
            frm.Show(owner);
            return frm;
        }
        public Image Img
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return img; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                img = value;
                // A null image leaves the picture box showing whatever it showed before.
                if (img != null)
                    pictureBox1.Image = value;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void TimerMsgBox_Load(object sender, EventArgs e)
        {
            t.Interval = timeout;
            t.Tag = false;
            t.Enabled = true;          
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void t_Tick(object sender, EventArgs e)
        {
            this.Close();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void TimerMsgBox_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Tag is set to false in Load, so this cast relies on Load having run.
            if (!(bool)t.Tag)
                t.Tag = true;
            else
                t.Enabled = false;
        }
    }
}
