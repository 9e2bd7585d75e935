/*
 * Lays out the main window: a register group, two calibration groups and a link status label.
 * Controls inside the calibration groups are named "group.member", for example "coTemp.Tar", and
 * these names, not the field names, are what the UI definitions are matched against. The oil group
 * has no calibrate button.
 */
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
		public Label lblCoTempOld;
		public Label lblCoTempNew;
		public Label lblCoTempRes;
		public UCBaseLocal ucCoOil;
		public Label lblCoOilCur;
		public CusTextBoxDouble txtCoOilTar;
		public Label lblCoOilOld;
		public Label lblCoOilNew;
		public Label lblCoOilRes;
		public Label lblLink;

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
			this.lblCoTempOld = new Label();
			this.lblCoTempNew = new Label();
			this.lblCoTempRes = new Label();
			this.ucCoOil = new UCBaseLocal();
			this.lblCoOilCur = new Label();
			this.txtCoOilTar = new CusTextBoxDouble();
			this.lblCoOilOld = new Label();
			this.lblCoOilNew = new Label();
			this.lblCoOilRes = new Label();
			this.lblLink = new Label();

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

			// 校准组：当前值、目标值、修正参数的旧值和新值、结果，校准按钮（名字为"组.成员"）
			this.lblCoTempCur.Name = "coTemp.Cur";
			this.lblCoTempCur.Location = new Point(10, 12);
			this.lblCoTempCur.Width = 50;
			this.txtCoTempTar.Name = "coTemp.Tar";
			this.txtCoTempTar.Location = new Point(60, 10);
			this.txtCoTempTar.Width = 50;
			this.lblCoTempOld.Name = "coTemp.Old";
			this.lblCoTempOld.Location = new Point(120, 12);
			this.lblCoTempOld.Width = 50;
			this.lblCoTempNew.Name = "coTemp.New";
			this.lblCoTempNew.Location = new Point(170, 12);
			this.lblCoTempNew.Width = 50;
			this.lblCoTempRes.Name = "coTemp.Res";
			this.lblCoTempRes.Location = new Point(220, 12);
			this.lblCoTempRes.Width = 70;
			this.btnCoTemp.Name = "coTemp.Btn";
			this.btnCoTemp.Text = "Calibrate";
			this.btnCoTemp.Location = new Point(290, 8);
			this.btnCoTemp.Width = 65;
			this.ucCoTemp.Name = "ucCoTemp";
			this.ucCoTemp.Location = new Point(10, 120);
			this.ucCoTemp.Size = new Size(360, 40);
			this.ucCoTemp.Controls.AddRange(new Control[] { this.lblCoTempCur, this.txtCoTempTar, this.lblCoTempOld, this.lblCoTempNew, this.lblCoTempRes, this.btnCoTemp });
			this.lblCoOilCur.Name = "coOil.Cur";
			this.lblCoOilCur.Location = new Point(10, 12);
			this.lblCoOilCur.Width = 50;
			this.txtCoOilTar.Name = "coOil.Tar";
			this.txtCoOilTar.Location = new Point(60, 10);
			this.txtCoOilTar.Width = 50;
			this.lblCoOilOld.Name = "coOil.Old";
			this.lblCoOilOld.Location = new Point(120, 12);
			this.lblCoOilOld.Width = 50;
			this.lblCoOilNew.Name = "coOil.New";
			this.lblCoOilNew.Location = new Point(170, 12);
			this.lblCoOilNew.Width = 50;
			this.lblCoOilRes.Name = "coOil.Res";
			this.lblCoOilRes.Location = new Point(220, 12);
			this.lblCoOilRes.Width = 70;
			this.ucCoOil.Name = "ucCoOil";
			this.ucCoOil.Location = new Point(10, 160);
			this.ucCoOil.Size = new Size(360, 40);
			this.ucCoOil.Controls.AddRange(new Control[] { this.lblCoOilCur, this.txtCoOilTar, this.lblCoOilOld, this.lblCoOilNew, this.lblCoOilRes });
			// 与控制器链接的状态
			this.lblLink.Name = "lblLink";
			this.lblLink.Location = new Point(20, 205);
			this.lblLink.Width = 350;

			this.Name = "FrmMain";
			this.Text = "CommManager";
			this.ClientSize = new Size(380, 230);
			this.Controls.Add(this.ucRegs);
			this.Controls.Add(this.ucCoTemp);
			this.Controls.Add(this.ucCoOil);
			this.Controls.Add(this.lblLink);
		}
	}
}
