using System.Drawing;
using System.Windows.Forms;

using VelriFen.Frms;
using VelriFen.UCs;
using CommManager.UCs;

namespace CommManager.Frms
{
	/// <summary>
	/// 主窗体：控件按名字在UI定义目录（ControlUISent）里找到各自的$(..)绑定，
	/// 由绑定的控制器显示寄存器的值、把修改写回
	/// </summary>
	public class FrmMain : FrmBaseController
	{
		public UCBaseLocal ucRegs;
		public NumericUpDown numUbat;
		public Label lblUbat;
		public ComboBox cmbMode;
		public RadioButton rdoRun;
		public UCBaseLocal ucCoTemp;
		public Label lblCoTempCur;
		public CusTextBoxDouble txtCoTempTar;
		public Button btnCoTemp;

		public FrmMain()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.ucRegs = new UCBaseLocal();
			this.numUbat = new NumericUpDown();
			this.lblUbat = new Label();
			this.cmbMode = new ComboBox();
			this.rdoRun = new RadioButton();
			this.ucCoTemp = new UCBaseLocal();
			this.lblCoTempCur = new Label();
			this.txtCoTempTar = new CusTextBoxDouble();
			this.btnCoTemp = new Button();

			this.numUbat.Name = "numUbat";
			this.numUbat.Location = new Point(10, 10);
			this.lblUbat.Name = "lblUbat";
			this.lblUbat.Location = new Point(140, 12);
			this.cmbMode.Name = "cmbMode";
			this.cmbMode.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbMode.Items.AddRange(new object[] { "Manual", "Auto", "Test", "Stop" });
			this.cmbMode.Location = new Point(10, 40);
			this.rdoRun.Name = "rdoRun";
			this.rdoRun.Text = "Run";
			this.rdoRun.Location = new Point(10, 70);
			this.ucRegs.Name = "ucRegs";
			this.ucRegs.Location = new Point(10, 10);
			this.ucRegs.Size = new Size(360, 100);
			this.ucRegs.Controls.AddRange(new Control[] { this.numUbat, this.lblUbat, this.cmbMode, this.rdoRun });

			// 校准组：当前值、目标值、校准按钮（名字为"组.成员"）
			this.lblCoTempCur.Name = "coTemp.Cur";
			this.lblCoTempCur.Location = new Point(10, 12);
			this.txtCoTempTar.Name = "coTemp.Tar";
			this.txtCoTempTar.Location = new Point(120, 10);
			this.btnCoTemp.Name = "coTemp.Btn";
			this.btnCoTemp.Text = "Calibrate";
			this.btnCoTemp.Location = new Point(240, 8);
			this.ucCoTemp.Name = "ucCoTemp";
			this.ucCoTemp.Location = new Point(10, 120);
			this.ucCoTemp.Size = new Size(360, 40);
			this.ucCoTemp.Controls.AddRange(new Control[] { this.lblCoTempCur, this.txtCoTempTar, this.btnCoTemp });

			this.Name = "FrmMain";
			this.Text = "CommManager";
			this.ClientSize = new Size(380, 170);
			this.Controls.Add(this.ucRegs);
			this.Controls.Add(this.ucCoTemp);
		}
	}
}
