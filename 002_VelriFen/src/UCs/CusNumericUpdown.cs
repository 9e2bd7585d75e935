/*
 * A spin box, made of a text box and an arrow control, that edits one of two integer values,
 * Value0 or Value1, chosen by bTarget0. Typing a whole number stores it in the chosen value and
 * raises that value's change event, while text that does not parse is replaced by the current
 * value formatted with fmtStr. Losing focus rewrites the text the same way. Arrow clicks and the
 * Up and Down keys step the chosen value by one inside its minimum and maximum, show it, and put
 * the caret after any decimal point. On load, maximum0 is read from a formula setting in
 * SealData.DT_TCSZ, with 11 as the fallback.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows;
using System.Data;
using System.Windows.Forms;

namespace VelriFen.UCs
{
	public class CusNumericUpdown : UCBase
	{
        /// <summary>
        /// Range limits apply to arrow steps only, and typed numbers are stored as entered.
        /// </summary>
        protected int maximum0, minimum0, value0, maximum1, minimum1, value1;
        protected bool bTarget0;
        /// <summary>
        /// Raised only from textBox1_TextChanged with null event args; arrow steps reach them too
        /// when writing textBox1.Text actually changes the text and raises TextChanged.
        /// </summary>
        private EventHandler value0Changed;
        private EventHandler value1Changed;
        protected string fmtStr;
        private IContainer components = null;
        private TextBox textBox1;
        private CusNumericUpDownWithEvent cusNumericUpDownWithEvent1;

        public int Maximum0
        { get { return maximum0; } set { maximum0 = value; } }
        public int Minimum0
        { get { return minimum0; } set { minimum0 = value; } }
        /// <summary>
        /// 当前值，表2取0
        /// </summary>
        public int Value0
        { get { return value0; } set { value0 = value; } }
        public int Maximum1
        { get { return maximum1; } set { maximum1 = value; } }
        public int Minimum1
        { get { return minimum1; } set { minimum1 = value; } }

        /// <summary>
        /// 表2时用
        /// </summary>
        public int Value1
        { get { return value1; } set { value1 = value; } }

        /// <summary>
        /// true时编辑Value0，否则编辑Value1
        /// </summary>
        public bool BTarget0
        { get { return bTarget0; } set { bTarget0 = value; } }

        public event EventHandler Value0Changed
        {
            add { value0Changed += value; }
            remove { value0Changed -= value; }
        }
        public event EventHandler Value1Changed
        {
            add { value1Changed += value; }
            remove { value1Changed -= value; }
        }

        public CusNumericUpdown()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);


            string[] theformula = { };

            // Only the first matching row is read, and only the second piece of its SZ string
            // split on '@' is used.
            DataRow[] rows = SealData.DT_TCSZ.Select("MC = '物料计算公式'");
            if (rows.Length > 0)
            {
                string cDelimiter = "@"; //定义分隔符
                theformula = ((string)rows[0]["SZ"]).Split(cDelimiter.ToCharArray());
            }

            if (theformula.Length > 1)
            {
                string s = theformula[1];
                string[] sArray = s.Split(new char[] { '；' }, StringSplitOptions.RemoveEmptyEntries);
                // The second piece is split on the full-width '；'. For example, "1-12；13-20" gives
                // the first entry "1-12", its part after '-' is "12", so maximum0 is 11. An entry
                // without '-' or with a non-numeric upper part throws here.
                maximum0 = int.Parse(sArray[0].Split('-')[1]) - 1;
            }
            else
            {
                // Fewer than two pieces, which includes having no matching row, gives 11.
                maximum0 = 11;
            }
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            int val;
            // Text that int.TryParse rejects, such as empty text or "3.5", leaves the stored value
            // unchanged, and the text is reset to that value.
            bool bIsNum = int.TryParse(textBox1.Text, out val);
            if (bIsNum)
            {
                if (bTarget0)
                {
                    Value0 = val;
                    if (value0Changed != null) value0Changed(this, null);
                }
                else
                {
                    Value1 = val;
                    if (value1Changed != null) value1Changed(this, null);
                }
            }
            else
            {
                if (bTarget0)
                {
                    textBox1.Text = Value0.ToString(fmtStr);
                }
                else
                {
                    textBox1.Text = Value1.ToString(fmtStr);
                }
            }
        }

        private void textBox1_LostFocus(object sender, EventArgs e)
        {
            if (bTarget0)
            {
                textBox1.Text = Value0.ToString(fmtStr);
            }
            else
            {
                textBox1.Text = Value1.ToString(fmtStr);
            }
        }

        private void cusNumericUpDownWithEvent1_ArrowDownClick(object sender, EventArgs e)
        {
            // A step happens only while the value is above its minimum. With Minimum0 0 and Value0
            // 1, a click gives 0, and a further click leaves it at 0.
            if (bTarget0 && Value0 > Minimum0)
            {
                Value0 = Value0 - 1;
                textBox1.Text = Value0.ToString(fmtStr);
                SelectPart();
            }
            else if (!bTarget0 && Value1 > Minimum1)
            {
                Value1 = Value1 - 1;
                textBox1.Text = Value1.ToString(fmtStr);
                SelectPart();
            }
        }

        private void cusNumericUpDownWithEvent1_ArrowUpClick(object sender, EventArgs e)
        {
            if (bTarget0 && Value0 < Maximum0)
            {
                Value0 = Value0 + 1;
                textBox1.Text = Value0.ToString(fmtStr); SelectPart();
            }

            else if (!bTarget0 && Value1 < Maximum1)
            {
                Value1 = Value1 + 1;
                textBox1.Text = Value1.ToString(fmtStr); SelectPart();
            }
        }


        public string FmtStr
        {
            get
            {
                return fmtStr;
            }
            set
            {
                fmtStr = value;
            }
        }

        protected void SelectPart()
        {
            // For example, "12.50" puts the caret at index 3, just after the point, and "12" puts
            // it at 0. A selection length of 0 highlights nothing.
            int start = textBox1.Text.IndexOf('.');
            if (start == -1) textBox1.SelectionStart = 0;
            else textBox1.SelectionStart = start + 1;

            textBox1.SelectionLength = 0;
            textBox1.Focus();
        }

        private void textBox1_MouseClick(object sender, MouseEventArgs e)
        {
            SelectPart();
        }

        /// <summary>
        /// The Up and Down keys call the arrow handlers directly, so they follow the same range
        /// limits as the clicks.
        /// </summary>
        private void textBox1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Up)
            {
                cusNumericUpDownWithEvent1_ArrowUpClick(this, null);
            }
            else if (e.KeyCode == Keys.Down)
            {
                cusNumericUpDownWithEvent1_ArrowDownClick(this, null);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.textBox1 = new TextBox();
            this.cusNumericUpDownWithEvent1 = new CusNumericUpDownWithEvent();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Dock = DockStyle.Fill;
            this.textBox1.Location = new Point(0, 0);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new Size(102, 21);
            this.textBox1.TabIndex = 0;
            this.textBox1.TextChanged += new EventHandler(this.textBox1_TextChanged);
            this.textBox1.LostFocus += new EventHandler(this.textBox1_LostFocus);
            this.textBox1.MouseClick += new MouseEventHandler(this.textBox1_MouseClick);
            this.textBox1.KeyDown += new KeyEventHandler(this.textBox1_KeyDown);
            // 
            // cusNumericUpDownWithEvent1
            // 
            this.cusNumericUpDownWithEvent1.Dock = DockStyle.Right;
            this.cusNumericUpDownWithEvent1.Location = new Point(102, 0);
            this.cusNumericUpDownWithEvent1.Name = "cusNumericUpDownWithEvent1";
            this.cusNumericUpDownWithEvent1.Size = new Size(18, 21);
            this.cusNumericUpDownWithEvent1.TabIndex = 1;
            this.cusNumericUpDownWithEvent1.ArrowDownClick += new EventHandler(this.cusNumericUpDownWithEvent1_ArrowDownClick);
            this.cusNumericUpDownWithEvent1.ArrowUpClick += new EventHandler(this.cusNumericUpDownWithEvent1_ArrowUpClick);
            // 
            // CusNumericUpdown
            // 
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.cusNumericUpDownWithEvent1);
            this.Name = "CusNumericUpdown";
            this.Size = new Size(120, 21);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
	}
}
