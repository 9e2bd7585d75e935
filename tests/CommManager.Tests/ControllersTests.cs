/*
 * Drives the controller framework the way the program's start-up does and checks what reaches the
 * screen, the registers and other controllers. `Register` copies the program's registration.
 * `Setup` builds one shared memory set, environment, validation manager, controller set and form,
 * then binds the form's controls through a `UIControllerBinderBase`. Each test builds a fresh
 * `Setup` and disposes it, and `Dispose` undoes the global registration. A test may change a
 * register value and send a change message, or change a control and read the register back. Other
 * tests record which messages reach the spies, the form and the pipe, or push values through
 * validator chains.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using VelriFen;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.ControllerFrame.MemUIRefEx;
using VelriFen.ControllerFrame.UIValidate;
using VelriFen.ControllerFrame.UIValidate.UIValidator;
using VelriFen.ControllerFrame.UIValidate.Validated;
using VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.ControllerFrame.WorkFlowNew;
using VelriFen.Frms;
using VelriFen.Globals;
using VelriFen.WorkFlow;
using Xunit;

namespace CommManager.Tests
{
    /// <summary>
    /// xUnit runs tests in the same collection one at a time, so the singleton `ValidateProcessMan`
    /// and `CWorkEnvRef.env` that these tests touch are never shared by two tests at once.
    /// </summary>
    [Collection("ControllerFrame")]
    public class ControllersTests
    {
        /// <summary>
        /// Records every message it handles, broadcasts or queues, so a test can see what a
        /// controller or a pipe was sent.
        /// </summary>
        class Spy : ControllerBase, IMsgBroadCastor
        {
            public List<CMsg> got = new List<CMsg>();
            public override void MsgHandlerBody(CMsg msg) { got.Add(msg); }
            public void BroadcastMsg(CMsg msg) { got.Add(msg); }
            public void AddMsg(CMsg msg) { got.Add(msg); }
        }

        /// <summary>
        /// Records each message, then calls the base handler so the form's own handling still runs.
        /// </summary>
        class Frm : FrmBaseController
        {
            public List<CMsg> got = new List<CMsg>();
            public override void MsgHandlerBody(CMsg msg) { got.Add(msg); base.MsgHandlerBody(msg); }
        }

        /// <summary>
        /// Overrides the handler without calling the base, so `got` shows how many times a
        /// broadcast reaches the form itself.
        /// </summary>
        class FrmPlain : FrmBase
        {
            public List<CMsg> got = new List<CMsg>();
            public override void MsgHandlerBody(CMsg msg) { got.Add(msg); }
        }

        /// <summary>
        /// Exposes the inherited `t` so a test can read the tooltip text this controller set.
        /// </summary>
        class Tip : ToolTipCon { public ToolTip T { get { return t; } } }

        /// <summary>
        /// Both subclasses expose the protected static `env` so a test can compare it with
        /// `CWorkEnvRef.env`.
        /// </summary>
        class FlowEnv : CWorkFlowEnv { public static CWorkEnvironment Env { get { return env; } } }
        class BatchEnv : GeneralProcessFlowEnv { public static CWorkEnvironment Env { get { return env; } } }

        /// <summary>
        /// The program's registration: the main-form controller and the shared objects in memory, validation, the
        /// controllers (initialised, in the controller set) and the form as main form.
        /// </summary>
        internal static MainForm Register(MemsManager mems, CWorkEnvironment env, ValidateProcessMan vman, ControllersManager conMan,
            UICntDic uiDic, FrmBaseController frm, params ControllerBase[] cons)
        {
            // The main-form controller shares `mems` and `env` and keeps the log and the
            // validation manager in its own memory.
            var main = new MainForm { ID = "main", Mems = mems, env = env };
            main.SetMem("Log", new LogFileWraper { AppCfgFile = new SimpleCfgFile() });
            main.SetMem("uiValidateMan", vman);
            mems.SetMem("MainForm", main);
            mems.SetMem("CurrentEnv", env);
            mems.SetMem("ConMan", conMan);
            mems.SetMem("UIDic", uiDic);
            // Ties `vman` to this memory set inside the singleton; `Setup.Dispose` removes the
            // entry so it does not outlive the test.
            ValidateProcessMan.GetInstance().container[mems] = vman;
            var psr = new UICntEleParser();
            // Every controller gets the same memory, environment and parser, and is initialised
            // before it joins `conMan`, in the order given.
            foreach (ControllerBase c in cons)
            {
                c.Mems = mems;
                c.env = env;
                c.UIElePsr = psr;
                c.Initial();
                conMan.Add(c);
            }
            // The form gets the same memory and environment and becomes the memory set's main
            // form; it is not added to `conMan`.
            frm.Mems = mems;
            frm.env = env;
            mems.mainForm = frm;
            return main;
        }

        // The program's set-up: memory, main-form controller, validation, controllers, the form, then the binding.
        class Setup : IDisposable
        {
            public MemsManager mems = BindingTests.Regs();
            public CWorkEnvironment env = new CWorkEnvironment();
            public ValidateProcessMan vman = new ValidateProcessMan();
            public ControllersManager conMan = new ControllersManager();
            public MainForm main;
            public Frm frm = new Frm();
            public ComboBoxCon cmbCon = new ComboBoxCon { ID = "cmb" };
            public Tip tip = new Tip { ID = "tip" };
            /// <summary>
            /// `pipe` has no ID and is only reached through `cmbCon.MsgToOtherController`.
            /// </summary>
            public Spy spy = new Spy { ID = "spy" }, pipe = new Spy();
            public ComboBox cmbA = Combo("cmbA"), cmbB = Combo("cmbB"), cmbRO = Combo("cmbRO"), cmbWO = Combo("cmbWO");
            public RadioButton rdoOn = new RadioButton { Name = "rdoOn" }, rdoOn2 = new RadioButton { Name = "rdoOn2" };
            public NumericUpDown num = new NumericUpDown { Name = "numSpd" };
            public UIControllerBinderBase binder;

            /// <summary>
            /// Four items give indexes 0 to 3, enough for the selections the tests make.
            /// </summary>
            static ComboBox Combo(string name)
            {
                var c = new ComboBox { Name = name };
                c.Items.AddRange(new object[] { "a", "b", "c", "d" });
                return c;
            }

            public Setup()
            {
                // `cmbA` and `cmbB` have the same address part, and so do `rdoOn` and `rdoOn2`, so
                // each pair binds to one register; `cmbA` alone also lists `tip` and `spy` as
                // controllers.
                var uiDic = BindingTests.Load(
                    "cmbA=$(mode|p0|HOLDTREGR1:R)$(con|cmb,tip,spy)", "cmbB=$(mode|p0|HOLDTREGR1:R)$(con|cmb)",
                    "cmbRO=$(ro|p0|R|HOLDTREGR5:R)$(con|cmb)", "cmbWO=$(wo|p0|W|HOLDTREGR6:R)$(con|cmb)",
                    "rdoOn=$(on|p0|HOLDTREGR2:R)$(con|rdo)", "rdoOn2=$(on|p0|HOLDTREGR2:R)$(con|rdo)",
                    "numSpd=$(spd|p0|RW|{}|HOLDTREGR3:R|0*1~100)");
                // Set before `Register`, so the controller already has its pipe when `Initial`
                // runs.
                cmbCon.MsgToOtherController = pipe;
                main = Register(mems, env, vman, conMan, uiDic, frm, cmbCon, new RadioBtnCon { ID = "rdo" }, tip, spy);
                var panel = new Panel();
                panel.Controls.Add(rdoOn2);
                frm.Controls.AddRange(new Control[] { cmbA, cmbB, cmbRO, cmbWO, rdoOn, panel, num });
                // Creates the handles before binding; `rdoOn2` sits inside a nested panel, and the
                // radio test shows the binder still reaches it.
                frm.CreateControl();
                binder = new UIControllerBinderBase { ConMan = conMan, UIDic = uiDic };
                binder.UpdateCtrlDic(frm);
            }

            /// <summary>
            /// The bound register of a control is stored in its control dictionary under
            /// `memAddress`.
            /// </summary>
            public MemAddress Addr(Control c) { return (MemAddress)binder.GetCtrlDic(c)["memAddress"]; }

            /// <summary>
            /// Unbinds first, while the controllers still hold the controls, then drops the global
            /// validation entry, then disposes the form.
            /// </summary>
            public void Dispose()
            {
                binder.RemoveObjFromControllers(frm);
                ValidateProcessMan.GetInstance().container.Remove(mems);
                frm.Dispose();
            }
        }

        [Fact]
        public void ComboAndRadioShowTheRegisterAndWriteChangesBack()
        {
            using (var s = new Setup())
            {
                // Identical address specs give one shared `MemAddress` instance, not two equal
                // ones.
                var ma = s.Addr(s.cmbA);
                Assert.Same(ma, s.Addr(s.cmbB));
                ma.ValueT.Value = 2;
                // Changing the value alone does not update the combos; the change message makes
                // every bound combo show it, so value 2 selects index 2 in both.
                s.cmbCon.SendMemChangeMsg(ma);
                Assert.Equal(2, s.cmbA.SelectedIndex);
                Assert.Equal(2, s.cmbB.SelectedIndex);

                // A user selection writes back: index 1 on `cmbB` stores 1 and `cmbA` follows
                // through the shared register.
                s.cmbB.SelectedIndex = 1;
                Assert.Equal(1ul, ma.ValueT.Value);
                Assert.Equal(1, s.cmbA.SelectedIndex);

                // Value 1 checks both bound radio buttons and value 0 clears both, even though
                // `rdoOn2` is in another container.
                var ra = s.Addr(s.rdoOn);
                ra.ValueT.Value = 1;
                s.cmbCon.SendMemChangeMsg(ra);
                Assert.True(s.rdoOn.Checked && s.rdoOn2.Checked);
                ra.ValueT.Value = 0;
                s.cmbCon.SendMemChangeMsg(ra);
                Assert.False(s.rdoOn.Checked || s.rdoOn2.Checked);
                // Checking one radio stores 1 and checks its twin.
                s.rdoOn.Checked = true;
                Assert.Equal(1ul, ra.ValueT.Value);
                Assert.True(s.rdoOn2.Checked);
                // The radio's validator is a `UCsExButtonValidater`, which records that a
                // checked-change happened.
                Assert.IsType<UCsExButtonValidater>(s.vman.GetValidaters(s.rdoOn));
                Assert.True(((UCsExButtonValidater)s.vman.GetValidaters(s.rdoOn)).afterRadioCkChanged);
            }
        }

        [Fact]
        public void ChangeMessagesReachControllersFormAndPipes()
        {
            using (var s = new Setup())
            {
                // One user selection fans out as a `MemChangedMsg` to the listed spy and a
                // `DicSortVerChanged` to the form and the pipe, with no target.
                s.cmbB.SelectedIndex = 3;
                var ma = s.Addr(s.cmbA);
                Assert.Contains(s.spy.got, m => m is MemChangedMsg && ((MemChangedMsg)m).ctrlDic["memAddress"] == ma);
                Assert.Contains(s.frm.got, m => CMsg.enumType.DicSortVerChanged.Equals(m.type));
                Assert.Contains(s.pipe.got, m => CMsg.enumType.DicSortVerChanged.Equals(m.type) && m.to == null);
                Assert.Equal(2, ma.SortVer);
                // The tooltip controller listed for `cmbA` sets a tip that begins with the
                // instance name.
                Assert.StartsWith("instanceName:\ncmbA", s.tip.T.GetToolTip(s.cmbA));

                // to another process: wrapped in a ForwardCma message
                s.binder.GetCtrlDic(s.cmbA)["ServerProcessName"] = "srv";
                // Once the control names a server process, the message sent to the pipe is
                // addressed to it and carries the `MemChangedMsg` in `paramObj`.
                s.cmbCon.SendMemChangeMsg(ma, null, null, s.pipe);
                var fw = s.pipe.got[s.pipe.got.Count - 1];
                Assert.Equal("srv", fw.to);
                Assert.IsType<MemChangedMsg>(fw.paramObj);

                using (var plain = new FrmPlain())
                {
                    // A plain form's broadcast reaches its own handler exactly once.
                    plain.BroadcastMsg(new MemChangedMsg());
                    Assert.Single(plain.got);
                }
            }
        }

        [Fact]
        public void ValidatorChainsRefuseValuesOutOfRange()
        {
            // The validator chain is keyed by a name, here `speed`; parameters added under the
            // same key replace earlier values.
            var man = new ValidateProcessMan();
            var range = new UCNumericUpDownValidater();
            range.RefHashTable["instanceRange.Min"] = 0.0;
            range.RefHashTable["instanceRange.Max"] = 100.0;
            man.AddValidatorTail("speed", range);
            // The head validator compares `input0` with `input1`; at value 50 the range passes, so
            // the refusal below comes from lengths 3 and 2 differing.
            man.AddValidatorHead("speed", new UIInputEqualLenValidator());
            man.AddValidatePara("speed", "value", 50.0);
            Assert.True(man.Validate("speed", true));
            man.AddValidatePara("speed", "value", 150.0);
            Assert.False(man.Validate("speed", true));
            man.AddValidatePara("speed", "value", 50.0);
            man.AddValidatePara("speed", "input0", "abc");
            man.AddValidatePara("speed", "input1", "ab");
            Assert.False(man.Validate("speed", true));

            // a numeric up-down bound with 0*1~100 loads its limits; a register value past them is refused
            using (var s = new Setup())
            {
                // Loading the numeric control reads the register into `Value` and sets `Maximum`
                // from the spec, here 40 and 100.
                var ctrlDic = s.binder.GetCtrlDic(s.num);
                s.Addr(s.num).ValueT.Value = 40;
                s.cmbCon.LoadNumericUpdown(s.num, ctrlDic);
                Assert.Equal(40m, s.num.Value);
                Assert.Equal(100m, s.num.Maximum);
                var v = s.vman.GetValidaters(s.num);
                Assert.IsType<UCNumericUpDownValidater>(v);
                Assert.False(v.Validate(new Hashtable { { "value", 150.0 } }, true));
                s.Addr(s.num).ValueT.Value = 150;
                // Value 150 is past `Maximum` 100, and `NumericUpDown.Value` throws when set
                // outside its limits.
                Assert.Throws<ArgumentOutOfRangeException>(() => s.cmbCon.LoadNumericUpdown(s.num, ctrlDic));
            }
        }

        [Fact]
        public void SavedComboAnnouncesItsVersionOnlyForWritableAddresses()
        {
            using (var s = new Setup())
            {
                // Both combos get the same IO place, IO type and selection, so only their address
                // specs differ.
                foreach (var c in new[] { s.cmbRO, s.cmbWO })
                {
                    s.binder.GetCtrlDic(c)["dataIOPlace"] = 64;
                    s.binder.GetCtrlDic(c)["dataIOType"] = 256;
                    c.SelectedIndex = 2;
                }
                // Clears the messages left from the selections, so only the save calls are
                // counted.
                s.frm.got.Clear();
                // The read-only address announces no version change; the write-only one does, from
                // its own address, and stores index 2 as value 2.
                s.cmbCon.TrySaveControlCfgDataEach(s.cmbRO);
                Assert.DoesNotContain(s.frm.got, m => CMsg.enumType.DicSortVerChanged.Equals(m.type));
                s.cmbCon.TrySaveControlCfgDataEach(s.cmbWO);
                Assert.Contains(s.frm.got, m => CMsg.enumType.DicSortVerChanged.Equals(m.type) && m.from == s.Addr(s.cmbWO));
                Assert.Equal(2ul, s.Addr(s.cmbWO).ValueT.Value);
            }
        }

        [Fact]
        public void FormLoadsWithItsUIDictionary()
        {
            using (var s = new Setup())
            {
                bool loaded = false;
                // `Show` queues the load; `DoEvents` lets `Load` fire before the check.
                s.frm.Load += (o, e) => loaded = true;
                s.frm.Show();
                Application.DoEvents();
                Assert.True(loaded);
                Assert.True(s.main.UIDic.Contains("cmbA"));
                s.frm.Close();
            }
            // After disposal both environment subclasses still refer to the one `CWorkEnvRef.env`.
            Assert.Same(CWorkEnvRef.env, FlowEnv.Env);
            Assert.Same(CWorkEnvRef.env, BatchEnv.Env);
        }

        [Fact]
        public void DccXmlSettingsRoundTrip()
        {
            // Each run uses its own temp file, and `finally` deletes it even when an assertion
            // fails.
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, "<DCConfig><DCCListeningPort>6005</DCCListeningPort><BListenDCC>true</BListenDCC></DCConfig>");
                var cfg = new DCConfigXmlReader();
                cfg.LoadXml(file);
                Assert.Equal(6005, cfg.DCCListeningPort);
                Assert.True(cfg.BListenDCC);
                cfg.DCCUserName = "op";
                cfg.HBInterval = 30;
                // `SaveXml` takes no path and writes back to the file last loaded, so a fresh
                // reader sees `op` and 30.
                cfg.SaveXml();
                var again = new DCConfigXmlReader();
                again.LoadXml(file);
                Assert.Equal("op", again.DCCUserName);
                Assert.Equal(30, again.HBInterval);
                // `CopyTo` carries loaded values across, including the port that was read and not
                // changed.
                var copy = new DCConfigXmlReader();
                again.CopyTo(copy);
                Assert.Equal(6005, copy.DCCListeningPort);
                // A missing file throws `FileNotFoundException` rather than leaving defaults.
                Assert.Throws<FileNotFoundException>(() => new DCConfigXmlReader().LoadXml(file + ".none"));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
