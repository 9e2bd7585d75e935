/*
 * Dialog that sets the UI language. On load it preselects from the AppCfg "LanguageSet" value,
 * which defaults to "auto". The checkbox enables the five language buttons. OK writes the chosen
 * code, or "auto" when the box is clear, to the per-machine config found at AppCfg.FilePath and
 * closes the form. Closing after OK starts a new instance of the program and ends this one.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using AppCommonClassLibrary.AppCommonClass;
using VelriFen.Globals;

namespace VelriFen.Frms
{
    public class FrmLanChoice : FrmBaseController
    {
        /// <summary>
        /// Stays "" until OK is clicked, and FormClosed restarts only when it is not "".
        /// </summary>
        string lanChoice = "";
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.RadioButton radioButton2;
        private System.Windows.Forms.RadioButton radioButton3;
        private System.Windows.Forms.RadioButton radioButton4;
        private System.Windows.Forms.RadioButton radioButton5;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.Button button1;
        public FrmLanChoice()
        {
            InitializeComponent();
        }
        private void FrmLanChoice_Load(object sender, EventArgs e)
        {
            // 按当前的"LanguageSet"预选：auto（或未设）不勾选，否则勾选并选中该语言
            string lan = ((SimpleCfgFile)mems.GetMem("AppCfg"))["LanguageSet", "auto"];
            // A code's position in the array matches the button order, so "JPN" at index 2 checks
            // radioButton3. An unknown code gives -1 and leaves the designer default, with
            // radioButton1 checked and the box clear.
            int idx = Array.IndexOf(new string[] { "CHS", "CHT", "JPN", "KOR", "ENG" }, lan);
            // Setting Checked to true raises checkBox1_CheckedChanged, which enables the buttons
            // before one is checked.
            checkBox1.Checked = idx >= 0;
            if (idx >= 0)
            {
                new RadioButton[] { radioButton1, radioButton2, radioButton3, radioButton4, radioButton5 }[idx].Checked = true;
            }
        }
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox1.Checked)
            {
                radioButton1.Enabled = true;
                radioButton2.Enabled = true;
                radioButton3.Enabled = true;
                radioButton4.Enabled = true;
                radioButton5.Enabled = true;
            }
            else
            {
                radioButton1.Enabled = false;
                radioButton2.Enabled = false;
                radioButton3.Enabled = false;
                radioButton4.Enabled = false;
                radioButton5.Enabled = false;
            }
        }
        private void button1_Click(object sender, EventArgs e)
        {
            // With the box checked, the first checked button in order decides the code.
            if (checkBox1.Checked)
            {
                if (radioButton1.Checked)
                {
                    lanChoice = "CHS";
                }
                else if (radioButton2.Checked)
                {
                    lanChoice = "CHT";
                }
                else if (radioButton3.Checked)
                {
                    lanChoice = "JPN";
                }
                else if (radioButton4.Checked)
                {
                    lanChoice = "KOR";
                }
                else if (radioButton5.Checked)
                {
                    lanChoice = "ENG";
                }
            }
            else
            {
                lanChoice = "auto";
            }

            // The config file path comes from the "AppCfg.FilePath" member, not from the AppCfg
            // object read on load.
            CSimploConfigParaPerMachine simConfig = CSimploConfigParaPerMachine.GetInstance((string)mems.GetMem("AppCfg.FilePath"));
            simConfig.SetConfigPataItem("LanguageSet", lanChoice);
            simConfig = null;
            // Close raises FormClosed, which restarts the program because lanChoice is now set.
            this.Close();
        }
        /// <summary>
        /// After a choice was saved in button1_Click, closing restarts the executable and exits this
        /// process with code 0. The title-bar close box saves nothing and restarts nothing.
        /// </summary>
        private void FrmLanChoice_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (lanChoice == "")
            {
                return;
            }
            System.Diagnostics.Process.Start(Application.ExecutablePath);
            Environment.Exit(0);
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
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.radioButton3 = new System.Windows.Forms.RadioButton();
            this.radioButton4 = new System.Windows.Forms.RadioButton();
            this.radioButton5 = new System.Windows.Forms.RadioButton();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.radioButton1.AutoSize = true;
            this.radioButton1.Checked = true;
            this.radioButton1.Enabled = false;
            this.radioButton1.Location = new System.Drawing.Point(40, 50);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(120, 17);
            this.radioButton1.TabIndex = 1;
            this.radioButton1.TabStop = true;
            this.radioButton1.Text = "简体中文";
            this.radioButton1.UseVisualStyleBackColor = true;
            this.radioButton2.AutoSize = true;
            this.radioButton2.Enabled = false;
            this.radioButton2.Location = new System.Drawing.Point(40, 75);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size(120, 17);
            this.radioButton2.TabIndex = 2;
            this.radioButton2.Text = "繁體中文";
            this.radioButton2.UseVisualStyleBackColor = true;
            this.radioButton3.AutoSize = true;
            this.radioButton3.Enabled = false;
            this.radioButton3.Location = new System.Drawing.Point(40, 100);
            this.radioButton3.Name = "radioButton3";
            this.radioButton3.Size = new System.Drawing.Size(120, 17);
            this.radioButton3.TabIndex = 3;
            this.radioButton3.Text = "日本語";
            this.radioButton3.UseVisualStyleBackColor = true;
            this.radioButton4.AutoSize = true;
            this.radioButton4.Enabled = false;
            this.radioButton4.Location = new System.Drawing.Point(40, 125);
            this.radioButton4.Name = "radioButton4";
            this.radioButton4.Size = new System.Drawing.Size(120, 17);
            this.radioButton4.TabIndex = 4;
            this.radioButton4.Text = "한국어";
            this.radioButton4.UseVisualStyleBackColor = true;
            this.radioButton5.AutoSize = true;
            this.radioButton5.Enabled = false;
            this.radioButton5.Location = new System.Drawing.Point(40, 150);
            this.radioButton5.Name = "radioButton5";
            this.radioButton5.Size = new System.Drawing.Size(120, 17);
            this.radioButton5.TabIndex = 5;
            this.radioButton5.Text = "English";
            this.radioButton5.UseVisualStyleBackColor = true;
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(20, 20);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(180, 17);
            this.checkBox1.TabIndex = 0;
            this.checkBox1.Text = "Select language manually";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            this.button1.Location = new System.Drawing.Point(90, 185);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(80, 25);
            this.button1.TabIndex = 6;
            this.button1.Text = "OK";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            this.ClientSize = new System.Drawing.Size(260, 225);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.radioButton5);
            this.Controls.Add(this.radioButton4);
            this.Controls.Add(this.radioButton3);
            this.Controls.Add(this.radioButton2);
            this.Controls.Add(this.radioButton1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmLanChoice";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Language";
            this.Load += new System.EventHandler(this.FrmLanChoice_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmLanChoice_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
