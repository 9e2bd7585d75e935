using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.ControllerFrame.MemUIRefEx;
using VelriFen.ControllerFrame.UIValidate;
using VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.Frms;
using VelriFen.Globals;
using VelriFen.LittleDB;
using VelriFen.LittleDB.MemDB;
using VelriFen.WorkFlow;
using VelriFen.Xml;
using Xunit;

namespace CommManager.Tests
{
    [Collection("ControllerFrame")]
    public class ValueControllersTests
    {
        class Frm : FrmBaseController
        {
            public List<CMsg> got = new List<CMsg>();
            public override void MsgHandlerBody(CMsg msg) { got.Add(msg); base.MsgHandlerBody(msg); }
        }

        // The program's set-up (see ControllersTests): definitions, controllers, the form, then the binding.
        class Rig : IDisposable
        {
            public MemsManager mems = BindingTests.Regs();
            public CWorkEnvironment env = new CWorkEnvironment();
            public ValidateProcessMan vman = new ValidateProcessMan();
            public ControllersManager conMan = new ControllersManager();
            public Frm frm = new Frm();
            public UIControllerBinderBase binder;
            ControllerBase first;

            public Rig(string[] defs, ControllerBase[] cons, params Control[] ctrls)
            {
                var uiDic = BindingTests.Load(defs);
                var main = new MainForm { ID = "main", Mems = mems, env = env };
                main.SetMem("Log", new LogFileWraper { AppCfgFile = new SimpleCfgFile() });
                main.SetMem("uiValidateMan", vman);
                mems.SetMem("MainForm", main);
                mems.SetMem("CurrentEnv", env);
                mems.SetMem("ConMan", conMan);
                mems.SetMem("UIDic", uiDic);
                ValidateProcessMan.GetInstance().container[mems] = vman;
                var psr = new UICntEleParser();
                foreach (ControllerBase c in cons)
                {
                    c.Mems = mems;
                    c.env = env;
                    c.UIElePsr = psr;
                    c.Initial();
                    conMan.Add(c);
                }
                first = cons[0];
                frm.Mems = mems;
                frm.env = env;
                mems.mainForm = frm;
                frm.Controls.AddRange(ctrls);
                frm.CreateControl();
                binder = new UIControllerBinderBase { ConMan = conMan, UIDic = uiDic };
                binder.UpdateCtrlDic(frm);
                frm.got.Clear();
            }

            public MemAddress Addr(Control c) { return (MemAddress)binder.GetCtrlDic(c)["memAddress"]; }

            // the register changes: its value is set and a memory-change message goes out
            public void Set(Control c, ulong v)
            {
                Addr(c).ValueT.Value = v;
                first.SendMemChangeMsg(Addr(c));
            }

            public bool Sent(Control c)
            {
                return frm.got.Exists(m => m is MemChangedMsg && ((MemChangedMsg)m).ctrlDic["memAddress"] == Addr(c));
            }

            public void Dispose()
            {
                binder.RemoveObjFromControllers(frm);
                ValidateProcessMan.GetInstance().container.Remove(mems);
                frm.Dispose();
            }
        }

        [Fact]
        public void LabelsShowTheFormattedRegisterValue()
        {
            ConfigFileManager.Current = (ConfigFile)XmlSerialUnserial.DeXmlSerialization(typeof(ConfigFile), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "memory.cfg"));
            Label lbl = new Label { Name = "lbl" }, lblName = new Label { Name = "lblName" }, lblRaw = new Label { Name = "lblRaw" },
                lblHex = new Label { Name = "lblHex" }, lblName2 = new Label { Name = "lblName2" }, lblSw = new Label { Name = "lblSw", Text = "0" };
            using (var r = new Rig(new[] {
                    "lbl=$(v|p0|HOLDTREGR3:R)$(con|lv)", "lblName=$(v|p0|HOLDTREGR3:R)$(con|lv2)", "lblRaw=$(v|p0|HOLDTREGR3:R)$(con|direct)",
                    "lblHex=$(h|p0|HOLDTREGR8:R)$(con|lv)", "lblName2=$(h|p0|HOLDTREGR8:R)$(con|lv2)", "lblSw=$(s|p0|HOLDTREGR9:R)$(con|sw)" },
                new ControllerBase[] { new VelriFen.ControllerFrame.Controllers.ConRefObj.LabelViewCon { ID = "lv" }, new VelriFen.ControllerFrame.Controllers.LabelViewCon { ID = "lv2" },
                    new VelriFen.ControllerFrame.Controllers.ConRefObj.LabelViewDirect { ID = "direct" }, new LabelViewSwitchCon { ID = "sw" } },
                lbl, lblName, lblRaw, lblHex, lblName2, lblSw))
            {
                // no dataIOType in the definition: decimal
                r.Set(lbl, 245);
                Assert.Equal("245", lbl.Text);
                Assert.Equal("Ubat\n245", lblName.Text);
                Assert.Equal("245", lblRaw.Text);
                r.binder.GetCtrlDic(lblHex)["dataIOType"] = (int)MyIvTextBoxNameSpace.TxtBoxDecimalType.Hex;
                r.Set(lblHex, 255);
                Assert.Equal("0xFF", lblHex.Text);
                Assert.Equal("HOLDTREGR8:R\n255", lblName2.Text);
                // the switch label steps 0 → 1 on a change, 1 → 2 when the value falls back to 0
                r.Set(lblSw, 1);
                Assert.Equal("1", lblSw.Text);
                r.Set(lblSw, 0);
                Assert.Equal("2", lblSw.Text);
                r.Set(lblSw, 5);
                Assert.Equal("0", lblSw.Text);
            }
        }

