/*
 * Exercises the value controllers end to end. Each test builds a Rig that loads control
 * definitions, registers controllers, places WinForms controls on a test form and binds them. It
 * then drives a register change or a user action and checks three things: the control, the
 * register value and the memory-change messages the form received. Rig.Set plays the part of a
 * register update: it writes the bound address's value and sends a change message through the
 * first controller. Several tests subclass WinForms controls only to raise protected events
 * (drop-down, draw item, mouse, focus, key) directly. The tests share process-wide state such as
 * the current config, the validate singleton and the work environment's main form, so they restore
 * or remove what they add.
 */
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
using VelriFen.UCs;
using VelriFen.WorkFlow;
using VelriFen.Xml;
using Xunit;

namespace CommManager.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, which matters because these tests
    /// change global singletons.
    /// </summary>
    [Collection("ControllerFrame")]
    public class ValueControllersTests
    {
        /// <summary>
        /// Records every message reaching its handler before passing it on, so a test can search
        /// for messages after an action; Rig clears the list once set-up is done.
        /// </summary>
        class Frm : FrmBaseController
        {
            public List<CMsg> got = new List<CMsg>();
            public override void MsgHandlerBody(CMsg msg) { got.Add(msg); base.MsgHandlerBody(msg); }
        }

        // The program's set-up (see ControllersTests): definitions, controllers, the form, then the binding.
        class Rig : IDisposable
        {
            /// <summary>
            /// Register definitions come from the shared BindingTests helper; Dispose removes this
            /// manager from the validate singleton's container again.
            /// </summary>
            public MemsManager mems = BindingTests.Regs();
            public CWorkEnvironment env = new CWorkEnvironment();
            public ValidateProcessMan vman = new ValidateProcessMan();
            public ControllersManager conMan = new ControllersManager();
            public Frm frm = new Frm();
            public UIControllerBinderBase binder;
            /// <summary>
            /// The first controller passed in; Set sends change messages through it, so cons must
            /// hold at least one controller or the constructor's cons[0] throws.
            /// </summary>
            ControllerBase first;

            public Rig(string[] defs, ControllerBase[] cons, params Control[] ctrls)
            {
                var uiDic = BindingTests.Load(defs);
                ControllersTests.Register(mems, env, vman, conMan, uiDic, frm, cons);
                first = cons[0];
                frm.Controls.AddRange(ctrls);
                frm.CreateControl();
                binder = new UIControllerBinderBase { ConMan = conMan, UIDic = uiDic };
                binder.UpdateCtrlDic(frm);
                // Drops messages produced during binding so later assertions see only what the
                // test itself caused.
                frm.got.Clear();
            }

            /// <summary>
            /// The address parsed from the control's definition, kept in its binder dictionary
            /// under "memAddress".
            /// </summary>
            public MemAddress Addr(Control c) { return (MemAddress)binder.GetCtrlDic(c)["memAddress"]; }

            // the register changes: its value is set and a memory-change message goes out
            public void Set(Control c, ulong v)
            {
                Addr(c).ValueT.Value = v;
                first.SendMemChangeMsg(Addr(c));
            }

            public bool Sent(Control c)
            {
                // True when the form received a memory-change message whose control dictionary
                // carries this control's address.
                return frm.got.Exists(m => m is MemChangedMsg && ((MemChangedMsg)m).ctrlDic["memAddress"] == Addr(c));
            }

            public void Dispose()
            {
                // Unbinds controls first, then takes the register manager out of the shared
                // validate container, so later tests in the collection start without this rig's
                // registers.
                binder.RemoveObjFromControllers(frm);
                ValidateProcessMan.GetInstance().container.Remove(mems);
                frm.Dispose();
            }
        }

        [Fact]
        public void LabelsShowTheFormattedRegisterValue()
        {
            // Sets the global current config from Data/memory.cfg beside the test binaries before
            // any controller is created.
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
                // One register feeds three labels through three controllers: the plain value, a
                // name line plus the value, and the unformatted value.
                Assert.Equal("245", lbl.Text);
                // For HOLDTREGR3 the name line reads Ubat, while for HOLDTREGR8 further down the
                // address text itself is shown.
                Assert.Equal("Ubat\n245", lblName.Text);
                Assert.Equal("245", lblRaw.Text);
                // Changing dataIOType in the dictionary after binding affects the next update only
                // for this control: 255 is shown as 0xFF.
                r.binder.GetCtrlDic(lblHex)["dataIOType"] = (int)MyIvTextBoxNameSpace.TxtBoxDecimalType.Hex;
                r.Set(lblHex, 255);
                Assert.Equal("0xFF", lblHex.Text);
                // lblName2 reads the same register but keeps its own dictionary, so it stays
                // decimal.
                Assert.Equal("HOLDTREGR8:R\n255", lblName2.Text);
                // the switch label steps 0 → 1 on a change, 1 → 2 when the value falls back to 0
                r.Set(lblSw, 1);
                Assert.Equal("1", lblSw.Text);
                r.Set(lblSw, 0);
                Assert.Equal("2", lblSw.Text);
                r.Set(lblSw, 5);
                // Any other nonzero value sets the switch label back to 0.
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
                // Value 1 checks the box; unchecking it writes 0 to the address and sends a change
                // message.
                r.Set(chk, 1);
                Assert.True(chk.Checked);
                chk.Checked = false;
                Assert.Equal(0ul, r.Addr(chk).ValueT.Value);
                Assert.True(r.Sent(chk));

                r.Set(chkRed, 1);
                // CheckBoxSelRed also colours the text red while checked and returns to the system
                // text colour when unchecked.
                Assert.Equal(Color.Red, chkRed.ForeColor);
                chkRed.Checked = false;
                Assert.Equal(0ul, r.Addr(chkRed).ValueT.Value);
                Assert.Equal(SystemColors.ControlText, chkRed.ForeColor);

                // the bit address carries its bit alone out of the register (as the bus does), and back into it
                var ma = r.Addr(chkBit);
                // 0x8 has bit 3 set, so the box is checked; 0x7 sets bits 0 to 2 but not bit 3, so
                // it is not. GetAlignmentOrBitLenValue extracts the bit into addrValue, which Set
                // then passes on as the value.
                foreach (var (reg, on) in new[] { (0x8, true), (0x7, false) })
                {
                    r.mems.SetUshortValue("HOLDTREG", 12, (ushort)reg);
                    r.mems.GetAlignmentOrBitLenValue(ma);
                    r.Set(chkBit, ma.addrValue.u64);
                    Assert.Equal(on, chkBit.Checked);
                }
                // With the register still at 0x7, checking sets the value to 1; writing it back
                // through the bit address sets bit 3, giving 0x7 | 0x8 = 0xF.
                chkBit.Checked = true;
                Assert.True(r.Sent(chkBit));
                r.mems.SetAlignmentOrBitLenValue(ma, ma.ValueT.Value.Value);
                Assert.Equal(new ushort[] { 0xF }, r.mems.GetUshortValues("HOLDTREG", 12, 1));

                // a read-only register is not written: the box goes back to its value
                r.frm.got.Clear();
                ulong? before = r.Addr(chkRO).ValueT.Value;
                // The ro definition has R access only: the box snaps back to the stored value and
                // no message goes out.
                chkRO.Checked = true;
                Assert.False(chkRO.Checked);
                Assert.Equal(before, r.Addr(chkRO).ValueT.Value);
                Assert.False(r.Sent(chkRO));
            }
        }

        [Fact]
        public void ControlsOnOneRegisterKeepTheirOwnReadWrite()
        {
            Label lbl = new Label { Name = "lblRw" };
            CheckBox chkRw = new CheckBox { Name = "chkRw" }, chkR = new CheckBox { Name = "chkR" };
            using (var r = new Rig(new[] { "lblRw=$(v|p0|R|HOLDTREGR15:R)$(con|lv)", "chkRw=$(v|p0|HOLDTREGR15:R)$(con|chk)", "chkR=$(v|p0|R|HOLDTREGR15:R)$(con|chk)" },
                new ControllerBase[] { new VelriFen.ControllerFrame.Controllers.ConRefObj.LabelViewCon { ID = "lv" }, new CheckBoxCon { ID = "chk" } }, lbl, chkRw, chkR))
            {
                // chkRw has default access and writes 1; chkR, bound read-only to the same
                // register, follows it as a view.
                chkRw.Checked = true;
                Assert.Equal(1ul, r.Addr(chkRw).ValueT.Value);
                Assert.True(r.Sent(chkRw));
                Assert.True(chkR.Checked);
                // the read-only box on the same register still refuses
                chkR.Checked = false;
                // chkR refuses the user's change and the shared register keeps 1.
                Assert.True(chkR.Checked);
                Assert.Equal(1ul, r.Addr(chkR).ValueT.Value);
            }
        }

        [Fact]
        public void LoadingShowsTheRegisterAndWritesNothing()
        {
            var num = new MyNumericUpDown { Name = "numL" };
            var hsb = new HScrollBar { Name = "hsbL" };
            var nc = new NumericUpDownCon { ID = "num" };
            var sc = new ScrollBarCon { ID = "sb" };
            // Both definitions give RW access, a range whose bounds are 10 and 250, and a write
            // address equal to the read address.
            using (var r = new Rig(new[] { "numL=$(n|p0|RW|{}|HOLDTREGR24:R|10*1~250)$(WriteAddr|HOLDTREGR24:R)$(con|num)",
                    "hsbL=$(s|p0|RW|{}|HOLDTREGR25:R|10*1~250)$(WriteAddr|HOLDTREGR25:R)$(con|sb)" },
                new ControllerBase[] { nc, sc }, num, hsb))
            {
                // Both controllers get a flow rooted at the form before their load methods run.
                nc.ParentFlow = sc.ParentFlow = new ControllerFlow { CtrlRoot = r.frm };
                r.binder.GetCtrlDic(num)["dataIOPlace"] = 64;
                r.binder.GetCtrlDic(num)["dataIOType"] = 2048;
                foreach (Control c in new Control[] { num, hsb })
                {
                    // The memory table and the address value both hold 180, so loading has
                    // something to show and any write-back would be visible.
                    r.mems.SetUshortValue("HOLDTREG", r.Addr(c).Addr, 180);
                    r.Addr(c).ValueT.Value = 180;
                }
                nc.TryLoadControlCfgDataEach(num);
                sc.LoadScrollBarEx(hsb, r.binder.GetCtrlDic(hsb));
                // Loading shows 180 in both controls, leaves registers 24 and 25 untouched and
                // produces no message.
                Assert.Equal((180m, 180), (num.Value, hsb.Value));
                Assert.Equal(new ushort[] { 180, 180 }, r.mems.GetUshortValues("HOLDTREG", 24, 2));
                Assert.Empty(r.frm.got);
            }
        }

        [Fact]
        public void ANumericRangeKeepsItsDecimals()
        {
            var num = new NumericUpDown { Name = "numD", DecimalPlaces = 1 };
            var con = new ControllerBase { ID = "b" };
            // No con entry is given, so the bare ControllerBase loads the range itself; the bounds
            // must come through as 0.5 and 2.5.
            using (var r = new Rig(new[] { "numD=$(d|p0|RW|{}|HOLDTREGR26:R|0.5*0.1~2.5)" }, new ControllerBase[] { con }, num))
            {
                r.Addr(num).ValueT.Value = 2;
                con.LoadNumericUpdown(num, r.binder.GetCtrlDic(num));
                Assert.Equal((0.5m, 2.5m), (num.Minimum, num.Maximum));
            }
        }

        [Fact]
        public void TheFirstSaveOfACustomButtonSends()
        {
            var btn = new CusButton { Name = "btnSave", ButtonTag = 1 };
            var con = new ControllerBase { ID = "b" };
            using (var r = new Rig(new[] { "btnSave=$(b|p0|HOLDTREGR27:R)$(con|b)" }, new ControllerBase[] { con }, btn))
            {
                r.binder.GetCtrlDic(btn)["dataIOPlace"] = 64;
                r.binder.GetCtrlDic(btn)["dataIOType"] = 512;
                // The first save of the custom button leaves 1 in its address and sends a change
                // message.
                con.TrySaveControlCfgDataEach(btn);
                Assert.True(r.Sent(btn));
                Assert.Equal(1ul, r.Addr(btn).ValueT.Value);
            }
        }

        /// <summary>
        /// Raises the protected drop-down and draw-item events as a hover over item i would,
        /// drawing into a graphics object created for this control.
        /// </summary>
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
            // $(con|mx,cmt) binds two controllers to one combo; cmbNo has the comment controller
            // but no comment list.
            using (var r = new Rig(new[] {
                    "cmbSpd=$(m|p0|HOLDTREGR14:R)$(cmt|慢速|中速|快速)$(con|mx,cmt)", "cmbNo=$(n|p0|HOLDTREGR15:R)$(con|cmt)" },
                new ControllerBase[] { new ComboxBoxConMutexLs { ID = "mx" }, new ComboComments { ID = "cmt" } },
                cmb, cmbNo))
            {
                r.frm.Show();
                // Value 2 selects index 2; picking index 1 writes 1 and sends a change message.
                r.Set(cmb, 2);
                Assert.Equal(2, cmb.SelectedIndex);
                cmb.SelectedIndex = 1;
                Assert.Equal(1ul, r.Addr(cmb).ValueT.Value);
                Assert.True(r.Sent(cmb));

                cmb.Hover(1);
                Label tip = null;
                // The test adds no label of its own, so the last Label among the form's controls
                // is the tip the comment controller placed there.
                foreach (Control c in r.frm.Controls)
                {
                    if (c is Label) tip = (Label)c;
                }
                // Hovering index 1 shows the second entry of the $(cmt|...) list and makes the tip
                // visible.
                Assert.Equal("中速", tip.Text);
                Assert.True(tip.Visible);
                // no comments in the definition: nothing is shown
                cmbNo.Hover(0);
                // The same tip is then left with empty text and hidden.
                Assert.Contains(r.frm.Controls.Cast<Control>(), c => c is Label && c.Text == "" && !c.Visible);
                r.frm.Close();
            }
        }

        /// <summary>
        /// Wraps a value change in the protected mouse-down and mouse-up events so it reaches the
        /// controller as a drag.
        /// </summary>
        class Trk : TrackBar
        {
            public void Drag(int v)
            {
                var m = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
                OnMouseDown(m);
                Value = v;
                OnMouseUp(m);
            }
        }

        [Fact]
        public void TrackBarShowsTheRegisterAndADragWritesIt()
        {
            Trk trk = new Trk { Name = "trk", Maximum = 100 }, trkNo = new Trk { Name = "trkNo", Maximum = 100 };
            Label lbl = new Label { Name = "lblTrk" };
            // The main form is global; it is saved here, set to the rig's form during the test and
            // restored in finally so other tests see the old one.
            var mfrm = CWorkEnvRef.env.MFrm;
            using (var r = new Rig(new[] {
                    "trk=$(t|p0|HOLDTREGR16:R)$(con|trk)", "lblTrk=$(t|p0|HOLDTREGR16:R)$(con|lv)", "trkNo=$(n|p0)$(con|trk2)" },
                new ControllerBase[] { new TrackbarCon { ID = "trk" }, new VelriFen.ControllerFrame.Controllers.ConRefObj.LabelViewCon { ID = "lv" }, new TrackbarCon { ID = "trk2" } },
                trk, lbl, trkNo))
            {
                CWorkEnvRef.env.MFrm = r.frm;
                try
                {
                    r.Set(trk, 30);
                    Assert.Equal(30, trk.Value);
                    // The drag writes 55, sends a change message, and the label on the same
                    // register shows 55.
                    trk.Drag(55);
                    Assert.Equal(55ul, r.Addr(trk).ValueT.Value);
                    Assert.True(r.Sent(trk));
                    Assert.Equal("55", lbl.Text);
                    // no address in the definition: the drag writes nothing
                    r.frm.got.Clear();
                    // trkNo's definition has no address, so the drag sends nothing.
                    trkNo.Drag(7);
                    Assert.Empty(r.frm.got);
                }
                finally
                {
                    CWorkEnvRef.env.MFrm = mfrm;
                }
            }
        }

        [Fact]
        public void VisibilityAndImageFollowTheRegister()
        {
            // A unique temp folder holding only b.png, a 2×2 image; a.png is never created.
            string dir = Path.Combine(Path.GetTempPath(), "img" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            new Bitmap(2, 2).Save(Path.Combine(dir, "b.png"));
            Panel pnl = new Panel { Name = "pnl" }, pnlNo = new Panel { Name = "pnlNo" };
            PictureBox pic = new PictureBox { Name = "pic" };
            using (var r = new Rig(new[] {
                    "pnl=$(v|p0|HOLDTREGR17:R)$(vi|p0>0)$(con|vis)", "pnlNo=$(v|p0|HOLDTREGR17:R)$(con|vis)",
                    "pic=$(i|p0|HOLDTREGR18:R)$(viewf|p0|" + dir + "/a.png|" + dir + "/b.png)$(con|img)" },
                new ControllerBase[] { new VisibleCon { ID = "vis" }, new ImageCon { ID = "img" } },
                pnl, pnlNo, pic))
            {
                r.frm.Show();
                // Each Set is preceded by writing the same value into the memory table.
                r.mems.SetUshortValue("HOLDTREG", 17, 1);
                r.Set(pnl, 1);
                Assert.True(pnl.Visible);
                r.mems.SetUshortValue("HOLDTREG", 17, 0);
                r.Set(pnl, 0);
                Assert.False(pnl.Visible);
                // without a $(vi|..) entry the panel stays shown
                Assert.True(pnlNo.Visible);

                r.mems.SetUshortValue("HOLDTREG", 18, 1);
                r.Set(pic, 1);
                // Value 1 picks the second path, b.png, whose width is 2.
                Assert.Equal(2, pic.Image.Width);
                // a.png does not exist
                r.mems.SetUshortValue("HOLDTREG", 18, 0);
                r.Set(pic, 0);
                Assert.Null(pic.Image);
                r.frm.Close();
            }
            // Removed only after the rig and its form are disposed.
            Directory.Delete(dir, true);
        }

        class Txt : TextBox
        {
            public void Got() { OnGotFocus(EventArgs.Empty); }
            public void Key(char c) { OnKeyPress(new KeyPressEventArgs(c)); }
        }

        [Fact]
        public void AddressTextBoxIsEditableOnlyWhileFocusedAndEnterCommits()
        {
            // The box starts read-only. Focus unlocks it and records it as the current switch text
            // box in the shared common dictionary. Enter locks it again, clears that entry and
            // colours it light green.
            Txt txt = new Txt { Name = "txtIp", ReadOnly = true };
            using (var r = new Rig(new[] { "txtIp=$(ip|p0)$(con|tb)" }, new ControllerBase[] { new TextBoxConNoMems { ID = "tb" } }, txt))
            {
                txt.Got();
                Assert.False(txt.ReadOnly);
                Assert.Same(txt, GM.RefCommonDic()[MemoryTable.cCurSwitchTextBoxCon]);
                txt.Key('\r');
                Assert.True(txt.ReadOnly);
                Assert.Null(GM.RefCommonDic()[MemoryTable.cCurSwitchTextBoxCon]);
                Assert.Equal(GM.GetLightGreen(), txt.BackColor);
            }
        }

        /// <summary>
        /// FrmOpened derives from the controller form and FrmOther only from Form; both are opened
        /// by full type name, using + for the nesting.
        /// </summary>
        public class FrmOpened : FrmBaseController { }
        public class FrmOther : Form { }

        [Fact]
        public void EachClickedControlRunsItsOwnCommand()
        {
            Button btnSave = new Button { Name = "btnSave" }, btnLoad = new Button { Name = "btnLoad" },
                btnA = new Button { Name = "btnA" }, btnB = new Button { Name = "btnB" };
            // $(cmd|...) names either a memory entry holding an EventHandler or a form type to
            // open.
            using (var r = new Rig(new[] { "btnSave=$(c|p0)$(cmd|save)$(con|click)", "btnLoad=$(c|p0)$(cmd|load)$(con|click)",
                    "btnA=$(o|p0)$(cmd|CommManager.Tests.ValueControllersTests+FrmOpened)$(con|open)", "btnB=$(o|p0)$(cmd|CommManager.Tests.ValueControllersTests+FrmOther)$(con|open)" },
                new ControllerBase[] { new ControlClickCon { ID = "click" }, new OpenFrm { ID = "open" } }, btnSave, btnLoad, btnA, btnB))
            {
                var ran = new List<string>();
                // Each command is stored in the memory table under its name; the handler records
                // which name ran and the name of the clicked control.
                foreach (var name in new[] { "save", "load" })
                    r.mems.SetMem(name, (EventHandler)((o, e) => ran.Add(name + ":" + ((Control)o).Name)));
                r.frm.Show();
                btnSave.PerformClick();
                btnLoad.PerformClick();
                Assert.Equal(new[] { "save:btnSave", "load:btnLoad" }, ran);
                // Two clicks on btnA and one on btnB leave exactly two of these forms open, one of
                // them FrmOther, so the second click on btnA opened no further FrmOpened.
                btnA.PerformClick();
                btnB.PerformClick();
                btnA.PerformClick();
                var forms = Application.OpenForms.Cast<Form>().Where(f => f is FrmOpened || f is FrmOther).ToList();
                Assert.Equal(2, forms.Count);
                Assert.Contains(forms, f => f is FrmOther);
                forms.ForEach(f => f.Close());
                r.frm.Close();
            }
        }

        /// <summary>
        /// Replaces the save dialog so the export writes to a fixed path without user input, and
        /// records whether a path was asked for.
        /// </summary>
        class Export : ExportDgv2Csv
        {
            public string path; public bool asked;
            protected override DialogResult GetSavePath(ref string p) { asked = true; p = path; return DialogResult.OK; }
        }

        class ExportRow : ExportSingleDgvRow2Csv
        {
            public string path;
            protected override DialogResult GetSavePath(ref string p) { p = path; return DialogResult.OK; }
        }

        [Fact]
        public void ClicksRunACommandOpenAFormAndExportTheGrid()
        {
            Button btnCmd = new Button { Name = "btnCmd" }, btnOpen = new Button { Name = "btnOpen" },
                btnCsv = new Button { Name = "btnCsv" }, btnRow = new Button { Name = "btnRow" }, btnNo = new Button { Name = "btnNo" };
            var dgv = new DataGridView { Name = "dgvRec", AllowUserToAddRows = false };
            dgv.Columns.Add("n", "名称");
            dgv.Columns.Add("v", "值");
            dgv.Rows.Add("速度", "12");
            dgv.Rows.Add("温度", "30");
            // Each exporter writes to its own temp file, deleted after the rig is gone.
            var csv = new Export { ID = "csv", path = Path.GetTempFileName() };
            var row = new ExportRow { ID = "row", path = Path.GetTempFileName() };
            var none = new Export { ID = "none", path = Path.GetTempFileName() };
            using (var r = new Rig(new[] {
                    "btnCmd=$(c|p0)$(cmd|SaveCfg)$(con|click)", "btnOpen=$(o|p0)$(cmd|CommManager.Tests.ValueControllersTests+FrmOpened)$(con|open)",
                    "btnCsv=$(e|p0)$(dgv|dgvRec)$(con|csv)", "btnRow=$(e|p0)$(dgv|dgvRec)$(con|row)", "btnNo=$(e|p0)$(con|none)" },
                new ControllerBase[] { new ControlClickCon { ID = "click" }, new OpenFrm { ID = "open" }, csv, row, none },
                btnCmd, btnOpen, btnCsv, btnRow, btnNo, dgv))
            {
                object ran = null;
                r.mems.SetMem("SaveCfg", (EventHandler)((o, e) => ran = o));
                r.frm.Show();
                btnCmd.PerformClick();
                Assert.Same(btnCmd, ran);

                btnOpen.PerformClick();
                var opened = Application.OpenForms.OfType<FrmOpened>().Single();
                // The opened controller form receives the same register manager as the rig.
                Assert.Same(r.mems, opened.Mems);
                opened.Close();

                // The CSV files are read back in GB2312 so the Chinese header and cell texts
                // compare equal.
                var gb = System.Text.Encoding.GetEncoding("gb2312");
                btnCsv.PerformClick();
                // The whole-grid export writes the column header texts, then one line per row.
                Assert.Equal(new[] { "名称,值", "速度,12", "温度,30" }, File.ReadAllLines(csv.path, gb));
                dgv.CurrentCell = dgv.Rows[1].Cells[0];
                btnRow.PerformClick();
                // The single-row export turns the current row (row 1) sideways: a fixed header
                // line, then one line per column with its header text and that row's cell.
                Assert.Equal(new[] { "属性,数据", "名称,温度", "值,30" }, File.ReadAllLines(row.path, gb));
                // no grid in the definition: nothing is asked or written
                btnNo.PerformClick();
                Assert.False(none.asked);
                r.frm.Close();
            }
            foreach (var f in new[] { csv.path, row.path, none.path }) File.Delete(f);
        }

        /// <summary>
        /// Its dictionary refresh writes next into the bound address, so the view shows whether the
        /// refresh ran before the view was loaded.
        /// </summary>
        class Dics : UpdateDicConBase
        {
            public ulong next;
            protected override void UpdateCtrlDics() { ((MemAddress)htBusiVars["memAddress"]).ValueT.Value = next; }
        }

        [Fact]
        public void DataMessagesOfTheFlowRefreshTheDictionariesThenTheView()
        {
            var num = new NumericUpDown { Name = "numD" };
            var dics = new Dics { ID = "dic" };
            using (var r = new Rig(new[] { "numD=$(d|p0|RW|{}|HOLDTREGR19:R|0*1~100)$(con|dic)" }, new ControllerBase[] { dics }, num))
            {
                var flow = new ControllerFlow { CtrlRoot = r.frm };
                dics.ParentFlow = flow;
                r.binder.GetCtrlDic(num)["dataIOPlace"] = 64;
                r.binder.GetCtrlDic(num)["dataIOType"] = 2048;
                dics.next = 42;
                // A TransData message sent by the flow with data set refreshes the dictionaries
                // and then the view, so num shows 42.
                var msg = new CMsg { type = "TransData", sender = flow, from = flow };
                msg.addiInfomation["data"] = "x";
                flow.AddMsg(msg);
                flow.BroadcastMsg();
                Assert.Equal(42m, num.Value);
                // from another sender, or without data or subtype: no refresh
                dics.next = 7;
                // A message sent by the form instead of the flow, and a Control message with empty
                // data and subtype, both leave num at 42 although next is now 7.
                var other = new CMsg { type = "TransData", sender = r.frm, from = flow };
                other.addiInfomation["data"] = "x";
                r.frm.BroadcastMsg(other);
                var empty = new CMsg { type = "Control", sender = flow, from = flow };
                empty.addiInfomation["data"] = "";
                empty.addiInfomation["SubType"] = "";
                flow.BroadcastMsg(empty);
                Assert.Equal(42m, num.Value);
            }
        }

        [Fact]
        public void NumericUpDownWritesItsAddressAndReloadsWhenItsLimitsChange()
        {
            var num = new MyNumericUpDown { Name = "numN", Maximum = 1000 };
            var lbl = new Label { Name = "lblN" };
            var con = new NumericUpDownCon { ID = "num" };
            using (var r = new Rig(new[] {
                    "numN=$(n|p0|RW|{}|HOLDTREGR20:R|0*1~100)$(ParaExps|HOLDTREGR20:R)$(WriteAddr|HOLDTREGR20:R)$(LIMIT_MEM_ADDRS|HOLDTREGR21:R)$(con|num)",
                    "lblN=$(n|p0|HOLDTREGR20:R)$(con|lv)" },
                new ControllerBase[] { con, new VelriFen.ControllerFrame.Controllers.ConRefObj.LabelViewCon { ID = "lv" } }, num, lbl))
            {
                con.ParentFlow = new ControllerFlow { CtrlRoot = r.frm };
                // Setting the control writes 12 into register 20, updates the label on that
                // register and sends a message carrying a MsgRanges list.
                num.Value = 12;
                ushort v = 0;
                Assert.True(r.mems.GetUshortValue("HOLDTREG", 20, ref v));
                Assert.Equal(12, v);
                Assert.Equal("12", lbl.Text);
                Assert.Contains(r.frm.got, m => m.from == con && m.addiInfomation["MsgRanges"] is List<MemRange>);

                // the limit register is seen for the first time: range and value are loaded again
                r.mems.SetUshortValue("HOLDTREG", 21, 5);
                // With the limit register at 5, Set 30 reloads range and value: 30, with maximum
                // 100 from the definition.
                r.Set(num, 30);
                Assert.Equal(30m, num.Value);
                Assert.Equal(100m, num.Maximum);
                // The limit register is unchanged now, so nothing is reloaded and Set 40 leaves
                // the control at 30.
                r.Set(num, 40);
                Assert.Equal(30m, num.Value);

                // A numericUpDownChange message adds ChangedValue to the current value: 30 + 5 =
                // 35.
                var ctl = new CMsg { type = "Control", from = r.frm };
                ctl.addiInfomation["SubType"] = "numericUpDownChange";
                ctl.addiInfomation["ChangedValue"] = 5;
                ctl.addiInfomation["NumericUpDown"] = num;
                con.MsgHandlerBody(ctl);
                Assert.Equal(35m, num.Value);
            }
        }

        [Fact]
        public void ScrollBarWritesItsAddressAndGoesToZeroWhenItsLimitsChange()
        {
            var hsb = new HScrollBar { Name = "hsbS", Minimum = -50, Maximum = 50 };
            var con = new ScrollBarCon { ID = "sb" };
            using (var r = new Rig(new[] {
                    "hsbS=$(s|p0|HOLDTREGR22:R)$(ParaExps|HOLDTREGR22:R)$(WriteAddr|HOLDTREGR22:R)$(LIMIT_MEM_ADDRS|HOLDTREGR23:R)$(con|sb)" },
                new ControllerBase[] { con }, hsb))
            {
                con.ParentFlow = new ControllerFlow { CtrlRoot = r.frm };
                hsb.Value = -7;
                ushort v = 0;
                r.mems.GetUshortValue("HOLDTREG", 22, ref v);
                // -7 is stored as its 16-bit two's complement, 65536 − 7 = 0xFFF9.
                Assert.Equal(unchecked((ushort)-7), v);
                Assert.Contains(r.frm.got, m => m.from == con);

                // On the first change of limit register 23, the bar is reloaded and goes to 0. The
                // next Set, with the limit unchanged, leaves the user's 20 in place.
                r.mems.SetUshortValue("HOLDTREG", 23, 1);
                r.Set(hsb, 0);
                Assert.Equal(0, hsb.Value);
                hsb.Value = 20;
                r.Set(hsb, 0);
                Assert.Equal(20, hsb.Value);
            }
        }
    }
}
