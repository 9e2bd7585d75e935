using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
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
    }
}