        [Fact]
        public void CheckBoxesShowAndWriteTheRegisterOrOneBit()
        {
            CheckBox chk = new CheckBox { Name = "chk" }, chkRed = new CheckBox { Name = "chkRed" },
                chkBit = new CheckBox { Name = "chkBit" }, chkRO = new CheckBox { Name = "chkRO" };
            using (var r = new Rig(new[] {
                    "chk=$(c|p0|HOLDTREGR10:R)$(con|chk)", "chkRed=$(r|p0|HOLDTREGR11:R)$(con|red)",
                    "chkBit=$(b|p0|HOLDTREGR12:R:3:1)$(con|bit)", "chkRO=$(ro|p0|R|HOLDTREGR13:R)$(con|chk)" },
                new ControllerBase[] { new CheckBoxCon { ID = "chk" }, new CheckBoxSelRed { ID = "red" }, new CheckBoxBitInAddr { ID = "bit" } },
                chk, chkRed, chkBit, chkRO))
            {
                r.Set(chk, 1);
                Assert.True(chk.Checked);
                chk.Checked = false;
                Assert.Equal(0ul, r.Addr(chk).ValueT.Value);
                Assert.True(r.Sent(chk));

                r.Set(chkRed, 1);
                Assert.Equal(Color.Red, chkRed.ForeColor);
                chkRed.Checked = false;
                Assert.Equal(0ul, r.Addr(chkRed).ValueT.Value);
                Assert.Equal(SystemColors.ControlText, chkRed.ForeColor);

                r.Set(chkBit, 0x8);
                Assert.True(chkBit.Checked);
                r.Set(chkBit, 0x7);
                Assert.False(chkBit.Checked);
                chkBit.Checked = true;
                Assert.Equal(0xFul, r.Addr(chkBit).ValueT.Value);
                Assert.True(r.Sent(chkBit));

                // a read-only register is not written: the box goes back to its value
                r.frm.got.Clear();
                chkRO.Checked = true;
                Assert.False(chkRO.Checked);
                Assert.Null(r.Addr(chkRO).ValueT.Value);
                Assert.False(r.Sent(chkRO));
            }
        }

        class Cmb : ComboBox
        {
            public void Hover(int i)
            {
                OnDropDown(EventArgs.Empty);
                using (var g = CreateGraphics())
                {
                    OnDrawItem(new DrawItemEventArgs(g, Font, new Rectangle(0, 0, 80, 16), i, DrawItemState.Selected));
                }
            }
        }

        [Fact]
        public void CombosWriteTheRegisterAndCommentTheHoveredItem()
        {
            Cmb cmb = new Cmb { Name = "cmbSpd" }, cmbNo = new Cmb { Name = "cmbNo" };
            cmb.Items.AddRange(new object[] { "1", "2", "3" });
            cmbNo.Items.AddRange(new object[] { "1", "2" });
            using (var r = new Rig(new[] {
                    "cmbSpd=$(m|p0|HOLDTREGR14:R)$(cmt|慢速|中速|快速)$(con|mx,cmt)", "cmbNo=$(n|p0|HOLDTREGR15:R)$(con|cmt)" },
                new ControllerBase[] { new ComboxBoxConMutexLs { ID = "mx" }, new ComboComments { ID = "cmt" } },
                cmb, cmbNo))
            {
                r.frm.Show();
                r.Set(cmb, 2);
                Assert.Equal(2, cmb.SelectedIndex);
                cmb.SelectedIndex = 1;
                Assert.Equal(1ul, r.Addr(cmb).ValueT.Value);
                Assert.True(r.Sent(cmb));

                cmb.Hover(1);
                Label tip = null;
                foreach (Control c in r.frm.Controls)
                {
                    if (c is Label) tip = (Label)c;
                }
                Assert.Equal("中速", tip.Text);
                Assert.True(tip.Visible);
                // no comments in the definition: nothing is shown
                cmbNo.Hover(0);
                Assert.Contains(r.frm.Controls.Cast<Control>(), c => c is Label && c.Text == "" && !c.Visible);
                r.frm.Close();
            }
        }
    }
}
