/*
 * Runs the whole program against a serial line pair with a simulated controller, or through a DCC
 * server process that relays to it. The tests check that register values reach memory and the
 * form, that edits and calibrations reach the controller's registers, and that a missing peer
 * shows a lost link while the program goes on. Start and Stop always come in pairs, with Stop in a
 * finally block. WaitFor pumps the WinForms message queue while it polls, because the form's
 * refreshes arrive through that queue. The last tests skip the form and drive the bus directly
 * with WithBus on a MemBaseTests.Setup.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;
using CommManager.CusCls.LXC;
using CommManager.CusCls.LXCNLooper;
using CommManager.Frms;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.Controllers.ConRefObj;
using VelriFen.ControllerFrame.MemBase;
using VelriFen.ControllerFrame.MemBaseEx.Controllers;
using VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.Globals;
using VelriFen.LittleDB;
using VelriFen.LittleDB.MemDB;
using VelriFen.Frms;
using VelriFen.ModbusBase;
using VelriFen.ModbusBase.TransRel;
using VelriFen.ModbusBus;
using Xunit;

namespace CommManager.Tests
{
    // The program's link to the controller as Program.Setup joins it: the bus workflow over the serial line to the
    // controller stand-in (socat pair + ControllerSim), or through the DCC stand-in relaying to it.
    [Collection("ControllerFrame")]
    public class LinkTests
    {
        /// <summary>
        /// The test output folder. The program's data files are copied from here, and DccServer.exe
        /// is started from here.
        /// </summary>
        static readonly string BaseDir = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>The program's data files in a folder of their own, with these settings; the form shown.</summary>
        static FrmMain Start(string settings)
        {
            // A fresh folder for each start, so that concurrent or leftover runs never share data
            // files. Stop removes it again.
            string dir = Path.Combine(Path.GetTempPath(), "link-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(BaseDir, Program.RegCfgFile), Path.Combine(dir, Program.RegCfgFile));
            // Copies only the top-level files of each of the two folders. Nested folders are not
            // carried over.
            foreach (string sub in new[] { Program.UIDefDir, Program.StrResDir })
            {
                Directory.CreateDirectory(Path.Combine(dir, sub));
                foreach (string f in Directory.GetFiles(Path.Combine(BaseDir, sub)))
                    File.Copy(f, Path.Combine(dir, sub, Path.GetFileName(f)));
            }
            // The test's own settings go after the global lines and before the [DataCh0] header,
            // which opens the section that takes ResponseTime=300.
            File.WriteAllText(Path.Combine(dir, Program.AppCfgFile), "LanguageSet=ENG\nLoopTime=100\n" + settings + "\n[DataCh0]\nResponseTime=300\n");
            // Program.Setup builds the form and its link for this folder. The form is shown so
            // that its controls get handles and take refreshes.
            FrmMain form = Program.Setup(dir);
            form.Show();
            return form;
        }

        static void Stop(FrmMain form)
        {
            // The folder is read from the form's config path before Program.Stop runs. It is
            // deleted recursively only after the program has stopped.
            string dir = Path.GetDirectoryName(form.env.AppCfg.FilePath);
            Program.Stop(form);
            Directory.Delete(dir, true);
        }

        static void WaitFor(Func<bool> cond)
        {
            // Polls for up to 10 seconds. Each round pumps pending window messages and then sleeps
            // 20 ms, and the test fails with "timed out" once the deadline has passed. The
            // condition is tested before the deadline, so a condition that already holds returns
            // at once.
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!cond())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        static void Calibrate(FrmMain form, string tempTarget, string oilTarget)
        {
            // An empty target leaves that point out of the calibration. The refusal test relies on
            // this and expects an empty oil result.
            form.txtCoTempTar.Text = tempTarget;
            form.txtCoOilTar.Text = oilTarget;
            form.btnCoTemp.PerformClick();
        }

        [Fact]
        public void ControllerValuesAppearInMemoryAndOnTheForm()
        {
            using (SocatPair line = new SocatPair().WithController())
            {
                // Sets the controller's register 3 and c0 before the program links, so the first
                // read loop already finds them.
                line.Sim("3=123");
                line.Sim("c0=0");
                FrmMain form = Start("LinkModel=COM\nComPort=" + line.A);
                try
                {
                    // The same register 3 shows raw in lblUbat as "123" and in tenths in numUbat
                    // as 12.3. The wait ends only once the whole first refresh has landed.
                    WaitFor(() => form.lblUbat.Text == "123" && form.numUbat.Value == 12.3m && !form.rdoRun.Checked);
                    ulong v = 0;
                    // Memory holds the raw value: GetAlignmentValue returns true and fills v with
                    // 123 through its ref argument.
                    Assert.True(form.Mems.GetAlignmentValue("HOLDTREG", 3, ref v));
                    Assert.Equal(123UL, v);
                    Assert.Equal(line.A + ": linked", form.lblLink.Text);
                    // Changes the register while linked, to show that the loop keeps polling after
                    // the first read.
                    line.Sim("3=124");
                    WaitFor(() => form.lblUbat.Text == "124");
                }
                finally
                {
                    Stop(form);
                }
            }
        }

        [Fact]
        public void AnEditReachesTheControllerRegister()
        {
            using (SocatPair line = new SocatPair().WithController())
            {
                FrmMain form = Start("LinkModel=COM\nComPort=" + line.A);
                try
                {
                    // Waits until a read has set the mode box. The edit that follows must then
                    // travel to register 1 as 3.
                    WaitFor(() => form.cmbMode.SelectedIndex == 0);
                    form.cmbMode.SelectedIndex = 3;
                    WaitFor(() => line.Sim("1") == "1=3");
                    // the read loop keeps running: an edit is not overwritten by the controller's unchanged value
                    form.numUbat.Value = 12.5m;
                    // 12.5 in the tenths box is written as 125. The 300 ms sleep spans about three
                    // 100 ms loops, and the register must still hold 125 afterwards.
                    WaitFor(() => line.Sim("3") == "3=125");
                    Thread.Sleep(300);
                    Assert.Equal("3=125", line.Sim("3"));
                }
                finally
                {
                    Stop(form);
                }
            }
        }

        [Fact]
        public void CalibrationOfTwoPointsWritesTheParametersAndShowsThem()
        {
            using (SocatPair line = new SocatPair().WithController())
            {
                // Registers 10 and 11 hold the current temperature (300) and oil (500) readings,
                // and register 20 holds the temperature parameter (5).
                line.Sim("10=300");
                line.Sim("11=500");
                line.Sim("20=5");
                FrmMain form = Start("LinkModel=COM\nComPort=" + line.A);
                try
                {
                    WaitFor(() => form.lblCoTempCur.Text == "300" && form.lblCoOilCur.Text == "500");
                    // Targets 310 and 480 give new parameters 5 + (310 − 300) = 15 and 0 + (480 −
                    // 500) = −20. Register 21 stores −20 as the 16-bit value 65536 − 20 = 65516.
                    // Clicking clears the target box at once.
                    Calibrate(form, "310", "480");
                    Assert.Equal("", form.txtCoTempTar.Text);
                    WaitFor(() => form.lblCoTempRes.Text == "OK" && form.lblCoOilRes.Text == "OK");
                    Assert.Equal(new[] { "5", "15", "0", "-20" }, new[] { form.lblCoTempOld.Text, form.lblCoTempNew.Text, form.lblCoOilOld.Text, form.lblCoOilNew.Text });
                    Assert.Equal("20=15", line.Sim("20"));
                    Assert.Equal("21=65516", line.Sim("21"));
                    // Typing a new target clears the earlier result.
                    form.txtCoTempTar.Text = "3";
                    Assert.Equal("", form.lblCoTempRes.Text);
                }
                finally
                {
                    Stop(form);
                }
            }
        }

        [Fact]
        public void CalibrationRefusedByTheControllerShowsTheRefusal()
        {
            using (SocatPair line = new SocatPair().WithController())
            {
                // With register 20 at 7 and then marked by "20!", the calibration write fails. The
                // result shows "Refused (4)", the old value 7 stays, no new value is shown, and
                // the oil side, whose target was empty, shows nothing. The controller still holds
                // 7.
                line.Sim("20=7");
                line.Sim("20!");
                FrmMain form = Start("LinkModel=COM\nComPort=" + line.A);
                try
                {
                    WaitFor(() => form.lblLink.Text.EndsWith(": linked"));
                    Calibrate(form, "260", "");
                    WaitFor(() => form.lblCoTempRes.Text != "");
                    Assert.Equal(new[] { "Refused (4)", "7", "", "" }, new[] { form.lblCoTempRes.Text, form.lblCoTempOld.Text, form.lblCoTempNew.Text, form.lblCoOilRes.Text });
                    Assert.Equal("20=7", line.Sim("20"));
                }
                finally
                {
                    Stop(form);
                }
            }
        }

        [Fact]
        public void StandInNotRunningShowsTheLinkLostAndTheProgramGoesOn()
        {
            // A port path that does not exist, and a free TCP port that nothing listens on. Both
            // link models must end in "link lost", answer a calibration with "No answer", and
            // leave the form running with its battery label at "240".
            string none = Path.Combine(Path.GetTempPath(), "vCOM-" + Guid.NewGuid().ToString("N"));
            foreach (string settings in new[] { "LinkModel=COM\nComPort=" + none, "LinkModel=DCC\nDataCenterPort=" + NetworkTests.FreePort() })
            {
                FrmMain form = Start(settings);
                try
                {
                    WaitFor(() => form.lblLink.Text.EndsWith(": link lost"));
                    Calibrate(form, "260", "");
                    WaitFor(() => form.lblCoTempRes.Text == "No answer");
                    Assert.Equal("240", form.lblUbat.Text);
                }
                finally
                {
                    Stop(form);
                }
            }
        }

        [Fact]
        public void DataCentreRelaysTheRegistersOfTheController()
        {
            using (SocatPair line = new SocatPair().WithController())
            {
                line.Sim("3=77");
                // The DCC server and the program get the same address, port and credentials. Only
                // the server's config names the serial port, so every register it serves comes
                // from the controller over that line.
                ushort port = NetworkTests.FreePort();
                string dcc = "DataCenterIP=127.0.0.1\nDataCenterPort=" + port + "\nDCCUsername=op\nDCCPassword=pw\n";
                string cfg = Path.Combine(Path.GetTempPath(), "dcc-" + Guid.NewGuid().ToString("N") + ".ini");
                File.WriteAllText(cfg, dcc + "ComPort=" + line.A + "\n");
                // The server's standard output is redirected and drained asynchronously by an
                // empty handler, so a full pipe can never block the server.
                Process server = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(BaseDir, "DccServer.exe") + "\" \"" + cfg + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
                server.OutputDataReceived += (s, e) => { };
                server.BeginOutputReadLine();
                FrmMain form = Start("LinkModel=DCC\n" + dcc);
                try
                {
                    WaitFor(() => form.lblUbat.Text == "77");
                    // In DCC mode the link label names the server's address and port instead of
                    // the serial port.
                    Assert.Equal("DCC 127.0.0.1:" + port + ": linked", form.lblLink.Text);
                    form.cmbMode.SelectedIndex = 2;
                    WaitFor(() => line.Sim("1") == "1=2");
                }
                finally
                {
                    // The program is stopped before the server is killed and waited for. The
                    // server's config file is deleted last.
                    Stop(form);
                    server.Kill();
                    server.WaitForExit();
                    File.Delete(cfg);
                }
            }
        }

        [Fact]
        public void ALoopCutShortByAMissingAnswerStillShowsWhatItRead()
        {
            // No simulated controller here: the B end is opened as a raw serial port, and the
            // thread below answers requests itself.
            using (SocatPair line = new SocatPair())
            using (SerialPort device = line.OpenB())
            {
                // the device answers register reads (register 3 holds 123) and never a coil read: every loop ends early
                device.ReadTimeout = 50;
                // Gathers 8-byte request frames. A read timeout drops any partial frame, and any
                // other exception, as when the port is disposed, ends the thread. Only function 3
                // is answered, with one register: 123 for address 3, 0 for any other.
                new Thread(() =>
                {
                    byte[] f = new byte[8];
                    for (int n = 0; ; )
                    {
                        try { n += device.Read(f, n, 8 - n); }
                        catch (TimeoutException) { n = 0; continue; }
                        catch (Exception) { return; }
                        // A request is parsed only once all 8 bytes are in the buffer.
                        ModbusHostCmd req = n == 8 ? (ModbusHostCmd)new ModbusHostCmd().Bytes2Bag(f) : null;
                        if (req == null || req.fucCode != 3)
                            continue;
                        n = 0;
                        byte[] r = new ModbusSlaveCmd { slaveAddr = 1, fucCode = 3, addrCnt = new[] { (ushort)(req.memAddr == 3 ? 123 : 0) } }.Bag2Bytes();
                        device.Write(r, 0, r.Length);
                    }
                }) { IsBackground = true }.Start();
                FrmMain form = Start("LinkModel=COM\nComPort=" + line.A);
                try
                {
                    // Although every loop stops at the unanswered coil read, register 3 read
                    // earlier in the same loop still reaches both the tenths box and the label.
                    WaitFor(() => form.numUbat.Value == 12.3m && form.lblUbat.Text == "123");
                }
                finally
                {
                    Stop(form);
                }
            }
        }

        /// <summary>
        /// The bus as the program starts it (LinkModelOftenLogic, LoopTimePitcher) over the serial line, on a test's memory
        /// and bus controller, the test's form as the main form that takes the refreshes; stopped after the check.
        /// </summary>
        static void WithBus(string port, MemBaseTests.Setup s, ModbusBusCon con, Action check)
        {
            // A minimal app config holding only the port and a 100 ms loop time. The pitcher takes
            // the same config object, so both see the same loop time.
            SimpleCfgFile cfg = new SimpleCfgFile();
            cfg["ComPort"] = port;
            cfg["LoopTime"] = "100";
            LinkModelOftenLogic link = new LinkModelOftenLogic();
            link.LoadFromAppCfg(cfg, null);
            // The global environment's main form is swapped for the test's frame, which takes the
            // bus refreshes. The old main form is put back in the finally block, even when the
            // check fails.
            Form main = CWorkEnvRef.env.MFrm;
            CWorkEnvRef.env.MFrm = s.frm;
            // Gives the frame its window handle before the bus starts sending refreshes to it.
            s.frm.CreateControl();
            link.Start(s.mems, con, new LoopTimePitcher { AppCfg = cfg });
            try
            {
                check();
            }
            finally
            {
                link.Stop();
                CWorkEnvRef.env.MFrm = main;
            }
        }

        [Fact]
        public void ControlsRegisteredByTheirUnitsFollowTheRegistersTheBusReads()
        {
            // Registers 30 (hour) and 25 (run) are bound through their units. The hour box's HourR
            // entry pairs it with the minute box.
            var hm = new numUpDownHourMin { ID = "hm" };
            var clr = new ControlColorSwitcher { ID = "clr" };
            var bus = new ModbusBusCon { ID = "bus" };
            var nudH = new NumericUpDown { Name = "nudH" };
            var nudM = new NumericUpDown { Name = "nudM" };
            var chkRun = new CheckBox { Name = "chkRun" };
            // ConfigFileManager.Current is global. The units config replaces it for this test, and
            // the old one is restored afterwards.
            var oldCfg = ConfigFileManager.Current;
            ConfigFileManager.Current = MemBaseTests.UnitsCfg();
            using (SocatPair line = new SocatPair().WithController())
            using (var s = new MemBaseTests.Setup(new[] { "nudH=$(HourL|p0|HOLDTREGR30:R)$(con|hm)", "nudM=$(HourR|p0|HOLDTREGR31:R)", "chkRun=$(ForeColor|p0|HOLDTREGR25:R)$(con|clr)" }, hm, clr, bus))
            {
                s.Def("nudH")[HourOrMinuteCon.HourR] = nudM;
                FrmBase fb = MemBaseTests.MemUnitForm(s, new List<(int, int)>(), nudH, nudM, chkRun);
                line.Sim("30=9");
                line.Sim("25=1");
                // Register 25 is a writable unit, so a value read from the bus colours the check
                // box blue, the parameter colour.
                WithBus(line.A, s, bus, () => WaitFor(() => nudH.Value == 9m && chkRun.ForeColor.ToArgb() == Color.Blue.ToArgb()));
                // Unbinds the unit form before disposing it, so the controllers keep no reference
                // to its controls.
                s.binder.RemoveObjFromControllers(fb);
                fb.Dispose();
            }
            ConfigFileManager.Current = oldCfg;
        }

        class Tenths : MemValueFormat
        {
            /// <summary>
            /// Integer division: 1230 becomes 123 and 1235 becomes 123. Null passes through as
            /// null.
            /// </summary>
            public override ulong? GetDataValue(ulong? value) { return value / 10; }
        }

        [Fact]
        public void ALabelShowsTheValueTheBusConvertedOnce()
        {
            var lbl = new LabelViewCon { ID = "lbl" };
            var bus = new ModbusBusCon { ID = "bus" };
            var label = new Label { Name = "lblV" };
            var oldCfg = ConfigFileManager.Current;
            ConfigFileManager.Current = MemBaseTests.UnitsCfg();
            using (SocatPair line = new SocatPair().WithController())
            using (var s = new MemBaseTests.Setup(new[] { "lblV=$(v|p0|HOLDTREGR24:R)$(con|lbl)" }, lbl, bus))
            {
                s.Bind(label);
                s.Addr(label).Enty.Format = new Tenths();
                // Offset 24 is added to the format-out instance's Dots, alongside the Tenths
                // format.
                s.mems.dicFormatOutInstance.Dots.Add(24);
                line.Sim("24=1230");
                WithBus(line.A, s, bus, () => WaitFor(() => label.Text == "123"));
                // 1230 converted once gives 123, in memory as well as on the label. A second
                // conversion would give 12.
                Assert.Equal(123ul, s.Addr(label).ValueT.Value);
            }
            ConfigFileManager.Current = oldCfg;
        }
    }
}
