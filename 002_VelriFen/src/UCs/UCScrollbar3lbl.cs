/*
 * Labeled horizontal scroll bar: a name label, a ScrollBarEx and a panel of three labels sit in a
 * three-column table with fixed outer columns and a stretching middle. Most properties forward
 * straight to the bar or to the labels. The bar's ValueChanged is re-raised as ScrollValueChanged
 * unless bIsChangeingRange is set, and FlashScrollBar animates the value from a thread-pool
 * thread. UCScrollbar1lbl keeps the same layout with the three value labels hidden.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

namespace VelriFen.UCs
{
    public class UCScrollbar3lbl : UCBase
    {
        /// <summary>
        /// Unit suffixes that the Lbl1UnitName, Lbl2UnitName and Lbl3UnitName setters write into
        /// the matching labels.
        /// </summary>
        protected string lbl1UnitName = "";
        protected string lbl2UnitName = "";
        protected string lbl3UnitName = "";

        /// <summary>
        /// Callers set this while changing the range; while it is true, value changes from the bar
        /// do not raise ScrollValueChanged.
        /// </summary>
        public bool bIsChangeingRange = false;
        /// <summary>
        /// True while the loop in FlashScrollBarInternal runs; it is written from the pool thread.
        /// </summary>
        public bool bInflash = false;      
        private EventHandler scrollValueChanged;
        /// <summary>
        /// Becomes true once the control's Load event has fired.
        /// </summary>
        public bool bLoaded = false;       
     
        private System.ComponentModel.IContainer components;
        public System.Windows.Forms.Label label3;
        public System.Windows.Forms.Label label2;
        public System.Windows.Forms.Label label1;
        public System.Windows.Forms.Label lblName;
        public VelriFen.UCs.ScrollBarEx hScrollBar1;
        public System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        public System.Windows.Forms.Panel panel1;
        public System.Windows.Forms.Panel panel2;

        public int LargeChange
        {
            get { return hScrollBar1.LargeChange; }
            set { hScrollBar1.LargeChange = value; }
        }
        public int SmallChange
        {
            get { return hScrollBar1.SmallChange; }
            set { hScrollBar1.SmallChange = value; }
        }
        public string Lbl1UnitName
        {
            get { return this.lbl1UnitName; }
            // Keeps the text before the first '#' and appends '#' and the unit: "最小值#mm" with unit
            // "V" becomes "最小值#V", and "最小值" also becomes "最小值#V".
            set { this.lbl1UnitName = value; Label1.Text = Label1.Text.Split('#')[0] + "#" + this.lbl1UnitName; }
        }
        public string Lbl2UnitName
        {
            get { return this.lbl2UnitName; }
            set { this.lbl2UnitName = value; Label2.Text = Label2.Text.Split('#')[0] + "#" + this.lbl2UnitName; }
        }
        public string Lbl3UnitName
        {
            get { return this.lbl3UnitName; }
            set { this.lbl3UnitName = value; Label3.Text = Label3.Text.Split('#')[0] + "#" + this.lbl3UnitName; }
        }
        public string ScrollBarName
        {
            get { return this.lblName.Text; }
            set { this.lblName.Text = value; }
        }
        public string Lbl1Name
        {
            get { return this.Label1.Text; }
            // Replaces the whole text, unit suffix included.
            set { this.Label1.Text = value; }
        }
        public string Lbl2Name
        {
            get { return this.Label2.Text; }
            set { this.Label2.Text = value; }
        }
        public string Lbl3Name
        {
            get { return this.Label3.Text; }
            set { this.Label3.Text = value; }
        }
        public int Max
        {
            get { return hScrollBar1.Maximum; }
            set { this.hScrollBar1.Maximum = value; }
        }
        public int Min
        {
            get { return hScrollBar1.Minimum; }
            set { this.hScrollBar1.Minimum = value; }
        }
        public System.Drawing.Color ScrollbarNameColor
        {
            get { return this.lblName.ForeColor; }
            set { this.lblName.ForeColor = value; }
        }
        public Label Label1
        {
            get { return this.label1; }
        }
        public Label Label2
        {
            get { return this.label2; }
        }
        public Label Label3
        {
            get { return this.label3; }
        }
        public Label LabelName
        {
            get { return lblName; }
        }
        public int Value
        {
            get { return this.hScrollBar1.Value; }
            set { this.hScrollBar1.Value = value; }
        }

        public void SetMaxMin(int Max, int Min)
        {
            // Minimum is applied before Maximum, even though the parameters come in Max-first
            // order.
            hScrollBar1.Minimum = Min;
            hScrollBar1.Maximum = Max;
        }

        public void FlashScrollBar()
        {
            // FlashScrollBarInternal runs on a thread-pool thread and sets hScrollBar1.Value
            // through Invoke on the UI thread.
            ThreadPool.QueueUserWorkItem(this.FlashScrollBarInternal,this.hScrollBar1);
        }

        protected void FlashScrollBarInternal(object sbar)
        {
            // Worked example for Minimum 0, Maximum 100 and Value 0: the range is 100, so the
            // value steps to 20, 40, 60, 80 and 100, then falls by 25 to 75, rises to 95, falls to
            // 70, and so on for 100 steps of 100 ms, about ten seconds; a range below 5 gives a
            // zero rise step.
            int actRange = this.hScrollBar1.Maximum - this.hScrollBar1.Minimum;
            bInflash = true;
            for (int i = 0; i < actRange; i++)
            {
                // Above 4/5 of the range the value drops by a quarter, otherwise it rises by 1/5.
                this.Invoke(new MethodInvoker(delegate {
                // Invoke blocks this pool thread until the step has run, and the 100 ms sleep
                // follows it, so steps never overlap.
                if (this.hScrollBar1.Value > this.hScrollBar1.Minimum + actRange * 4 / 5)
                {
                    this.hScrollBar1.Value -= actRange / 4;
                }
                else
                {
                    this.hScrollBar1.Value += actRange / 5;
                }
                }));
                System.Threading.Thread.Sleep(100);
            }
            bInflash = false;
        }

        public UCScrollbar3lbl()
        {
            InitializeComponent();
        }

        public event EventHandler ScrollValueChanged
        {
            add
            {
                scrollValueChanged += value;
            }
            remove
            {
                scrollValueChanged -= value;
            }
        }

        /// <summary>
        /// Raises ScrollValueChanged with the control as sender; callers may also invoke it
        /// directly to notify subscribers.
        /// </summary>
        public virtual void OnValueChanged()
        {
            if (scrollValueChanged != null)
            {
                scrollValueChanged(this, new EventArgs());
            }
        }

        protected void hScrollBar1_ValueChanged(object sender, EventArgs e)
        {
            if (this.bIsChangeingRange == false)
            {
                OnValueChanged();
            }
        }

        private void UCScrollbar3lbl_Load(object sender, EventArgs e)
        {
            this.bLoaded = true;
        }

        private void UCScrollbar3lbl_SizeChanged(object sender, EventArgs e)
        {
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
            this.panel2 = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblName = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.hScrollBar1 = new VelriFen.UCs.ScrollBarEx();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.label3);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Location = new System.Drawing.Point(88, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(274, 23);
            this.panel2.TabIndex = 19;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.label3.Location = new System.Drawing.Point(184, 6);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(47, 17);
            this.label3.TabIndex = 0;
            this.label3.Text = "最大值";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.label2.Location = new System.Drawing.Point(98, 6);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(47, 17);
            this.label2.TabIndex = 0;
            this.label2.Text = "实际值";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.label1.Location = new System.Drawing.Point(0, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(47, 17);
            this.label1.TabIndex = 0;
            this.label1.Text = "最小值";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblName);
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(79, 23);
            this.panel1.TabIndex = 19;
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.lblName.Location = new System.Drawing.Point(5, 6);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(0, 17);
            this.lblName.TabIndex = 18;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 85F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 90F));
            this.tableLayoutPanel1.Controls.Add(this.panel2, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.hScrollBar1, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(1);
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(450, 29);
            this.tableLayoutPanel1.TabIndex = 25;
            // 
            // hScrollBar1
            // 
            this.hScrollBar1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.hScrollBar1.BackBorderColor = System.Drawing.Color.Gray;
            this.hScrollBar1.BackFromColor = System.Drawing.Color.Gainsboro;
            this.hScrollBar1.BackLinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
            this.hScrollBar1.BackToColor = System.Drawing.Color.White;
            this.hScrollBar1.BackUsedPercentColor = System.Drawing.Color.CornflowerBlue;
            this.hScrollBar1.BackUsedShowPercent = false;
            this.hScrollBar1.BarBorderColor = System.Drawing.Color.Gray;
            this.hScrollBar1.BarFromColor = System.Drawing.Color.Yellow;
            this.hScrollBar1.BarLinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.hScrollBar1.BarToColor = System.Drawing.Color.Gainsboro;
            this.hScrollBar1.Location = new System.Drawing.Point(88, 3);
            this.hScrollBar1.Name = "hScrollBar1";
            this.hScrollBar1.Size = new System.Drawing.Size(269, 23);
            this.hScrollBar1.TabIndex = 15;
            this.hScrollBar1.ValueChanged += new System.EventHandler(this.hScrollBar1_ValueChanged);
            // 
            // UCScrollbar3lbl
            // 
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "UCScrollbar3lbl";
            this.Load += new System.EventHandler(this.UCScrollbar3lbl_Load);
            this.SizeChanged += new System.EventHandler(this.UCScrollbar3lbl_SizeChanged);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }

    /// <summary>
    /// 只包含一个标签描述的基准控件
    /// </summary>
    public class UCScrollbar1lbl : VelriFen.UCs.UCScrollbar3lbl
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The base constructor runs first and builds every control, so this InitializeComponent
        /// can shrink panel2 and hide the three value labels, leaving the name label and the bar.
        /// </summary>
        public UCScrollbar1lbl()
        {
            InitializeComponent();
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
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.panel2.Size = new System.Drawing.Size(143, 23);

            this.label3.Visible = false;
            this.label2.Visible = false;
            this.label1.Visible = false;
        }

        #endregion

    }

}
