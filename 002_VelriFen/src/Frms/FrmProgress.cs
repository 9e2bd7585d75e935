/*
 * Progress dialog whose bar advances by units accumulated from any thread. Step and PerformField
 * only add to the done field. A 100 ms timer on the UI thread copies done into proBar.Value,
 * clamped to the bar's range, so worker threads never touch the control. barField lets
 * PerformField advance by a weight per field number instead of by one. The Cancel button only
 * disables itself, and the form's close handling stops the timer.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.ComponentModel;

namespace VelriFen.Frms
{
    public class FrmProgress : FrmBaseController
    {
        #region Public Propeties (2) 

        /// <summary>
        /// Pairs of field number and weight; when the same field number appears more than once, the
        /// last matching pair wins, because the lookup does not stop at the first match.
        /// </summary>
        public List<KeyValuePair<int, int>> barField = new List<KeyValuePair<int, int>>();
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // Protected Methods (1)


        /// <summary>
        /// 初始化组件．
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblMessage = new System.Windows.Forms.Label();
            this.proBar = new System.Windows.Forms.ProgressBar();
            this.btnCancel = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.AutoEllipsis = true;
            this.lblMessage.Location = new System.Drawing.Point(12, 9);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(336, 20);
            // 
            // proBar
            // 
            this.proBar.Location = new System.Drawing.Point(12, 32);
            this.proBar.Name = "proBar";
            this.proBar.Size = new System.Drawing.Size(336, 23);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(273, 64);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 100;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // FrmProgress
            // 
            this.ClientSize = new System.Drawing.Size(360, 96);
            this.ControlBox = false;
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.proBar);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "FrmProgress";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }

        #endregion Methods 

        #region Fields (5) 

        private IContainer components = null;
        public ProgressBar proBar;
        public Button btnCancel;
        public Label lblMessage;
        private System.Windows.Forms.Timer timer1;
        /// <summary>
        /// Holds the last field number passed to PerformField; no method in this class reads it.
        /// </summary>
        protected int curField = 0;
        /// <summary>
        /// Kept as a double so fractional steps add up; the timer clamps it to Minimum..Maximum and
        /// truncates it, e.g. done 5.9 shows 5, and done 14.7 with Maximum 13 shows 13.
        /// </summary>
        protected double done = 0;

        #endregion Fields 
        #region Constructors (2) 

        /// <summary>
        /// 使用默认参数初始化FrmProgress.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FrmProgress()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 以总数 totalEle 为进度条的最大值．
        /// </summary>
        public FrmProgress(double totalEle)
            : this()
        {
            // Rounds up and never drops below 1, so the range is never empty: totalEle 12.3 gives
            // Maximum 13, and 0 or a negative total gives 1.
            proBar.Maximum = Math.Max(1, (int)Math.Ceiling(totalEle));
        }
        #endregion Constructors 
        #region Methods (6) 
        // Private Methods (2) 

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void timer1_Tick(object sender, EventArgs e)
        {
            // 记下的进度由界面线程定时显示，Step/PerformField 可在工作线程调用
            proBar.Value = (int)Math.Max(proBar.Minimum, Math.Min(proBar.Maximum, done));
        }
        // Public Methods (1) 
        
        #region Input Event 处理

        //增加进度
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void PerformField(int fieldNum)
        {
            // 第 fieldNum 段完成：按 barField 中该段的权重增加进度，未列出的段权重为1
            int weight = 1;
            // Weight lookup example: with barField holding (2,5), PerformField(2) calls Step(5),
            // while PerformField(3) finds no pair and calls Step(1).
            foreach (KeyValuePair<int, int> field in barField)
            {
                if (field.Key == fieldNum)
                {
                    weight = field.Value;
                }
            }
            curField = fieldNum;
            Step(weight);
        }

        //增加 iCount 个单位的进度
        public void Step(double iCount)
        {
            // Negative counts lower the total; the display still stays within the bar's range
            // because of the clamp in the timer.
            done += iCount;
        }

        #endregion

        // Protected Methods (2) 

        /// <summary>
        ///  窗体关闭事件处理.
        /// </summary>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnClosing(CancelEventArgs e)
        {
            // The timer is stopped before the base closing logic, so no further tick writes to the
            // bar once closing starts.
            timer1.Stop();
            base.OnClosing(e);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // 取消只请求一次；是否关闭窗口由取消的处理者决定
            btnCancel.Enabled = false;
        }
        #endregion Methods 
    }
}
