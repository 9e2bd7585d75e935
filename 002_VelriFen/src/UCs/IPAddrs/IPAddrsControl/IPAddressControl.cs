/*
 * Edits a dotted four-part IP address in a fixed-size 175×22 user control built from four masked
 * text boxes in a table layout. Key presses in each box are held to digits inside the
 * OctetValueMIN..OctetValueMAX range. The IP property joins the four box texts and splits them
 * apart again, and Text is routed through IP. IPAddressChanged is raised by the Text override and
 * by box text changes made while no box has focus. A context menu item checks the current address
 * with Check.CheckPingNetTime and reports the result in a message box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Net.NetworkInformation;

namespace VelriFen.UCs.IPAddrs.IPAddrsControl
{
    [DefaultProperty("IP")]
    public partial class IPAddressControl : UserControl
    {
        public delegate void IPAddressChangedHandler(object sender, EventArgs e);

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private TableLayoutPanel tlpMain;
        private MaskedTextBox mtbO3;
        private MaskedTextBox mtbO2;
        private MaskedTextBox mtbO1;
        private MaskedTextBox mtbO4;
        private ContextMenuStrip cmsMain;
        private ToolStripMenuItem tsmiResolve;
        /// <summary>
        /// Backing delegate for IPAddressChanged; the event accessors add to it and remove from it,
        /// and fireIPAddressChanged invokes it.
        /// </summary>
        private IPAddressControl.IPAddressChangedHandler _ipAddressChanged;
        private Color _borderColor;
        /// <summary>
        /// Lower and upper octet bounds, read by OnKeyPressed and applied to every box by their
        /// setters.
        /// </summary>
        private int _octetValueMIN;
        private int _octetValueMAX;
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // cmsMain is created with this container, so it is disposed along with the container
            // here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mtbO3 = new System.Windows.Forms.MaskedTextBox();
            this.mtbO2 = new System.Windows.Forms.MaskedTextBox();
            this.mtbO1 = new System.Windows.Forms.MaskedTextBox();
            this.mtbO4 = new System.Windows.Forms.MaskedTextBox();
            this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this.cmsMain = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiResolve = new System.Windows.Forms.ToolStripMenuItem();
            this.SuspendLayout();
            // 
            // mtbO3
            // 
            this.mtbO3.AccessibleName = "IP_Octet3";
            this.mtbO3.BackColor = System.Drawing.Color.White;
            this.mtbO3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mtbO3.ForeColor = System.Drawing.Color.Black;
            this.mtbO3.Location = new System.Drawing.Point(79, 1);
            this.mtbO3.Margin = new System.Windows.Forms.Padding(0);
            this.mtbO3.Name = "mtbO3";
            this.mtbO3.Size = new System.Drawing.Size(39, 20);
            this.mtbO3.TabIndex = 3;
            this.mtbO3.BackColorChanged += new System.EventHandler(this.OnMainFontChanged);
            this.mtbO3.TextChanged += new System.EventHandler(this.OnTextChanged);
            this.mtbO3.Enter += new System.EventHandler(this.OnEnterMTB);
            this.mtbO3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPressed);
            // 
            // mtbO2
            // 
            this.mtbO2.AccessibleName = "IP_Octet2";
            this.mtbO2.BackColor = System.Drawing.Color.White;
            this.mtbO2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mtbO2.ForeColor = System.Drawing.Color.Black;
            this.mtbO2.Location = new System.Drawing.Point(40, 1);
            this.mtbO2.Margin = new System.Windows.Forms.Padding(0);
            this.mtbO2.Name = "mtbO2";
            this.mtbO2.Size = new System.Drawing.Size(39, 20);
            this.mtbO2.TabIndex = 2;
            this.mtbO2.BackColorChanged += new System.EventHandler(this.OnMainFontChanged);
            this.mtbO2.TextChanged += new System.EventHandler(this.OnTextChanged);
            this.mtbO2.Enter += new System.EventHandler(this.OnEnterMTB);
            this.mtbO2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPressed);
            // 
            // mtbO1
            // 
            this.mtbO1.AccessibleName = "IP_Octet1";
            this.mtbO1.BackColor = System.Drawing.Color.White;
            this.mtbO1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mtbO1.ForeColor = System.Drawing.Color.Black;
            this.mtbO1.Location = new System.Drawing.Point(1, 1);
            this.mtbO1.Margin = new System.Windows.Forms.Padding(0);
            this.mtbO1.Name = "mtbO1";
            this.mtbO1.Size = new System.Drawing.Size(39, 20);
            this.mtbO1.TabIndex = 1;
            this.mtbO1.BackColorChanged += new System.EventHandler(this.OnMainFontChanged);
            this.mtbO1.TextChanged += new System.EventHandler(this.OnTextChanged);
            this.mtbO1.Enter += new System.EventHandler(this.OnEnterMTB);
            this.mtbO1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPressed);
            // 
            // mtbO4
            // 
            this.mtbO4.AccessibleName = "IP_Octet4";
            this.mtbO4.BackColor = System.Drawing.Color.White;
            this.mtbO4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mtbO4.ForeColor = System.Drawing.Color.Black;
            this.mtbO4.Location = new System.Drawing.Point(119, 1);
            this.mtbO4.Margin = new System.Windows.Forms.Padding(0);
            this.mtbO4.Name = "mtbO4";
            this.mtbO4.Size = new System.Drawing.Size(55, 20);
            this.mtbO4.TabIndex = 4;
            this.mtbO4.BackColorChanged += new System.EventHandler(this.OnMainFontChanged);
            this.mtbO4.TextChanged += new System.EventHandler(this.OnTextChanged);
            this.mtbO4.Enter += new System.EventHandler(this.OnEnterMTB);
            this.mtbO4.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPressed);
            // 
            // tlpMain
            // 
            this.tlpMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpMain.BackColor = System.Drawing.Color.White;
            this.tlpMain.ColumnCount = 7;
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 1F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 39F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 1F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 39F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 1F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 39F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 1F));
            this.tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMain.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            this.tlpMain.Location = new System.Drawing.Point(0, 0);
            this.tlpMain.Margin = new System.Windows.Forms.Padding(0);
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.RowCount = 3;
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 1F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 1F));
            this.tlpMain.Size = new System.Drawing.Size(175, 22);
            this.tlpMain.TabIndex = 6;
            this.tlpMain.Controls.Add(this.mtbO1, 1, 1);
            this.tlpMain.Controls.Add(this.mtbO2, 3, 1);
            this.tlpMain.Controls.Add(this.mtbO3, 5, 1);
            this.tlpMain.Controls.Add(this.mtbO4, 6, 1);
            // 
            // cmsMain
            // 
            this.cmsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.tsmiResolve });
            this.cmsMain.Name = "cmsMain";
            this.mtbO1.ContextMenuStrip = this.mtbO2.ContextMenuStrip = this.mtbO3.ContextMenuStrip = this.mtbO4.ContextMenuStrip = this.cmsMain;
            // 
            // tsmiResolve
            // 
            this.tsmiResolve.Name = "tsmiResolve";
            this.tsmiResolve.Text = "测试网络";
            this.tsmiResolve.Click += new System.EventHandler(this.tsmiResolve_Click);
            // 
            // IPAddressControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Controls.Add(this.tlpMain);
            this.ContextMenuStrip = this.cmsMain;
            this.MaximumSize = new System.Drawing.Size(175, 22);
            this.MinimumSize = new System.Drawing.Size(175, 22);
            this.Name = "IPAddressControl";
            this.Size = new System.Drawing.Size(175, 22);
            this.ResumeLayout(false);

        }

        #endregion

        [Browsable(true), Description("Fires when the IP address or Text of the control changes")]
        public event IPAddressControl.IPAddressChangedHandler IPAddressChanged
        {
            add
            {
                // Delegate.Combine accepts a null first argument, so the first subscriber needs no
                // special case.
                this._ipAddressChanged = (IPAddressControl.IPAddressChangedHandler)Delegate.Combine(this._ipAddressChanged, value);
            }
            remove
            {
                this._ipAddressChanged = (IPAddressControl.IPAddressChangedHandler)Delegate.Remove(this._ipAddressChanged, value);
            }
        }

        /// <summary>
        /// Raises the event with this control as sender, and does nothing when there are no
        /// subscribers.
        /// </summary>
        private void fireIPAddressChanged()
        {
            if (this._ipAddressChanged != null)
            {
                this._ipAddressChanged(this, new EventArgs());
            }
        }

        [Browsable(true), Category("Behavior"), DefaultValue(0), Description("The minimum value for this octet (usually use 0 for mask, 1 for address)")]
        public int OctetValueMIN
        {
            get
            {
                return this._octetValueMIN;
            }
            set
            {
                // The bound is stored before the boxes are clamped. Each box text must already
                // parse as a number, or Convert.ToInt32 throws FormatException.
                this._octetValueMIN = value;
                // Raises a box to the minimum: with MIN 1, "0" becomes "1", and "10" stays "10".
                this.mtbO1.Text = Convert.ToString(Convert.ToInt32(this.mtbO1.Text) > this._octetValueMIN ? Convert.ToInt32(this.mtbO1.Text) : this._octetValueMIN);
                this.mtbO2.Text = Convert.ToString(Convert.ToInt32(this.mtbO2.Text) > this._octetValueMIN ? Convert.ToInt32(this.mtbO2.Text) : this._octetValueMIN);
                this.mtbO3.Text = Convert.ToString(Convert.ToInt32(this.mtbO3.Text) > this._octetValueMIN ? Convert.ToInt32(this.mtbO3.Text) : this._octetValueMIN);
                this.mtbO4.Text = Convert.ToString(Convert.ToInt32(this.mtbO4.Text) > this._octetValueMIN ? Convert.ToInt32(this.mtbO4.Text) : this._octetValueMIN);
            }
        }

        [Category("Behavior"), DefaultValue(255), Description("The maximum value for this octet (usually use 255 for mask, 254 for address)"), Browsable(true)]
        public int OctetValueMAX
        {
            get
            {
                return this._octetValueMAX;
            }
            set
            {
                // The stored maximum only limits typing afterwards; values already in the boxes
                // are lowered below.
                this._octetValueMAX = value;
                // Lowers a box to the maximum: with MAX 255, "300" becomes "255".
                this.mtbO1.Text = Convert.ToString(Convert.ToInt32(this.mtbO1.Text) < this._octetValueMAX ? Convert.ToInt32(this.mtbO1.Text) : this._octetValueMAX);
                this.mtbO2.Text = Convert.ToString(Convert.ToInt32(this.mtbO2.Text) < this._octetValueMAX ? Convert.ToInt32(this.mtbO2.Text) : this._octetValueMAX);
                this.mtbO3.Text = Convert.ToString(Convert.ToInt32(this.mtbO3.Text) < this._octetValueMAX ? Convert.ToInt32(this.mtbO3.Text) : this._octetValueMAX);
                this.mtbO4.Text = Convert.ToString(Convert.ToInt32(this.mtbO4.Text) < this._octetValueMAX ? Convert.ToInt32(this.mtbO4.Text) : this._octetValueMAX);
            }
        }

        [Browsable(true), DefaultValue(typeof(Color), "LightBlue"), Category("Appearance"), Description("The color of the border")]
        public Color BorderColor
        {
            get
            {
                return this._borderColor;
            }
            set
            {
                if (value != null)
                {
                    this._borderColor = value;
                    // Only three colors change the border: Transparent removes it, Empty gives
                    // Fixed3D, and Black gives FixedSingle. Any other color is only stored, and
                    // the current BorderStyle stays. Color equality also compares named state, so
                    // a black built with FromArgb does not match Color.Black.
                    if (Color.Equals(this._borderColor, Color.Transparent))
                    {
                        base.BorderStyle = BorderStyle.None;
                        return;
                    }
                    if (Color.Equals(this._borderColor, Color.Empty))
                    {
                        base.BorderStyle = BorderStyle.Fixed3D;
                        return;
                    }
                    if (Color.Equals(this._borderColor, Color.Black))
                    {
                        base.BorderStyle = BorderStyle.FixedSingle;
                    }
                }
            }
        }

        [Browsable(true), Description("The IP Address this control will display"), Category("Appearance"), DefaultValue("")]
        public string IP
        {
            get
            {
                if (Convert.ToInt32("0" + this.mtbO1.Text) + Convert.ToInt32("0" + this.mtbO2.Text) + Convert.ToInt32("0" + this.mtbO3.Text) + Convert.ToInt32("0" + this.mtbO4.Text) == 0)
                {
                    return null;
                }
                // Each part is parsed and formatted again, so leading zeros are dropped: "007"
                // gives "7", and a part whose digits were all deleted gives "0".
                return String.Concat(new string[]
				{
					Convert.ToString(Convert.ToInt32("0" + this.mtbO1.Text)),
					".",
					Convert.ToString(Convert.ToInt32("0" + this.mtbO2.Text)),
					".",
					Convert.ToString(Convert.ToInt32("0" + this.mtbO3.Text)),
					".",
					Convert.ToString(Convert.ToInt32("0" + this.mtbO4.Text))
				});
            }
            set
            {
                // No digit or range check is made here. A value with fewer than four dot-separated
                // parts throws IndexOutOfRangeException after the earlier boxes have already been
                // set, and any parts past the fourth are ignored.
                if (value != null)
                {
                    this.mtbO1.Text = value.Split(new char[]
					{
						'.'
					})[0];
                    this.mtbO2.Text = value.Split(new char[]
					{
						'.'
					})[1];
                    this.mtbO3.Text = value.Split(new char[]
					{
						'.'
					})[2];
                    this.mtbO4.Text = value.Split(new char[]
					{
						'.'
					})[3];
                    return;
                }
                // Null writes "0" into every box, which the getter then reports as null.
                this.mtbO1.Text = (this.mtbO2.Text = (this.mtbO3.Text = (this.mtbO4.Text = "0")));
            }
        }

        public override string Text
        {
            get
            {
                // Can return null when every octet is zero.
                return this.IP;
            }
            set
            {
                // A non-null value goes through IP and then base.Text. The base.Text change
                // reaches the OnTextChanged override and raises IPAddressChanged. Null only clears
                // the boxes.
                if (value != null)
                {
                    this.IP = value;
                    base.Text = value;
                    return;
                }
                this.IP = null;
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            // Raises IPAddressChanged each time the control's own Text changes, whichever box has
            // focus.
            base.OnTextChanged(e);
            this.fireIPAddressChanged();
        }

        public IPAddressControl()
        {
            this.InitializeComponent();
            this.IP = "127.0.0.1";
            this.OctetValueMAX = 255;
            this.OctetValueMIN = 1;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                // Any exception thrown while painting or drawing the lines is swallowed.
                base.OnPaint(e);
                this.addDelimiters();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Draws a one-pixel vertical line in the table's back color just right of each of the
        /// first three boxes. It runs from 3 pixels below the table top to 1 pixel below its
        /// bottom. Box positions are relative to the table, which sits at (0,0), so they match
        /// control coordinates: mtbO1 at X 1 with width 39 gives x = 41.
        /// </summary>
        private void addDelimiters()
        {
            Pen pen = new Pen(Color.Black);
            Graphics graphics1 = base.CreateGraphics();
            int x1From = this.mtbO1.Location.X + this.mtbO1.Size.Width + 1;
            int yFrom = this.tlpMain.Location.Y + 3;
            int x1To = this.mtbO1.Location.X + this.mtbO1.Size.Width + 1;
            int yTo = this.tlpMain.Location.Y + this.tlpMain.Size.Height + 1;
            pen.Color = this.tlpMain.BackColor;
            pen.Width = 1f;
            graphics1.DrawLine(pen, x1From, yFrom, x1To, yTo);
            Graphics graphics2 = base.CreateGraphics();
            int x2From = this.mtbO2.Location.X + this.mtbO2.Size.Width + 1;
            yFrom = this.tlpMain.Location.Y + 3;
            int x2To = this.mtbO2.Location.X + this.mtbO2.Size.Width + 1;
            yTo = this.tlpMain.Location.Y + this.tlpMain.Size.Height + 1;
            pen.Color = this.tlpMain.BackColor;
            pen.Width = 1f;
            graphics2.DrawLine(pen, x2From, yFrom, x2To, yTo);
            Graphics graphics3 = base.CreateGraphics();
            int x3From = this.mtbO3.Location.X + this.mtbO3.Size.Width + 1;
            yFrom = this.tlpMain.Location.Y + 3;
            int x3To = this.mtbO3.Location.X + this.mtbO3.Size.Width + 1;
            yTo = this.tlpMain.Location.Y + this.tlpMain.Size.Height + 1;
            pen.Color = this.tlpMain.BackColor;
            pen.Width = 1f;
            graphics3.DrawLine(pen, x3From, yFrom, x3To, yTo);
            graphics1.Dispose();
            graphics2.Dispose();
            graphics3.Dispose();
            pen.Dispose();
        }
        #region 控件事件
        private void OnMainFontChanged(object sender, EventArgs e)
        {
            // Redraws the lines whenever a box's back color changes.
            this.addDelimiters();
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            // Only changes made while no box has focus raise the event, such as changes from the
            // IP, MIN or MAX setters. Text typed into a focused box raises nothing here.
            if (!this.mtbO1.Focused && !this.mtbO2.Focused && !this.mtbO3.Focused && !this.mtbO4.Focused)
            {
                this.fireIPAddressChanged();
            }
        }

        private void OnEnterMTB(object sender, EventArgs e)
        {
            ((MaskedTextBox)sender).SelectAll();
        }

        private void OnKeyPressed(object sender, KeyPressEventArgs e)
        {
            // Backspace always passes unchecked; any other non-digit key is swallowed.
            if (e.KeyChar != '\b')
            {
                if (e.KeyChar < '0' || e.KeyChar > '9')
                {
                    e.Handled = true;
                    return;
                }
                // Bounds are checked against the text the key would give: the digit replaces the
                // selection, so text "12" with the caret at the end and key '5' is checked as 125.
                MaskedTextBox mtb = (MaskedTextBox)sender;
                // Under Mono a click at the end of the text can leave the caret or the selection past
                // it; Select puts them back inside the text before the digit is checked and inserted.
                mtb.Select(mtb.SelectionStart, mtb.SelectionLength);
                int newValue = Convert.ToInt32(mtb.Text.Remove(mtb.SelectionStart, mtb.SelectionLength).Insert(mtb.SelectionStart, e.KeyChar.ToString()));
                // A value below MIN is refused: with MIN 1, typing '0' into an empty box gives 0
                // and is dropped.
                if (this.OctetValueMIN > newValue)
                {
                    e.Handled = true;
                    return;
                }
                // Above MAX the box text is replaced by the typed digit alone.
                if (this.OctetValueMAX < newValue)
                {
                    // Example: with MAX 255, text "25" and key '6' give 256, so the box becomes
                    // "6" with the caret after it.
                    mtb.Text = e.KeyChar.ToString();
                    mtb.SelectionStart = 1;
                    e.Handled = true;
                }
            }
        }

        private void tsmiResolve_Click(object sender, EventArgs e)
        {
            // The current IP is passed as is, so it is null when all octets are zero. A true
            // result picks the first of the two messages.
            if (Check.CheckPingNetTime(this.IP))
            {
                MessageBox.Show("IP通", "测试网络", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show("IP不通", "测试网络", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        #endregion
    }
}
