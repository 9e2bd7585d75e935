/*
 * Starts the whole program from the settings and definition files in the test output directory. It
 * checks the form's initial register-driven display, editing through the scaled up-down, the
 * refusal of out-of-range input, and a start with no settings file. Other tests read the link
 * options from the shipped or a generated settings file and exercise the USB device registry
 * bookkeeping. Every Program.Setup call is paired with Program.Stop in finally, and the collection
 * attribute keeps these tests from running in parallel with others in that collection.
 */
using System;
using System.IO;
using Microsoft.Win32;
using CommManager.CusCls;
using CommManager.CusCls.General;
using CommManager.Frms;
using VelriFen.Globals;
using Xunit;

namespace CommManager.Tests
{
    // The program's own start (Program.Setup, as Main calls it) over the data files shipped beside it.
    [Collection("ControllerFrame")]
    public class StartTests
    {
        static readonly string BaseDir = AppDomain.CurrentDomain.BaseDirectory;

        static SimpleCfgFile Cfg(string text)
        {
            // The file is deleted right after opening, and its settings stay loaded in the
            // returned object.
            string path = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid() + ".ini");
            File.WriteAllText(path, text);
            var cfg = new SimpleCfgFile();
            cfg.Open(path, false);
            File.Delete(path);
            return cfg;
        }

        [Fact]
        public void StartShowsTheRegisterValuesOfTheDefinitionFile()
        {
            FrmMain form = Program.Setup(BaseDir);
            try
            {
                // Mode index 1, the run radio button and raw 240 in the label are what the
                // definition file loads.
                Assert.Equal(1, form.cmbMode.SelectedIndex);
                Assert.True(form.rdoRun.Checked);
                Assert.Equal("240", form.lblUbat.Text);
            }
            finally
            {
                Program.Stop(form);
            }
        }

        [Fact]
        public void EditingTheUpDownWritesTheScaledRawValueAndTheLabelFollows()
        {
            FrmMain form = Program.Setup(BaseDir);
            try
            {
                // The up-down shows raw 240 divided by 10. Setting 12.5 writes 125 into holding
                // register 3, and the label shows that raw number.
                Assert.Equal(24.0m, form.numUbat.Value);
                form.numUbat.Value = 12.5m;
                ulong raw = 0;
                Assert.True(form.Mems.GetAlignmentValue("HOLDTREG", 3, ref raw));
                Assert.Equal(125ul, raw);
                Assert.Equal("125", form.lblUbat.Text);
            }
            finally
            {
                Program.Stop(form);
            }
        }

        [Fact]
        public void UpDownRefusesAValueOutsideTheUnitsLimits()
        {
            FrmMain form = Program.Setup(BaseDir);
            try
            {
                Assert.Equal(new[] { 0m, 60m }, new[] { form.numUbat.Minimum, form.numUbat.Maximum });
                // NumericUpDown rejects a value past Maximum by throwing, so nothing reaches the
                // register, which keeps 240.
                Assert.Throws<ArgumentOutOfRangeException>(() => form.numUbat.Value = 60.1m);
                ulong raw = 0;
                form.Mems.GetAlignmentValue("HOLDTREG", 3, ref raw);
                Assert.Equal(240ul, raw);
                Assert.Equal("240", form.lblUbat.Text);
            }
            finally
            {
                Program.Stop(form);
            }
        }

