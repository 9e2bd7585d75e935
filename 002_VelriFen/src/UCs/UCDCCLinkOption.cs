/*
 * Panel for the data-center link settings: address type (IP or ODBC DSN), IP address, DSN, TCP
 * port, username and password, all kept in AppCfgFile. LoadData does nothing while AppCfgFile is
 * null. Load calls LoadData to copy the stored values into the controls. SaveData writes them
 * back, saves the file and broadcasts a server-address update. Picking a DSN opens a database
 * connection into AppCfgFile.dbo. Connect and close messages set bConntected, and SetCtrlState
 * then locks or unlocks the inputs.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;

using VelriFen.Globals;
using VelriFen.WorkFlow;
using VelriFen.Resources;

namespace VelriFen.UCs
{
    /// <summary>
    /// 网络连接配置用户控件
    /// </summary>
    public class UCDCCLinkOption : UCBase
    {
        /// <summary>
        /// 配置文件对象
        /// </summary>
        public SimpleCfgFile AppCfgFile = null;

        /// <summary>
        /// Set by connection messages in MsgHandlerBody; SetCtrlState disables every input while it
        /// is true.
        /// </summary>
        protected bool bConntected = false;

        /// <summary>
        /// DSN name/value pairs read from the registry by LoadDsn and shown in cmbDNS.
        /// </summary>
        private List<KeyValuePairItem<string, string>> dnss;

        List<string> lsDns;
        private System.ComponentModel.IContainer components;
        public IPAddrs.IPAddrsControl.IPAddressControl ipTextBox1;
        public System.Windows.Forms.TextBox txtDCCPwd;
        public System.Windows.Forms.TextBox txtDCCUsername;
        public System.Windows.Forms.TextBox txtTCPPort;
        public System.Windows.Forms.ComboBox cmbDNS;
        public System.Windows.Forms.Label label8;
        public System.Windows.Forms.Label label7;
        public System.Windows.Forms.RadioButton rbtnIP;
        public System.Windows.Forms.RadioButton rbtnDSN;
        public System.Windows.Forms.Label label6;

        /// <summary>
        /// 构造函数
        /// </summary>
        public UCDCCLinkOption()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 重新加载界面数据
        /// </summary>
        public void LoadData()
        {
            // With no configuration object, the controls keep their designer values.
            if (AppCfgFile!=null)
            {
                ipTextBox1.Text = AppCfgFile["DataCenterIP", "127.0.0.1"];
                // Any stored type other than "IP" selects DSN mode.
                if (AppCfgFile["DataCenterIPType", "IP"] == "IP")
                {
                    this.rbtnIP.Checked = true;
                }
                else
                {
                    this.rbtnDSN.Checked = true;
                }
                // Stored credentials are used only when both keys exist; otherwise both fields
                // take the resource defaults. SaveData writes both keys, so after a save the
                // stored pair is loaded.
                if (AppCfgFile.SectionKeyValueList.ContainsKey("DCCUsername") && AppCfgFile.SectionKeyValueList.ContainsKey("DCCPassword"))
                {
                    txtDCCUsername.Text = AppCfgFile["DCCUsername", ""];
                    txtDCCPwd.Text = AppCfgFile["DCCPassword", ""];
                }
                else
                {
                    txtDCCUsername.Text = ClientResource.GetString("username");
                    txtDCCPwd.Text = ClientResource.GetString("password");
                }
                // Filling the DSN list can change cmbDNS.Text, which raises cmbDNS_TextChanged and
                // opens a database connection during the load, with the credentials loaded above.
                LoadDsn();
                // The port defaults to 6005 when the file has no DataCenterPort.
                txtTCPPort.Text = AppCfgFile["DataCenterPort", "6005"];
                SetCtrlState();
            }
        }

        /// <summary>
        /// 加载DSN资源
        /// </summary>
        private void LoadDsn()
        {
            // The DSN list is rebuilt only when the configuration has a file path.
            if (AppCfgFile.CfgFilePath != "")
            {
                cmbDNS.Items.Clear();

                dnss = EnvOper.GetODBCDsnWin7FromReg();
                foreach (KeyValuePairItem<string, string> kv in dnss)
                {
                    cmbDNS.Items.Add(new KeyValueComboxItem(kv.key, kv.value));
                }

                if (AppCfgFile.SectionKeyValueList.ContainsKey("DataCenterDSN"))
                {
                    foreach (KeyValueComboxItem item in cmbDNS.Items)
                    {
                        // The stored DSN is compared with each item's text; if none matches, the
                        // freshly cleared list stays unselected.
                        if (item.Text == AppCfgFile["DataCenterDSN", ""])
                        {
                            cmbDNS.SelectedItem = item;
                            break;
                        }
                    }
                }
                else
                {
                    cmbDNS.SelectedIndex = -1;
                }
            }
        }

        private void UCDCCLinkOption_Load(object sender, EventArgs e)
        {
            LoadData();
        }

        protected void SetCtrlState()
        {
            if (bConntected)
            {
                ipTextBox1.Enabled = false;
                txtDCCPwd.Enabled = false;
                txtDCCUsername.Enabled = false;
                txtTCPPort.Enabled = false;
                cmbDNS.Enabled = false;
                rbtnIP.Enabled = false;
                rbtnDSN.Enabled = false;
            }
            else
            {
                ipTextBox1.Enabled = true;
                txtDCCPwd.Enabled = true;
                txtDCCUsername.Enabled = true;
                txtTCPPort.Enabled = true;

                rbtnIP.Enabled = true;
                rbtnDSN.Enabled = true;
                if (rbtnIP.Checked)
                {
                    cmbDNS.Enabled = false;
                }
                else
                {
                    cmbDNS.Enabled = true;
                }
            }
        }

        private void cmbDNS_TextChanged(object sender, System.EventArgs e)
        {
            // A blank text, such as after the list is cleared, opens no connection.
            if (cmbDNS.Text.Trim() == "")
            {
                return;
            }
            // Any earlier connection is closed first, so the previous one is not left open when
            // the reference is replaced.
            if (AppCfgFile.dbo != null)
            {
                AppCfgFile.dbo.Close();
            }
            AppCfgFile.dbo = MyDboConnection.GetAnConnection(this.GetType(), true);
            // The ODBC connection string uses the selected DSN name and whatever the username and
            // password boxes hold at that moment.
            AppCfgFile.dbo.Open(new MyDboConnectionStr(ConstVariableDefine.ODBCPrefix + this.cmbDNS.Text.Trim(), ConstVariableDefine.DBOSQLCE, txtDCCUsername.Text, txtDCCPwd.Text, false));
        }

        private void rbtnDSN_CheckedChanged(object sender, EventArgs e)
        {
            // The two radio buttons form a group, so switching to IP also unchecks rbtnDSN and
            // raises this handler; SetCtrlState then enables cmbDNS only in DSN mode.
            SetCtrlState();
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        public void SaveData()    
        {
            AppCfgFile["DataCenterIP"] = ipTextBox1.Text;
            // An empty DSN choice leaves the previously stored DSN in the file.
            if (this.cmbDNS.Text != "")
            {
                AppCfgFile["DataCenterDSN"] = cmbDNS.Text;
            }
            if (this.rbtnIP.Checked)
            {
                AppCfgFile["DataCenterIPType"] = "IP";
            }
            else
            {
                AppCfgFile["DataCenterIPType"] = "DSN";
            }
            AppCfgFile["DataCenterPort"] = txtTCPPort.Text;
            AppCfgFile["DCCUsername"] = this.txtDCCUsername.Text;
            AppCfgFile["DCCPassword"] = this.txtDCCPwd.Text;
            AppCfgFile.SaveToFile();
            // Listeners are told the data-center address changed only after the file is written.
            MainStream.Instance.BroadcastMsg(new CMsg(this.Name, MsgInfoEnum.CustomCmd, new CMsgPara(CxTrans.TRANS_UPDATE_DCCSERVER_ADDR)));
        }       

        public override void MsgHandlerBody(CMsg msg)
        {
            // Other message types pass straight to the base handler, which still runs after a
            // connection change.
            switch (msg.infoType)
            {
                case MsgInfoEnum.CustomCmd:
                    {
                        switch (msg.cmdPara.cmdKeyWord)
                        {
                            case CxTrans.TRANS_CONN_TO_CXDCC_OK:
                                this.bConntected = true; SetCtrlState();
                                break;
                            case CxTrans.TRANS_DCC_CLOSE:
                                this.bConntected = false; SetCtrlState();
                                break;
                        }
                    }
                    break;
            }
            
            base.MsgHandlerBody(msg);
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
            this.rbtnIP = new System.Windows.Forms.RadioButton();
            this.ipTextBox1 = new IPAddrs.IPAddrsControl.IPAddressControl();
            this.rbtnDSN = new System.Windows.Forms.RadioButton();
            this.cmbDNS = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.txtTCPPort = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.txtDCCUsername = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.txtDCCPwd = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // rbtnIP
            // 
            this.rbtnIP.AutoSize = true;
            this.rbtnIP.Checked = true;
            this.rbtnIP.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.rbtnIP.Location = new System.Drawing.Point(15, 15);
            this.rbtnIP.Name = "rbtnIP";
            this.rbtnIP.Size = new System.Drawing.Size(38, 21);
            this.rbtnIP.TabIndex = 0;
            this.rbtnIP.TabStop = true;
            this.rbtnIP.Text = "IP";
            this.rbtnIP.UseVisualStyleBackColor = true;
            // 
            // ipTextBox1
            // 
            this.ipTextBox1.Location = new System.Drawing.Point(110, 13);
            this.ipTextBox1.Name = "ipTextBox1";
            this.ipTextBox1.Size = new System.Drawing.Size(160, 23);
            this.ipTextBox1.TabIndex = 1;
            // 
            // rbtnDSN
            // 
            this.rbtnDSN.AutoSize = true;
            this.rbtnDSN.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.rbtnDSN.Location = new System.Drawing.Point(15, 45);
            this.rbtnDSN.Name = "rbtnDSN";
            this.rbtnDSN.Size = new System.Drawing.Size(50, 21);
            this.rbtnDSN.TabIndex = 2;
            this.rbtnDSN.Text = "DSN";
            this.rbtnDSN.UseVisualStyleBackColor = true;
            this.rbtnDSN.CheckedChanged += new System.EventHandler(this.rbtnDSN_CheckedChanged);
            // 
            // cmbDNS
            // 
            this.cmbDNS.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDNS.Enabled = false;
            this.cmbDNS.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.cmbDNS.FormattingEnabled = true;
            this.cmbDNS.Location = new System.Drawing.Point(110, 43);
            this.cmbDNS.Name = "cmbDNS";
            this.cmbDNS.Size = new System.Drawing.Size(160, 25);
            this.cmbDNS.TabIndex = 3;
            this.cmbDNS.TextChanged += new System.EventHandler(this.cmbDNS_TextChanged);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.label8.Location = new System.Drawing.Point(15, 78);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(32, 17);
            this.label8.TabIndex = 4;
            this.label8.Text = "端口";
            // 
            // txtTCPPort
            // 
            this.txtTCPPort.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtTCPPort.Location = new System.Drawing.Point(110, 75);
            this.txtTCPPort.Name = "txtTCPPort";
            this.txtTCPPort.Size = new System.Drawing.Size(160, 23);
            this.txtTCPPort.TabIndex = 5;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.label6.Location = new System.Drawing.Point(15, 108);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(44, 17);
            this.label6.TabIndex = 6;
            this.label6.Text = "用户名";
            // 
            // txtDCCUsername
            // 
            this.txtDCCUsername.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtDCCUsername.Location = new System.Drawing.Point(110, 105);
            this.txtDCCUsername.Name = "txtDCCUsername";
            this.txtDCCUsername.Size = new System.Drawing.Size(160, 23);
            this.txtDCCUsername.TabIndex = 7;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.label7.Location = new System.Drawing.Point(15, 138);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(32, 17);
            this.label7.TabIndex = 8;
            this.label7.Text = "密码";
            // 
            // txtDCCPwd
            // 
            this.txtDCCPwd.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtDCCPwd.Location = new System.Drawing.Point(110, 135);
            this.txtDCCPwd.Name = "txtDCCPwd";
            this.txtDCCPwd.PasswordChar = '*';
            this.txtDCCPwd.Size = new System.Drawing.Size(160, 23);
            this.txtDCCPwd.TabIndex = 9;
            // 
            // UCDCCLinkOption
            // 
            this.Controls.Add(this.txtDCCPwd);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.txtDCCUsername);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.txtTCPPort);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.cmbDNS);
            this.Controls.Add(this.rbtnDSN);
            this.Controls.Add(this.ipTextBox1);
            this.Controls.Add(this.rbtnIP);
            this.Name = "UCDCCLinkOption";
            this.Size = new System.Drawing.Size(290, 175);
            this.Load += new System.EventHandler(this.UCDCCLinkOption_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
