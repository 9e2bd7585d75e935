/*
 * Tests the controllers that tie WinForms controls to register memory: scroll/up-down/label
 * groups, millimetre-unit groups, LED colours and parameter-state colours, hour/minute boxes and
 * date pickers, formatted labels, scroll-bar loaders, and toggle and select-all buttons. Setup
 * loads the control definitions, which are "name=$(...)" strings, and registers the given
 * controllers on one frame. Bind then maps each control to its definition, and after that Addr
 * yields the control's MemAddress. A test either sets a register and sends a memory-change message
 * through its controller, then checks the controls, or changes a control and checks the register.
 * UnitsCfg and MemUnitForm are shared with LinkTests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.ControllerFrame.Interface;
using VelriFen.ControllerFrame.MemBase;
using VelriFen.ControllerFrame.MemBaseEx.Controllers;
using VelriFen.ControllerFrame.MemBaseEx.ControllersLocal;
using VelriFen.ControllerFrame.MemUIRefEx;
using VelriFen.ControllerFrame.UIValidate;
using VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.CtrlEx.LocalCtrlEx;
using VelriFen.Frms;
using VelriFen.Globals;
using VelriFen.LittleDB;
using VelriFen.LittleDB.MemDB;
using VelriFen.PrimitiveModule;
using VelriFen.UCs;
using VelriFen.Xml;
using Xunit;

namespace CommManager.Tests
{
    [Collection("ControllerFrame")]
    public class MemBaseTests
    {
        /// <summary>
        /// A dictionary-backed application context. GetObject throws KeyNotFoundException for a
        /// name it does not hold.
        /// </summary>
        class Ctx : Spring.Context.IApplicationContext
        {
            public Dictionary<string, object> objs = new Dictionary<string, object>();
            public bool ContainsObject(string name) { return objs.ContainsKey(name); }
            public object GetObject(string name) { return objs[name]; }
        }

        class Fmt : IGetFormatHandler
        {
            /// <summary>
            /// Prefixes a fixed date-time text to the register value. The date label reformats the
            /// result, as its expected text shows.
            /// </summary>
            public object FormatHandler(string value) { return "2024/1/2 3:04:" + value; }
        }

        // The program's set-up (see ControllersTests): definitions and controllers; Bind adds the controls to the form.
        internal class Setup : IDisposable
        {
            public MemsManager mems = BindingTests.Regs();
            public CWorkEnvironment env = new CWorkEnvironment();
            public ValidateProcessMan vman = new ValidateProcessMan();
            public FrmBaseController frm = new FrmBaseController();
            public UICntDic uiDic;
            public UIControllerBinderBase binder;

            /// <summary>
            /// Loads the definitions, then registers every controller with the shared memory,
            /// environment, validation manager and frame. The binder has to be built after that
            /// registration, from the same controller manager and definitions.
            /// </summary>
            public Setup(string[] defs, params ControllerBase[] cons)
            {
                uiDic = BindingTests.Load(defs);
                var conMan = new ControllersManager();
                ControllersTests.Register(mems, env, vman, conMan, uiDic, frm, cons);
                binder = new UIControllerBinderBase { ConMan = conMan, UIDic = uiDic };
            }

            /// <summary>
            /// Entries added to a definition before Bind or MemUnitForm are in place when the
            /// binder builds the control's dictionary.
            /// </summary>
            public Hashtable Def(string name) { return (Hashtable)uiDic[name]; }

            public void Bind(params Control[] ctrls)
            {
                // Gives the controls handles, then lets the binder map every control on the frame
                // to its definition.
                frm.Controls.AddRange(ctrls);
                frm.CreateControl();
                binder.UpdateCtrlDic(frm);
            }

            public MemAddress Addr(Control c) { return (MemAddress)binder.GetCtrlDic(c)["memAddress"]; }

            public void Dispose()
            {
                // Unbinds, and takes the memory out of the process-wide validation container, so
                // that later tests do not see it.
                binder.RemoveObjFromControllers(frm);
                ValidateProcessMan.GetInstance().container.Remove(mems);
                frm.Dispose();
            }
        }

        [Fact]
        public void GroupFollowsTheRegisterAndWritesUserChanges()
        {
            var grp = new ScrollExUpdownLabelsCon { ID = "grp" };
            var pct = new ScrollExUpdownLabelsPercentCon { ID = "pct" };
            var g = new ScrollExUpdownLabelsCon.SubGroup { upDown = new NumericUpDown { Name = "numSpd", Maximum = 100 }, scroll = new ScrollBarEx(), label = new Label() };
            var p = new ScrollExUpdownLabelsCon.SubGroup { upDown = new NumericUpDown { Name = "numPct", Maximum = 200 }, scroll = new ScrollBarEx(), label = new Label() };
            using (var s = new Setup(new[] { "numSpd=$(spd|p0|HOLDTREGR3:R)$(con|grp)", "numPct=$(pct|p0|HOLDTREGR4:R)$(con|pct)" }, grp, pct))
            {
                // Each up-down's definition gets its whole group of up-down, scroll bar and label,
                // which move together.
                s.Def("numSpd")[EnumCtrlDicKey.SUBGROUP] = g;
                s.Def("numPct")[EnumCtrlDicKey.SUBGROUP] = p;
                s.Bind(g.upDown, g.scroll, g.label, p.upDown, p.scroll, p.label);
                var ma = s.Addr(g.upDown);
                ma.ValueT.Value = 40;
                grp.SendMemChangeMsg(ma);
                Assert.Equal(new object[] { 40m, 40, "40" }, new object[] { g.upDown.Value, g.scroll.Value, g.label.Text });

                g.scroll.Value = 70;
                Assert.Equal(70ul, ma.ValueT.Value);
                Assert.Equal(new object[] { 70m, "70" }, new object[] { g.upDown.Value, g.label.Text });
                g.upDown.Value = 65;
                Assert.Equal(65ul, ma.ValueT.Value);
                Assert.Equal(65, g.scroll.Value);

                p.upDown.Value = 50;
                // The percent group's label shows the value as a share of the up-down's maximum of
                // 200: 50 gives "25%".
                Assert.Equal(new object[] { 50ul, 50, "25%" }, new object[] { s.Addr(p.upDown).ValueT.Value, p.scroll.Value, p.label.Text });

                // a register value beyond the up-down's limit is refused; the group keeps its value
                ma.ValueT.Value = 150;
                // 150 exceeds the up-down's maximum of 100, so the refresh throws and all three
                // controls keep 65.
                Assert.Throws<ArgumentOutOfRangeException>(() => grp.SendMemChangeMsg(ma));
                Assert.Equal(new object[] { 65m, 65, "65" }, new object[] { g.upDown.Value, g.scroll.Value, g.label.Text });
            }
        }

        [Fact]
        public void MmUnitGroupShowsMillimetresAndRefusesValuesBeyondItsLimit()
        {
            var mm = new ScrollExUpdownLabelsMmUnit { ID = "mm" };
            var cus = new ScrollExUpdownLabelsMmUnitCusLabel { ID = "cus" };
            // Tag 0.5 is the unit's factor: a register value of 400 shows as 400 × 0.5 = 200 mm,
            // and a scroll of 50 writes back 50 ÷ 0.5 = 100.
            var nud = new MachineUnitNumUpDown { Name = "nudLen_a", Maximum = 500, Tag = 0.5 };
            var nudW = new MachineUnitNumUpDown { Name = "nudW_b", Maximum = 500 };
            var g = new ScrollExUpdownLabelBase.SubGroup { scroll = new ScrollBarEx(), label = new Label() };
            var w = new ScrollExUpdownLabelBase.SubGroup { scroll = new ScrollBarEx(), label = new Label { Text = "W" } };
            using (var s = new Setup(new[] { "nudLen_a=$(len|p0|HOLDTREGR5:R)$(con|mm)", "nudW_b=$(w|p0|HOLDTREGR6:R)$(con|cus)" }, mm, cus))
            {
                foreach (var (con, c, sg) in new[] { (mm, nud, g), (cus, nudW, w) })
                {
                    s.Def(c.Name)[EnumCtrlDicKey.SUBGROUP] = sg;
                    // Loads both groups before binding, so they take their unit's range and
                    // factor.
                    con.LoadNumericUpdown(c, s.Def(c.Name));
                    con.LoadScrollBarEx((Control)sg.scroll, s.Def(c.Name));
                }
                s.Bind(nud, (Control)g.scroll, g.label, nudW, (Control)w.scroll, w.label);
                var ma = s.Addr(nud);
                ma.ValueT.Value = 400;
                mm.SendMemChangeMsg(ma);
                Assert.Equal(new object[] { 200m, 200, "200 mm" }, new object[] { nud.Value, ((ScrollBarEx)g.scroll).Value, g.label.Text });

                ((ScrollBarEx)g.scroll).Value = 50;
                Assert.Equal(100ul, ma.ValueT.Value);
                Assert.Equal(50m, nud.Value);

                // 9000 is 4500 mm, past the 500 mm limit: nothing moves
                ma.ValueT.Value = 9000;
                mm.SendMemChangeMsg(ma);
                Assert.Equal(new object[] { 50m, 50, "50 mm" }, new object[] { nud.Value, ((ScrollBarEx)g.scroll).Value, g.label.Text });

                // the custom label keeps its own text
                nudW.Value = 30;
                Assert.Equal(30ul, s.Addr(nudW).ValueT.Value);
                Assert.Equal("W", w.label.Text);
            }

            // without a scroll bar the unit's capability list fills the groups named after the prefix
            var a = new ScrollExUpdownLabelBase.SubGroup { upDown = new NumericUpDown { Name = "a" }, label = new Label() };
            var b = new ScrollExUpdownLabelBase.SubGroup { upDown = new NumericUpDown { Name = "b" }, label = new Label() };
            var unit = new MachineUnitNumUpDown { Name = "unit_a_b" };
            // Keys "1" to "5" line up with the field names after "name": value, max, min, factor,
            // text. The second row shows value 7 × factor 2 = 14 and keeps max 20 unscaled, and
            // each text goes to its group label's Tag. The first group's up-down becomes the unit
            // control itself.
            unit.MachineUnit.CapabilityList.FieldNames = new[] { "name", "value", "max", "min", "factor", "text" };
            unit.MachineUnit.CapabilityList.Add(new Hashtable { { "1", 3 }, { "2", 10 }, { "3", 0 }, { "4", 1 }, { "5", "A" } });
            unit.MachineUnit.CapabilityList.Add(new Hashtable { { "1", 7 }, { "2", 20 }, { "3", 1 }, { "4", 2 }, { "5", "B" } });
            mm.LoadNumericUpdown(unit, new Hashtable { { EnumCtrlDicKey.SUBGROUP, new ScrollExUpdownLabelBase.SubGroup() }, { EnumCtrlDicKey.SUBGROUPS, new[] { a, b } } });
            Assert.Equal(new object[] { "A", 20m, 14m, "B", unit }, new object[] { a.label.Tag, b.upDown.Maximum, b.upDown.Value, b.label.Tag, a.upDown });
        }

        [Fact]
        public void LedColourFollowsTheRegisterAndCheckBoxesShowParameterState()
        {
            var led = new LEDColorView { ID = "led" };
            var clr = new ControlColorSwitcher { ID = "clr" };
            var lbl = new Label { Name = "lblLed", ForeColor = Color.Black, BackColor = Color.White };
            var chkRun = new CheckBox { Name = "chkRun" };
            var chkRO = new CheckBox { Name = "chkRO", ForeColor = Color.Green };
            var oldCfg = ConfigFileManager.Current;
            ConfigFileManager.Current = UnitsCfg();
            // Register 7 drives both the LED and the label colours. The fore colour is green for 1
            // and 2 and goes back to black at 0. The back colour turns red only at 2, the one
            // value that meets p0>1.
            using (var s = new Setup(new[] { "lblLed=$(led|p0|HOLDTREGR7:R)$(con|led)$(label.forcecolor||HOLDTREGR7:R[g])$(control.backcolor|p0>1|HOLDTREGR7:R[r])",
                "chkRun=$(ForeColor|p0|HOLDTREGR25:R)$(con|clr)", "chkRO=$(ForeColor|p0|HOLDTREGR26:R)$(con|clr)" }, led, clr))
            {
                s.Bind(lbl);
                var fb = MemUnitForm(s, new List<(int, int)>(), chkRun, chkRO);
                // a writable unit is a parameter (blue), red once it differs from the value kept in mind
                Changed(s, chkRun, 1);
                Assert.Equal(Color.Blue.ToArgb(), chkRun.ForeColor.ToArgb());
                // Records the Run unit's current value of 1. A later value of 2 then differs from
                // it, so the box shows red.
                fb.ConSer.DBUnitKeepInMind(MemAndCfgFileInteract.GetUnitFrmUIRef("Run"), null);
                Changed(s, chkRun, 2);
                Assert.Equal(Color.Red.ToArgb(), chkRun.ForeColor.ToArgb());
                Changed(s, chkRO, 1);
                // The State unit is read-only, so it is not a parameter and keeps the system text
                // colour.
                Assert.Equal(SystemColors.ControlText.ToArgb(), chkRO.ForeColor.ToArgb());
                // The unit form is unbound and disposed before the LED part, so the LED refreshes
                // reach only the label.
                s.binder.RemoveObjFromControllers(fb);
                fb.Dispose();

                foreach (var (v, fore, back) in new[] { (1, Color.Green, Color.White), (2, Color.Green, Color.Red), (0, Color.Black, Color.White) })
                {
                    s.mems.SetUshortValue("HOLDTREG", 7, (ushort)v);
                    led.SendMemChangeMsg(s.Addr(lbl));
                    Assert.Equal(fore.ToArgb(), lbl.ForeColor.ToArgb());
                    Assert.Equal(back.ToArgb(), lbl.BackColor.ToArgb());
                }
            }
            ConfigFileManager.Current = oldCfg;
        }

        // Register units of the hour/minute, date and colour controls; a form with the parameter service and the
        // register work flow whose writer records what goes out.
        internal static ConfigFile UnitsCfg()
        {
            // Five holding-register units: hour at 30, minute at 31, and 24, 25 and 26. Only 26 is
            // read-only. All have factor 1 and maximum 100, and they are found through their sign
            // names.
            var page = new MemPage();
            foreach (var (off, unit, rw, sign) in new[] { (30, "h", RWPermission.READANDWRITE, "Hour"), (31, "min", RWPermission.READANDWRITE, "Min"),
                (24, "", RWPermission.READANDWRITE, "Clock"), (25, "", RWPermission.READANDWRITE, "Run"), (26, "", RWPermission.READ, "State") })
                page.Units.Add(new MemUnit { Offset = off, AddrType = MemAddress.AddressType.HOLDTREG, Unit = unit, RWRight = rw, ScalingFactor = 1, Max = 100, sign = sign });
            var cfg = new ConfigFile();
            cfg.Pages.Add(page);
            return cfg;
        }

        internal static FrmBase MemUnitForm(Setup s, List<(int, int)> written, params Control[] ctrls)
        {
            // A 32-unit INPREG space, allocated and put into the shared memory. The unit work flow
            // writes into it.
            var space = new MemSpace { Name = "INPREG", Len = 32, Align = 2 };
            space.AllocateMem();
            s.mems.MemDic["INPREG"] = space;
            // The work flow's writer only records each block it sends, as start address and count.
            // Callers must unbind and dispose the form themselves.
            var fb = new FrmBase { ConSer = new ParaConSer { Mems = s.mems }, WorkFlow = new MemUnitWorkFlow { Mems = s.mems, Writer = (a, n) => written.Add((a.Addr, n)) } };
            fb.Controls.AddRange(ctrls);
            fb.Show();
            s.binder.UpdateCtrlDic(fb);
            return fb;
        }

        // the register of a control changes: its value is in memory and a memory-change message goes out
        static void Changed(Setup s, Control c, ushort v)
        {
            var ma = s.Addr(c);
            // Writes the value at the control's own register, then broadcasts a change from that
            // control with its dictionary. DoEvents runs any updates that were posted.
            s.mems.SetUshortValue(ma.MemName, ma.Addr, v);
            s.frm.BroadcastMsg(new MemChangedMsg { from = c, ctrlDic = s.binder.GetCtrlDic(c) });
            Application.DoEvents();
        }

        [Fact]
        public void HourMinutePairAndDatePickerFollowTheirRegisterUnits()
        {
            var hm = new numUpDownHourMin { ID = "hm" };
            var dt = new DatetimePickerHourMin { ID = "dt" };
            var nudH = new NumericUpDown { Name = "nudH" };
            // The minute box starts at maximum 10, value 3, so the unit's range has to replace
            // both.
            var nudM = new NumericUpDown { Name = "nudM", Maximum = 10, Value = 3 };
            var dtp = new DateTimePicker { Name = "dtpT" };
            var written = new List<(int, int)>();
            var oldCfg = ConfigFileManager.Current;
            ConfigFileManager.Current = UnitsCfg();
            using (var s = new Setup(new[] { "nudH=$(HourL|p0|HOLDTREGR30:R)$(con|hm)", "nudM=$(HourR|p0|HOLDTREGR31:R)", "dtpT=$(HourL|p0|HOLDTREGR24:R)$(con|dt)" }, hm, dt))
            {
                s.Def("nudH")[HourOrMinuteCon.HourR] = nudM;
                var fb = MemUnitForm(s, written, nudH, nudM, dtp);
                Changed(s, nudH, 7);
                Assert.Equal(7m, nudH.Value);

                // the minute box takes its unit's range 0..59, and 0 wraps to 59
                nudM.Value = 0;
                Assert.Equal((59m, 59m), (nudM.Maximum, nudM.Value));

                // the date goes to six registers from the picker's unit, then out in one block
                dtp.Value = new DateTime(2024, 5, 6, 7, 8, 9);
                // The six date and time parts go to INPREG 24 to 29 and are written as one block
                // of six starting at 24.
                Assert.Equal(new ushort[] { 2024, 5, 6, 7, 8, 9 }, s.mems.GetUshortValues("INPREG", 24, 6));
                Assert.Equal(new[] { (24, 6) }, written);

                s.binder.RemoveObjFromControllers(fb);
                // Once unbound, the minute box no longer wraps and keeps 1.
                nudM.Value = 1;
                Assert.Equal(1m, nudM.Value);
                fb.Dispose();
            }
            ConfigFileManager.Current = oldCfg;
        }

        [Fact]
        public void LabelsShowTimeSpansDatesAndValuesInAParameterString()
        {
            var cons = new ControllerBase[] { new LabelTspanMs { ID = "ts" }, new LabelViewDateTime { ID = "dt" }, new LabelViewParaInStr { ID = "para" }, new LabelViewSignPercent { ID = "pct" } };
            var lbls = new[] { new Label { Name = "lblT" }, new Label { Name = "lblD" }, new Label { Name = "lblP" }, new Label { Name = "lblS" }, new Label { Name = "lblX" } };
            var cus = new LabelViewParaInStrExCus { ID = "cus" };
            var oldCfg = ConfigFileManager.Current;
            // The Data folder's memory.cfg serves as the current config during this test, and the
            // old one is restored after.
            ConfigFileManager.Current = (ConfigFile)XmlSerialUnserial.DeXmlSerialization(typeof(ConfigFile), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "memory.cfg"));
            using (var s = new Setup(new[] { "lblT=$(t|p0|HOLDTREGR8:R)$(con|ts)", "lblD=$(d|p0|HOLDTREGR9:R)$(con|dt)", "lblP=$(p|p0|HOLDTREGR10:R)$(con|para)",
                "lblS=$(s|p0|HOLDTREGR3:R)$(con|pct)", "lblX=$(x|p0|HOLDTREGR11:R)$(con|cus)" }, cons.Append(cus).ToArray()))
            {
                var ctx = new Ctx();
                // The parameter-string label formats its value into the text held under this
                // context key: 65 goes into the {0} slot.
                ctx.objs["system2dBAp"] = "噪声 {0} dBA";
                s.mems.SetMem("Context", ctx);
                s.Def("lblD")["LabelViewDateTimeFormat"] = new Fmt();
                s.Def("lblX")[MemoryTable.cNotePath] = @"Tag\Tag";
                s.Bind(lbls);
                // 3723004 ms is 1 h 2 min 3 s and 4 ms. 5 goes through Fmt. 505 at register 3
                // shows in tenths as "50.5 %". The first four controllers line up with the first
                // four labels.
                ulong[] values = { 3723004, 5, 65, 505 };
                for (int i = 0; i < values.Length; i++)
                {
                    s.Addr(lbls[i]).ValueT.Value = values[i];
                    cons[i].SendMemChangeMsg(s.Addr(lbls[i]));
                }
                // the custom text is the NoteText of the member the path names on the note's sender
                var src = new Label { Tag = new Label { Tag = new { NoteText = "报警" } } };
                s.frm.BroadcastMsg(new MemChangedMsg { from = src, ctrlDic = s.binder.GetCtrlDic(lbls[4]), note = new ThreadSafeNote(src, null) });
                Assert.Equal(new[] { "1:02:03.004", "2024-01-02 03:04:05", "噪声 65 dBA", "50.5 %", "报警" }, Array.ConvertAll(lbls, l => l.Text));
            }
            ConfigFileManager.Current = oldCfg;
        }

        [Fact]
        public void ScrollBarLoadersTakeTheDefinedRangeOrPercent()
        {
            var orig = new ScrollBarConOriginal { ID = "orig" };
            var pct = new ScrollBarCon100P { ID = "p100" };
            var hO = new HScrollBar { Name = "hsbO" };
            var hP = new HScrollBar { Name = "hsbP", Maximum = 500 };
            // Both definitions carry the range 0*1~300. The original loader takes 300 as its
            // maximum, while the percent loader sets 100 whatever the bar's own maximum was.
            using (var s = new Setup(new[] { "hsbO=$(o|p0|RW|{}|HOLDTREGR15:R|0*1~300)$(con|orig)", "hsbP=$(p|p0|RW|{}|HOLDTREGR16:R|0*1~300)$(con|p100)" }, orig, pct))
            {
                s.Bind(hO, hP);
                // The loaders need a parent flow rooted at the frame.
                orig.ParentFlow = pct.ParentFlow = new ControllerFlow { CtrlRoot = s.frm };
                s.Addr(hO).ValueT.Value = 250;
                s.Addr(hP).ValueT.Value = 40;
                orig.LoadScrollBarEx(hO, s.binder.GetCtrlDic(hO));
                pct.LoadScrollBarEx(hP, s.binder.GetCtrlDic(hP));
                Assert.Equal((300, 250), (hO.Maximum, hO.Value));
                Assert.Equal((100, 40), (hP.Maximum, hP.Value));
            }
        }

        [Fact]
        public void ToggleShowsAndHidesAFormAndSelectAllChecksAPanel()
        {
            var frmT = new Form();
            var frmV = new Form();
            var tog = new ToggleFrm { ID = "tog", FrmToggle = frmT };
            var vis = new ToggleAlwaysVisibleFrm { ID = "vis", FrmToggle = frmV };
            var sel = new SelAllOrCancelAllMsg { ID = "sel" };
            var btnT = new Button { Name = "btnT", Text = "开始" };
            var btnV = new Button { Name = "btnV", Text = "开始" };
            var btnA = new Button { Name = "btnA", Text = "全选" };
            var c1 = new CheckBox();
            var c2 = new CheckBox();
            var inner = new Panel();
            inner.Controls.Add(c2);
            var panel = new Panel();
            panel.Controls.AddRange(new Control[] { c1, inner });
            using (var s = new Setup(new[] { "btnT=$(t|p0|HOLDTREGR12:R)$(con|tog)", "btnV=$(v|p0|HOLDTREGR13:R)$(con|vis)", "btnA=$(a|p0|HOLDTREGR14:R)$(con|sel)" }, tog, vis, sel))
            {
                // The select-all button acts on the controls under the "chk" prefix, found through
                // the panel dictionary. Check boxes in nested panels are included.
                s.Def("btnA")[MemoryTable.cNamesPrefix] = "chk";
                s.Def("btnA")[MemoryTable.cBtnPanelDic] = new Hashtable { { "chk", panel } };
                s.Bind(btnT, btnV, btnA, panel);
                tog.ControlClickCon_Click(btnT, EventArgs.Empty);
                Assert.True(frmT.Visible && btnT.Text == "停止");
                tog.ControlClickCon_Click(btnT, EventArgs.Empty);
                Assert.False(frmT.Visible);
                Assert.Equal("开始", btnT.Text);
                // closing the form hides it; the next click shows it again
                tog.ControlClickCon_Click(btnT, EventArgs.Empty);
                frmT.Close();
                Assert.False(frmT.Visible || frmT.IsDisposed);
                Assert.Equal("开始", btnT.Text);
                tog.ControlClickCon_Click(btnT, EventArgs.Empty);
                Assert.True(frmT.Visible);

                vis.ControlClickCon_Click(btnV, EventArgs.Empty);
                // The always-visible toggle keeps its form shown and only turns TopMost on and
                // off. The button text still switches.
                Assert.True(frmV.Visible && frmV.TopMost && btnV.Text == "停止");
                vis.ControlClickCon_Click(btnV, EventArgs.Empty);
                Assert.True(frmV.Visible && !frmV.TopMost && btnV.Text == "开始");

                sel.ControlClickCon_Click(btnA, EventArgs.Empty);
                Assert.True(c1.Checked && c2.Checked && btnA.Text == "取消全选");
                sel.ControlClickCon_Click(btnA, EventArgs.Empty);
                Assert.False(c1.Checked || c2.Checked);
                Assert.Equal("全选", btnA.Text);
            }
            // These two forms are not on the Setup's frame, so the test disposes them itself.
            frmT.Dispose();
            frmV.Dispose();
        }
    }
}
