/*
 * Exercises the parser that turns form definition lines into per-control hashtables of
 * memory-bound expressions, and the binder that attaches WinForms controls to controllers. Each
 * test writes its definitions to a throwaway folder and loads them through UICntDic. The resulting
 * tables then go to UICntEleParser together with a MemsManager whose registers the test sets
 * first, so each assertion traces a register value through an expression. The binding test walks a
 * real Form and checks that binding and unbinding add and remove the same links. The last test
 * checks that calls made from a worker thread run on the thread that owns the main form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.WorkEnvironment;
using Xunit;

namespace CommManager.Tests
{
    // UCsExCollection and CWorkEnvRef.env are process-wide: the binding and controller tests run one at a time.
    [CollectionDefinition("ControllerFrame")]
    public class ControllerFrameCollection { }

    /// <summary>
    /// Joins the shared collection so no other test touches the process-wide parser and environment
    /// state while these run.
    /// </summary>
    [Collection("ControllerFrame")]
    public class BindingTests
    {
        /// <summary>
        /// Minimal application context backed by a dictionary; GetObject uses the indexer, so an
        /// unknown name throws KeyNotFoundException unless the caller checks ContainsObject first.
        /// </summary>
        class Ctx : Spring.Context.IApplicationContext
        {
            public Dictionary<string, object> objs = new Dictionary<string, object>();
            public bool ContainsObject(string name) { return objs.ContainsKey(name); }
            public object GetObject(string name) { return objs[name]; }
        }

        /// <summary>
        /// Builds two 32-entry memory spaces, COIL and HOLDTREG; AllocateMem must run before the
        /// space is stored, because the tests read and write HOLDTREG at once.
        /// </summary>
        internal static MemsManager Regs()
        {
            var mems = new MemsManager();
            // The names must match the prefixes used in expressions, since "HOLDTREGR1" resolves
            // to MemName "HOLDTREG" and Addr 1.
            foreach (var (name, align) in new[] { ("COIL", 1), ("HOLDTREG", 2) })
            {
                var space = new MemSpace { Name = name, Len = 32, Align = align };
                space.AllocateMem();
                mems.MemDic[name] = space;
            }
            return mems;
        }

        /// <summary>
        /// Loads definition lines as one file in a fresh temp folder, so parallel runs never share
        /// a path.
        /// </summary>
        internal static UICntDic Load(params string[] lines)
        {
            string dir = Path.Combine(Path.GetTempPath(), "ui" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllLines(Path.Combine(dir, "form.cfg"), lines);
            try
            {
                var dic = new UICntDic();
                dic.LoadStaticDataFromDir(dir, false);
                return dic;
            }
            finally
            {
                // Runs even when loading throws, as it does for the malformed definition, so no
                // folder is left behind.
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void DefinitionsFolderLoadsAndResolvesReferences()
        {
            var ctx = new Ctx();
            ctx.objs["unitName"] = "rpm";
            string dir = Path.Combine(Path.GetTempPath(), "ui" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllLines(Path.Combine(dir, "a.cfg"), new[] {
                "cmbMode=$(mode|p0|RW|{}|HOLDTREGR1:R|0*1~3)$(con|cmb)",
                "cmbCopy=#cmbMode", "txtUnit=#unitName", "txtLost=#nope" });
            // Cxt is set before loading so that "#unitName" can be resolved from the context while
            // the folder is read.
            var dic = new UICntDic { Cxt = ctx };
            dic.LoadStaticDataFromDir(dir, false);
            Directory.Delete(dir, true);

            var mode = (Hashtable)dic["cmbMode"];
            var addr = (MemAddress)mode["memAddress"];
            Assert.Equal("HOLDTREG", addr.MemName);
            Assert.Equal(1, addr.Addr);
            // The range text "0*1~3" gives the element an instanceRange.Max of 3.
            Assert.Equal(3.0, mode["instanceRange.Max"]);
            var copy = (Hashtable)dic["cmbCopy"];
            Assert.Equal("cmbCopy", copy["instanceName"]);
            // A "#" reference to another control yields its own table with its own instanceName
            // but the same MemAddress object, so both controls follow one address.
            Assert.Same(addr, copy["memAddress"]);
            Assert.Equal("rpm", dic["txtUnit"]);
            // an unknown reference stays as written
            Assert.Null(dic.GetRefObject("#nope"));
            Assert.Equal("#nope", dic["txtLost"]);

            var other = Load("txtUnit=km", "lblNew=x");
            // Merge keeps every key from both dictionaries, and for a duplicate key the first
            // dictionary wins: txtUnit stays "rpm" rather than "km".
            var merged = UICntDic.Merge(dic, other);
            Assert.Equal("rpm", merged["txtUnit"]);
            Assert.True(merged.Contains("lblNew") && merged.Contains("cmbMode"));
        }

        [Fact]
        public void DisplayExpressionsReadMemory()
        {
            var mems = Regs();
            var psr = new UICntEleParser();
            var ctrlDic = (Hashtable)Load(
                "lblSpeed=$(speed|p0*0.1|HOLDTREGR2:R)$(vi|p0>0|HOLDTREGR3:R)$(ena|p0==1|HOLDTREGR3:R)" +
                "$(viewf|p0|{0:F1} rpm|$(if|p0>100|high|normal))$(rClr||HOLDTREGR4:R[r][01],HOLDTREGR4:R[g][02])")["lblSpeed"];
            // Register 2 = 123 feeds speed, register 3 = 1 feeds vi and ena, register 4 = 2 feeds
            // the colour, and register 5 = 5 feeds the bit test.
            mems.SetUshortValue("HOLDTREG", 2, 123);
            mems.SetUshortValue("HOLDTREG", 3, 1);
            mems.SetUshortValue("HOLDTREG", 4, 2);
            mems.SetUshortValue("HOLDTREG", 5, 5);

            // 123 * 0.1 = 12.3, compared to six decimal places to allow for floating-point error.
            Assert.Equal(12.3, psr.GetExpsValue(ctrlDic, mems)[0], 6);
            Assert.Equal("Speed 12.3 rpm", psr.ParseAddrCntString("Speed $(speed|p0*0.1|HOLDTREGR2:R) rpm", null, mems));
            Assert.True(psr.ParseVi(ctrlDic, mems, false));
            Assert.True(psr.ParseEna(ctrlDic, mems, false));
            Assert.Equal("high", psr.ParseViewFmt(ctrlDic, mems));
            // Register 4 holds 2, which matches the [02] entry of rClr, so the green entry is
            // chosen over the default.
            Assert.Equal(Color.Green, psr.ParseColor("rClr", Color.Gray, ctrlDic, mems));
            // Register 5 holds 5, binary 101, so bits 0 and 2 are set and the first and third
            // names are returned.
            var bits = psr.ParseBitInAddrs2Strs(psr.ParseAddrs(new List<object> { "HOLDTREGR5:R" }), new List<string> { "b0", "b1", "b2" }, mems);
            Assert.Equal(new[] { "b0", "b2" }, bits);

            mems.SetUshortValue("HOLDTREG", 2, 0);
            mems.SetUshortValue("HOLDTREG", 3, 0);
            // With the registers at 0 the expressions evaluate to false, and the last argument,
            // the fallback, is not used because the expression itself is valid.
            Assert.False(psr.ParseVi(ctrlDic, mems, true));
            Assert.False(psr.ParseEna(ctrlDic, mems, true));
            Assert.Equal("{0:F1} rpm", psr.ParseViewFmt(ctrlDic, mems));
            // An element with no rClr entry gets the default colour passed in.
            Assert.Equal(Color.Gray, psr.ParseColor("rClr", Color.Gray, new Hashtable(), mems));
        }

        [Fact]
        public void SaveValuesAccessAndAddressArithmetic()
        {
            var mems = Regs();
            var psr = new UICntEleParser();
            var dic = Load("numSet=$(set|p0|RW|{}|HOLDTREGR6:R|0*0.1~50)", "lblRead=$(rd|p0|R|HOLDTREGR7:R)", "btnWrite=$(wr|p0|W|HOLDTREGR8:R)");
            var set = (Hashtable)dic["numSet"];
            // The range "0*0.1~50" scales by 0.1, so 12.5 is stored as 125 in register 6.
            psr.SaveValues(set, mems, 12.5);
            ushort v = 0;
            mems.GetUshortValue("HOLDTREG", 6, ref v);
            Assert.Equal(125, v);
            // 60 exceeds the upper limit 50, so nothing is written and ArgumentOutOfRangeException
            // is thrown.
            Assert.Throws<ArgumentOutOfRangeException>(() => psr.SaveValues(set, mems, 60.0));
            Assert.True(psr.JustRead((Hashtable)dic["lblRead"]));
            // An element declared "R" is read-only: JustRead reports it, and saving to it throws
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => psr.SaveValues((Hashtable)dic["lblRead"], mems, 1));

            byte code = 0;
            // An "RW" element maps to Modbus function code 3 (read holding registers), a "W"
            // element to 6 (write single register).
            Assert.True(psr.TryParseFunCode(set, ref code) && code == 3);
            Assert.True(psr.TryParseFunCode((Hashtable)dic["btnWrite"], ref code) && code == 6);

            mems.SetUshortValue("HOLDTREG", 7, 2);
            // The address is base 10 plus the value at register 7 (2) times the field length 3: 10
            // + 2 * 3 = 16.
            var a = psr.AddrCompute(new Hashtable { { "baseAddr", "HOLDTREGR10:R" }, { "offsetIndex", "HOLDTREGR7:R" }, { "fieldLens", "3" } }, mems);
            Assert.Equal(16, a.Addr);

            // MemChanges reports true on the first call, false while the value stays the same, and
            // true again after register 6 is written.
            Assert.True(psr.MemChanges(set, mems));
            Assert.False(psr.MemChanges(set, mems));
            mems.SetUshortValue("HOLDTREG", 6, 7);
            Assert.True(psr.MemChanges(set, mems));
        }

        [Fact]
        public void MalformedExpressionsAreRefused()
        {
            var mems = Regs();
            var psr = new UICntEleParser();
            // The missing closing parenthesis is caught at load time, not when the expression is
            // evaluated.
            Assert.Throws<FormatException>(() => Load("lblBad=$(x|p0|HOLDTREGR1:R"));
            var bad = new Hashtable { { UICntEleParser.KEY_MAIN, "$(x|p0|NOADDR)" }, { "vi", "$(vi|p0>|HOLDTREGR1:R)" } };
            // An address that names no known memory space makes ParseAddrs throw.
            Assert.Throws<FormatException>(() => psr.ParseAddrs(bad));
            // The vi expression "p0>" cannot be evaluated, so ParseVi returns whatever fallback it
            // is given.
            Assert.True(psr.ParseVi(bad, mems, true));
            Assert.False(psr.ParseVi(bad, mems, false));
        }

        [Fact]
        public void FormControlsBindToControllersAndUnbind()
        {
            var mems = Regs();
            var psr = new UICntEleParser();
            var conMan = new ControllersManager();
            var con = new ControllerBase { ID = "cmb", UIElePsr = psr, Mems = mems };
            conMan.Add(con);
            // "$(con|cmb)" names the controller whose ID is "cmb", which is how cmbMode becomes
            // linked to con.
            var binder = new UIControllerBinderBase { ConMan = conMan, UIDic = Load("cmbMode=$(mode|p0|HOLDTREGR1:R)$(con|cmb)") };
            using (var form = new Form())
            {
                var cmb = new ComboBox { Name = "cmbMode" };
                var lbl = new Label { Name = "lblNone" };
                var panel = new Panel();
                panel.Controls.Add(cmb);
                form.Controls.Add(panel);
                form.Controls.Add(lbl);

                // The walk finds cmbMode inside the nested panel; lblNone has no definition, so it
                // gets no table.
                binder.UpdateCtrlDic(form);
                Assert.Equal("cmbMode", binder.GetCtrlDic(cmb)["instanceName"]);
                Assert.Null(binder.GetCtrlDic(lbl));
                Assert.Equal(new[] { con }, conMan.Controllers(cmb));
                // Binding registers the control with the parser under "UIRef.cmbMode" and also
                // under the "null" key of its indexer.
                Assert.Same(cmb, psr.GetUIEle("UIRef.cmbMode"));
                Assert.Same(cmb, psr["null"]["cmbMode"]);

                // Unbinding removes the table, the controller link and the parser entry together.
                binder.RemoveObjFromControllers(form);
                Assert.Null(binder.GetCtrlDic(cmb));
                Assert.Empty(conMan.Controllers(cmb));
                Assert.Null(psr.GetUIEle("UIRef.cmbMode"));

                // the other way round: each controller takes the controls that name it
                binder.GetCtrlDicAndParseController(form);
                Assert.Same(cmb, psr.GetUIEle("UIRef.cmbMode"));
                binder.RemoveObjFromControllers(form);
            }
        }

        [Fact]
        public void CallsAreHandedToTheUIThread()
        {
            var psr = new UICntEleParser();
            int uiThread = Thread.CurrentThread.ManagedThreadId, ranOn = 0, doneOn = 0;
            using (var form = new Form())
            {
                // The window handle must exist before the worker calls in, or there is no message
                // queue to marshal the calls onto.
                form.CreateControl();
                var h = form.Handle;
                // The environment's main form is process-wide, so the finally block resets it even
                // when an assertion fails.
                CWorkEnvRef.env.MFrm = form;
                try
                {
                    var t = new Thread(() =>
                    {
                        // The worker makes both calls in turn; each is handed to the form's
                        // thread, so the worker's ids are never recorded.
                        psr.InvokeWaitCallBackOnMainForm(o => ranOn = Thread.CurrentThread.ManagedThreadId, null);
                        psr.InvokeAfterProcessOnMainForm((p, r) => doneOn = Thread.CurrentThread.ManagedThreadId, null, null);
                    });
                    t.Start();
                    var until = DateTime.Now.AddSeconds(10);
                    // The test thread owns the form, so it must pump messages with DoEvents or the
                    // marshalled calls never run; the ten-second limit makes the test fail instead
                    // of hanging.
                    while ((ranOn == 0 || doneOn == 0) && DateTime.Now < until)
                    {
                        Application.DoEvents();
                        Thread.Sleep(10);
                    }
                    Assert.Equal(uiThread, ranOn);
                    Assert.Equal(uiThread, doneOn);
                }
                finally
                {
                    CWorkEnvRef.env.MFrm = null;
                }
            }
        }
    }
}