        [Fact]
        public void StartWithoutSettingsFileIsRefused()
        {
            string dir = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            try
            {
                // An empty directory has no settings file, so Setup throws instead of starting.
                Assert.Throws<FileNotFoundException>(() => Program.Setup(dir));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void LinkOptionsComeFromTheShippedSettings()
        {
            var appCfg = new SimpleCfgFile();
            Assert.True(appCfg.Open(Path.Combine(BaseDir, Program.AppCfgFile), false));
            var lo = new LinkOptions();
            lo.LoadFromAppCfg(appCfg, new CusStrResourceCulture());
            // The shipped settings choose the IP form (isIpOrDsn is true) with an empty DSN.
            Assert.True(lo.isIpOrDsn);
            Assert.Equal(new[] { "127.0.0.1", "6005", "admin", "123456", "" }, new[] { lo.ipAddr, lo.dccPort, lo.dccUserName, lo.dccPwd, lo.dsn });
        }

        [Fact]
        public void LinkOptionsByDsnTakeTheDsnServerAndStringTableDefaults()
        {
            string dsn = "CommManagerTest" + Guid.NewGuid().ToString("N");
            // A per-user ODBC DSN with a unique name supplies the Server value that the options
            // must read as dsnIP.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\ODBC\ODBC.INI\" + dsn))
            {
                key.SetValue("Server", "127.0.0.1");
            }
            try
            {
                var res = new CusStrResourceCulture();
                res.SetCurrentCulture(Path.Combine(BaseDir, Program.StrResDir, "en-US.xml"), "en-US");
                var lo = new LinkOptions();
                lo.LoadFromAppCfg(Cfg("DataCenterIPType=DSN\nDataCenterDSN=" + dsn + "\nDCCUsername=ops\n"), res);
                Assert.False(lo.isIpOrDsn);
                // Besides port 6005, the expected user name and password are the texts from the
                // en-US string table.
                Assert.Equal(new[] { dsn, "127.0.0.1", "6005", "username", "password" }, new[] { lo.dsn, lo.dsnIP, lo.dccPort, lo.dccUserName, lo.dccPwd });
            }
            finally
            {
                // Removes the DSN key tree even if an assertion failed.
                Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\ODBC\ODBC.INI\" + dsn);
            }
        }

        [Fact]
        public void UsbDevicesKeepOrdinalsAndUsageCounts()
        {
            var man = new FRUSBDeviceManager();
            // A random product ID keeps the registry keys apart from real devices and from other
            // runs.
            int vid = 0x1A86, pid = new Random().Next(0x1000, 0xFFFF);
            try
            {
                Assert.False(man.ContainsUSBDeviceDir(vid, pid));
                Assert.True(man.CreateUSBDeviceDir(vid, pid));
                uint a = 0, b = 0, again = 0;
                man.AddUSBDevice(vid, pid, "SN-A", ref a);
                man.AddUSBDevice(vid, pid, "SN-B", ref b);
                man.AddUSBDevice(vid, pid, "SN-A", ref again);
                // Ordinals count up from 1 for each new serial number. Re-adding SN-A returns its
                // existing ordinal 1 and adds no entry, so two devices remain.
                Assert.Equal(new uint[] { 1, 2, 1 }, new[] { a, b, again });
                Assert.True(man.ContainsUSBDevice(vid, pid, "SN-B"));
                Assert.Equal(2u, man.GetUSBDeviceOrdinal(vid, pid, "SN-B"));
                Assert.Equal(2, man.GetUSBDevices(vid, pid).Count);

                man.IncrementUSBDeviceDirUsing(vid, pid);
                man.IncrementUSBDeviceDirUsing(vid, pid);
                man.DecrementUSBDeviceDirUsing(vid, pid);
                using (RegistryKey dir = man.OpenUSBDeviceDir(vid, pid))
                {
                    // The Using count is increments minus decrements: 2 - 1 = 1.
                    Assert.Equal(1, dir.GetValue("Using"));
                }
                man.DeleteUSBDeviceDir(vid, pid);
                Assert.False(man.ContainsUSBDeviceDir(vid, pid));
            }
            finally
            {
                // Deleting again cleans up after a failed assertion. After a successful run the
                // key is already gone.
                man.DeleteUSBDeviceDir(vid, pid);
            }
        }

        [Fact]
        public void UnknownUsbDeviceHasNoOrdinal()
        {
            var man = new FRUSBDeviceManager();
            int vid = 0x1A86, pid = new Random().Next(0x1000, 0xFFFF);
            Assert.False(man.ContainsUSBDevice(vid, pid, "SN-X"));
            // An unknown serial number gets ordinal 0, and an absent directory opens as null.
            Assert.Equal(0u, man.GetUSBDeviceOrdinal(vid, pid, "SN-X"));
            Assert.Empty(man.GetUSBDevices(vid, pid));
            Assert.Null(man.OpenUSBDeviceDir(vid, pid));
        }
    }
}
