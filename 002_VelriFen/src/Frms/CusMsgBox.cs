using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;


using VelriFen.LittleDB;
using VelriFen.Globals;
using System.Runtime.CompilerServices;

namespace VelriFen.Frms
{
    /// <summary>
    /// Modal message box built from a left icon panel, a text box and a bottom panel holding up to
    /// three buttons; every static Show overload takes an optional string resource culture as its
    /// last parameter.
    /// </summary>
    public class CusMsgBox : Form
    {
        /// <summary>
        /// Optional string resource culture handed in through Initial or Show; it stays null when
        /// the caller passes none.
        /// </summary>
        public CusStrResourceCulture res = null;
        #region Public class members

        /// <summary>
        /// returns the minimum width of form
        /// </summary>
        const int minWidth = 262;

        /// <summary>
        /// returns the maximum width of form
        /// </summary>
        const int maxWidth = 600;

        #endregion

        /// <summary>
        /// Designer container for the form's components.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Button button2;
        private Panel bottomPanel;
        private Panel bottomInnerPanel;
        private Button button1;
        private Button button3;
        private Panel leftPanel;
        private PictureBox pictureBox1;
        private XTextBox textBox1;
        private bool customSize;

        #region Form Controls Initialization

        /// <summary>
        /// custom message box intialization
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CusMsgBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Custom message box initial
        /// </summary>
        /// <param name="text">message text</param>
        /// <param name="title">message title</param>
        /// <param name="size">size of message box</param>
        /// <param name="font">change the message font</param>
        /// <param name="backColor">set the back color</param>
        /// <param name="foreColor">set the fore color</param>
        /// <param name="customSize">set ture if want to chage size of message box</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initial(string text, string title, Size size, Font font, Color backColor, Color foreColor, bool customSize, CusStrResourceCulture res = null)
        {
            this.res = res;
            this.customSize = customSize;
            this.Text = title;
            if (font != null)
            {
                textBox1.Font = font;
            }
            this.BackColor = backColor;
            this.ForeColor = foreColor;
            if (customSize)
            {
                this.Size = size;
            }
            else
            {
                // 宽度按文字最长一行，限制在 minWidth..maxWidth 之间
                int textWidth = TextRenderer.MeasureText(text ?? "", textBox1.Font).Width;
                this.Width = Math.Max(minWidth, Math.Min(maxWidth, textWidth + leftPanel.Width + this.Padding.Horizontal + 24));
            }
            textBox1.Text = text;
        }


        /// <summary>
        /// Message buttons
        /// </summary>
        /// <param name="buttons">buttons to be set</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetButtons(MessageBoxButtons buttons)
        {
            DialogResult[] results;
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel:
                    results = new DialogResult[] { DialogResult.OK, DialogResult.Cancel };
                    break;
                case MessageBoxButtons.AbortRetryIgnore:
                    results = new DialogResult[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
                    break;
                case MessageBoxButtons.YesNoCancel:
                    results = new DialogResult[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
                    break;
                case MessageBoxButtons.YesNo:
                    results = new DialogResult[] { DialogResult.Yes, DialogResult.No };
                    break;
                case MessageBoxButtons.RetryCancel:
                    results = new DialogResult[] { DialogResult.Retry, DialogResult.Cancel };
                    break;
                default:
                    results = new DialogResult[] { DialogResult.OK };
                    break;
            }
            Button[] btns = new Button[] { button1, button2, button3 };
            for (int i = 0; i < btns.Length; i++)
            {
                btns[i].Visible = i < results.Length;
                if (i < results.Length)
                {
                    // 按钮文字取自字符串表，表中没有时用英文名
                    string caption = results[i].ToString();
                    btns[i].Text = res == null ? caption : res.Parse(caption);
                    btns[i].DialogResult = results[i];
                }
            }
            Button last = btns[results.Length - 1];
            this.AcceptButton = button1;
            this.CancelButton = results.Length == 1 || last.DialogResult == DialogResult.Cancel ? last : null;
            bottomInnerPanel.Width = results.Length * (button1.Width + 6);
            XMessageBox_Resize(this, EventArgs.Empty);
        }



        /// <summary>
        /// Message icon
        /// </summary>
        /// <param name="icon">message type</param>

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetIcon(XMessageBoxIcon icon)
        {
            // 图标图片没有随代码提供，用系统图标代替
            switch (icon)
            {
                case XMessageBoxIcon.Error:
                    pictureBox1.Image = SystemIcons.Error.ToBitmap();
                    break;
                case XMessageBoxIcon.Information:
                    pictureBox1.Image = SystemIcons.Information.ToBitmap();
                    break;
                case XMessageBoxIcon.Question:
                    pictureBox1.Image = SystemIcons.Question.ToBitmap();
                    break;
                case XMessageBoxIcon.Warning:
                    pictureBox1.Image = SystemIcons.Warning.ToBitmap();
                    break;
                default:
                    pictureBox1.Image = null;
                    break;
            }
            leftPanel.Visible = pictureBox1.Image != null;
        }

       
        #endregion

        /// <summary>
        /// show message
        /// </summary>
        /// <param name="text">text to be shwon</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DialogResult Show(string text, CusStrResourceCulture res = null)
        {
            return Show(text, "", MessageBoxButtons.OK, res);
        }

        /// <summary>
        /// show message
        /// </summary>
        /// <param name="text">text to be shown</param>
        /// <param name="title">text to be shown as title</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DialogResult Show(string text, string title, CusStrResourceCulture res = null)
        {
            return Show(text, title, MessageBoxButtons.OK, res);
        }

        /// <summary>
        /// show message
        /// </summary>
        /// <param name="text">text to be shown</param>
        /// <param name="title">title to be shown</param>
        /// <param name="buttons">set the buttons (as per the MessageBoxButtons enum)</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DialogResult Show(string text, string title, MessageBoxButtons buttons, CusStrResourceCulture res = null)
        {
            // The buttons argument uses the standard MessageBoxButtons enum, so it is limited to
            // the standard button sets.
            return Show(text, title, SystemColors.Control, SystemColors.ControlText, buttons, XMessageBoxIcon.None, Size.Empty, null, res);
        }

        /// <summary>
        /// show message
        /// </summary>
        /// <param name="text">text to be shown</param>
        /// <param name="title">title to be shown</param>
        /// <param name="buttons">set buttons</param>
        /// <param name="icon">set message type (as per XMessageBoxIcon)</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DialogResult Show(string text, string title, MessageBoxButtons buttons, XMessageBoxIcon icon, CusStrResourceCulture res = null)
        {
            // The icon comes from XMessageBoxIcon, not the standard MessageBoxIcon, so standard
            // icon values cannot be passed here.
            return Show(text, title, SystemColors.Control, SystemColors.ControlText, buttons, icon, Size.Empty, null, res);
        }

        /// <summary>
        /// show message
        /// </summary>
        /// <param name="text">text to be shown</param>
        /// <param name="title">title to be shown</param>
        /// <param name="buttons">set the buttons</param>
        /// <param name="size">set the size of message box</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DialogResult Show(string text, string title, MessageBoxButtons buttons, System.Drawing.Size size, CusStrResourceCulture res = null)
        {
            // Size overload; a given size is shown as it is (Initial's customSize), without the
            // width limits.
            return Show(text, title, SystemColors.Control, SystemColors.ControlText, buttons, XMessageBoxIcon.None, size, null, res);
        }

        /// <summary>
        /// show message
        /// </summary>
        /// <param name="text">Text to be shown</param>
        /// <param name="title">Title to be shown</param>
        /// <param name="buttons">message buttons</param>
        /// <param name="icon">message icon</param>
        /// <param name="size">size of message box</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DialogResult Show(string text, string title, MessageBoxButtons buttons, XMessageBoxIcon icon, System.Drawing.Size size, CusStrResourceCulture res = null)
        {
            // Combines the icon and size overloads; argument order is text, title, buttons, icon,
            // size.
            return Show(text, title, SystemColors.Control, SystemColors.ControlText, buttons, icon, size, null, res);
        }

        /// <summary>
        /// show message
        /// </summary>
        /// <param name="text">text to be shown</param>
        /// <param name="title">title to be shown</param>
        /// <param name="buttons">message buttons</param>
        /// <param name="size">size of message box</param>
        /// <param name="font">set font of message text</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DialogResult Show(string text, string title, MessageBoxButtons buttons, Size size, Font font, CusStrResourceCulture res = null)
        {
            // Font overload without an icon; font follows size, so the order matters when choosing
            // between overloads.
            return Show(text, title, SystemColors.Control, SystemColors.ControlText, buttons, XMessageBoxIcon.None, size, font, res);
        }


        /// <summary>
        /// show message
        /// </summary>
        /// <param name="text">text to be shown</param>
        /// <param name="title">title to be shown</param>
        /// <param name="buttons">message buttons</param>
        /// <param name="icon">message icon</param>
        /// <param name="size">size of message box</param>
        /// <param name="font">set font of message text</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DialogResult Show(string text, string title, MessageBoxButtons buttons, XMessageBoxIcon icon, Size size, Font font, CusStrResourceCulture res = null)
        {
            // Fullest overload without colors; every earlier overload is a subset of these
            // arguments.
            return Show(text, title, SystemColors.Control, SystemColors.ControlText, buttons, icon, size, font, res);
        }

        /// <summary>
        /// show message
        /// </summary>
        /// <param name="text">text to be shown</param>
        /// <param name="title">title to be shown</param>
        /// <param name="backColor">set the back color</param>
        /// <param name="foreColor">set the fore color</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DialogResult Show(string text, string title, Color backColor, Color foreColor, CusStrResourceCulture res = null)
        {
            // Color overloads put backColor before foreColor, and both come before buttons, unlike
            // the Size and Font overloads.
            return Show(text, title, backColor, foreColor, MessageBoxButtons.OK, XMessageBoxIcon.None, Size.Empty, null, res);
        }

        /// <summary>
        /// show message
        /// </summary>
        /// <param name="text">text to be shown</param>
        /// <param name="title">title to be shown</param>
        /// <param name="backColor">set the back color</param>
        /// <param name="foreColor">set the fore color</param>
        /// <param name="buttons">message buttons</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DialogResult Show(string text, string title, Color backColor, Color foreColor, MessageBoxButtons buttons, CusStrResourceCulture res = null)
        {
            // Colors first, then buttons; passing MessageBoxButtons first resolves to a different
            // overload.
            return Show(text, title, backColor, foreColor, buttons, XMessageBoxIcon.None, Size.Empty, null, res);
        }

        /// <summary>
        /// show message
        /// </summary>
        /// <param name="text">text to be shown</param>
        /// <param name="title">title to be shown</param>
        /// <param name="backColor">set the back color</param>
        /// <param name="foreColor">set the fore color</param>
        /// <param name="buttons">message buttons</param>
        /// <param name="icon">message icon</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DialogResult Show(string text, string title, Color backColor, Color foreColor, MessageBoxButtons buttons, XMessageBoxIcon icon, CusStrResourceCulture res = null)
        {
            // Color overload with an icon; the icon still follows the buttons.
            return Show(text, title, backColor, foreColor, buttons, icon, Size.Empty, null, res);
        }

        /// <summary>
        /// show message
        /// </summary>
        /// <param name="text">text to be shown</param>
        /// <param name="title">title to be shown</param>
        /// <param name="backColor">set the back color</param>
        /// <param name="foreColor">set the fore color</param>
        /// <param name="buttons">message buttons</param>
        /// <param name="size">size of message box</param>
        /// <param name="font">set font of message text</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DialogResult Show(string text, string title, Color backColor, Color foreColor, MessageBoxButtons buttons, Size size, Font font, CusStrResourceCulture res = null)
        {
            // Color overload with size and font but no icon.
            return Show(text, title, backColor, foreColor, buttons, XMessageBoxIcon.None, size, font, res);
        }

        /// <summary>
        /// show message
        /// </summary>
        /// <param name="text">text to be shown</param>
        /// <param name="title">title to be shown</param>
        /// <param name="backColor">set the back color</param>
        /// <param name="foreColor">set the fore color</param>
        /// <param name="buttons">message buttons</param>
        /// <param name="icon">message icon</param>
        /// <param name="size">size of message box</param>
        /// <param name="font">set font of message text</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DialogResult Show(string text, string title, Color backColor, Color foreColor, MessageBoxButtons buttons, XMessageBoxIcon icon, Size size, Font font, CusStrResourceCulture res = null)
        {
            // Fullest overload: every appearance option plus the optional resource culture.
            using (CusMsgBox box = new CusMsgBox())
            {
                box.Initial(text, title, size, font, backColor, foreColor, !size.IsEmpty, res);
                box.SetButtons(buttons);
                box.SetIcon(icon);
                return box.ShowDialog();
            }
        }

        /// <summary>
        /// message box on resize event
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e"></param>

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void XMessageBox_Resize(object sender, EventArgs e)
        {
            // 按钮区居中
            bottomInnerPanel.Left = (bottomPanel.ClientSize.Width - bottomInnerPanel.Width) / 2;
        }


        /// <summary>
        /// message box ore color changed event
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void XMessageBox_ForeColorChanged(object sender, EventArgs e)
        {
            textBox1.ForeColor = this.ForeColor;
        }

        /// <summary>
        /// back color changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void XMessageBox_BackColorChanged(object sender, EventArgs e)
        {
            textBox1.BackColor = this.BackColor;
            leftPanel.BackColor = this.BackColor;
            bottomPanel.BackColor = this.BackColor;
        }

        /// <summary>
        /// text changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            if (customSize)
            {
                return;
            }
            // 高度随文字行数增长
            int textHeight = textBox1.LinesCount() * textBox1.Font.Height;
            int height = Math.Max(textHeight, pictureBox1.Height) + this.Padding.Top * 2 + bottomPanel.Height;
            this.ClientSize = new Size(this.ClientSize.Width, Math.Min(height, Screen.PrimaryScreen.WorkingArea.Height * 3 / 4));
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer-managed method that builds the panels and controls.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            this.leftPanel = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.textBox1 = new VelriFen.Frms.XTextBox();
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.bottomInnerPanel = new System.Windows.Forms.Panel();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.leftPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.bottomPanel.SuspendLayout();
            this.bottomInnerPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // leftPanel
            // 
            this.leftPanel.Controls.Add(this.pictureBox1);
            this.leftPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.leftPanel.Name = "leftPanel";
            this.leftPanel.Size = new System.Drawing.Size(44, 80);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(32, 32);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabStop = false;
            // 
            // textBox1
            // 
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.TabStop = false;
            this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            // 
            // bottomPanel
            // 
            this.bottomPanel.Controls.Add(this.bottomInnerPanel);
            this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bottomPanel.Name = "bottomPanel";
            this.bottomPanel.Size = new System.Drawing.Size(262, 40);
            // 
            // bottomInnerPanel
            // 
            this.bottomInnerPanel.Controls.Add(this.button1);
            this.bottomInnerPanel.Controls.Add(this.button2);
            this.bottomInnerPanel.Controls.Add(this.button3);
            this.bottomInnerPanel.Location = new System.Drawing.Point(0, 6);
            this.bottomInnerPanel.Name = "bottomInnerPanel";
            this.bottomInnerPanel.Size = new System.Drawing.Size(243, 28);
            // 
            // button1..button3
            // 
            this.button1.Location = new System.Drawing.Point(3, 2);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 0;
            this.button2.Location = new System.Drawing.Point(84, 2);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 1;
            this.button3.Location = new System.Drawing.Point(165, 2);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(75, 23);
            this.button3.TabIndex = 2;
            // 
            // CusMsgBox
            // 
            this.ClientSize = new System.Drawing.Size(262, 96);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.leftPanel);
            this.Controls.Add(this.bottomPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CusMsgBox";
            this.Padding = new System.Windows.Forms.Padding(12, 12, 12, 0);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Resize += new System.EventHandler(this.XMessageBox_Resize);
            this.ForeColorChanged += new System.EventHandler(this.XMessageBox_ForeColorChanged);
            this.BackColorChanged += new System.EventHandler(this.XMessageBox_BackColorChanged);
            this.leftPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.bottomPanel.ResumeLayout(false);
            this.bottomInnerPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
