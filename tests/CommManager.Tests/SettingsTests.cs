/*
 * Checks the plain-text settings file class, the XML string table, the control-text translator,
 * the per-machine settings singleton and the paged log writer against files in a temporary
 * directory. xUnit builds a new instance for each test, so every test gets its own directory from
 * the field initializer and constructor, and Dispose removes it with all its contents. Write puts
 * text into that directory and returns the full path for the class under test to open.
 */
using System;
using System.IO;
using System.Linq;
using AppCommonClassLibrary.AppCommonClass;
using VelriFen.Globals;
using Xunit;

namespace CommManager.Tests
{
    public class SettingsTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "settings-" + Guid.NewGuid());

        public SettingsTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        string Write(string name, string text)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void SettingsRoundTripKeepsOrderAndReadsSections()
        {
            // A line starting with an apostrophe is a comment, and a trailing comment and the
            // spaces around '=' are stripped, so a reads as 2. Keys before the first section are
            // top-level, while writeLog belongs to setup.
            string path = Write("app.cfg", "' app settings\nz=1\na = 2 ' note\nm=3\n[setup]\nwriteLog=1\n");
            var cfg = new SimpleCfgFile();
            Assert.True(cfg.Open(path, false));
            Assert.Equal(new[] { "z", "a", "m" }, cfg.Keys.Cast<string>());
            Assert.Equal("2", cfg["a"]);
            Assert.Equal("1", cfg.ReadString("setup", "writeLog", "0"));

            cfg["a"] = "5";
            cfg["DataCenterIP"] = "127.0.0.1";
            // Saving keeps the loaded order, appends the new key last and keeps the section.
            cfg.SaveToFile();
            var back = new SimpleCfgFile();
            back.Open(cfg.CfgFilePath, false);
            Assert.Equal(new[] { "z", "a", "m", "DataCenterIP" }, back.Keys.Cast<string>());
            Assert.Equal("5", back["a", "0"]);
            Assert.Equal("1", back.ReadString("setup", "writeLog", "0"));
        }

        [Fact]
        public void CopyOverwriteAndChangesKeepEverySection()
        {
            var cfg = new SimpleCfgFile();
            cfg.Open(Write("app.cfg", "a=1\nb=2\n[setup]\nwriteLog=0\n"), false);
            // The copy is independent, so later changes leave cfg's setup value at 0.
            SimpleCfgFile copy = cfg.MakeACopy();
            copy["b"] = "3";
            // Merges in the other file's contents, overriding setup/writeLog while keeping a and
            // b.
            copy.OverWriteJustCnt(Write("more.cfg", "[setup]\nwriteLog=1\n"), false);

            // Only keys whose values differ get in: b changed from 2 to 3 while a stayed 1. The
            // setup difference is kept in its section.
            SimpleCfgFile changes = SimpleCfgFile.ExactChanges(cfg, copy);
            Assert.Equal(new[] { "b" }, changes.Keys.Cast<string>());
            Assert.Equal("1", changes.ReadString("setup", "writeLog", "0"));
            Assert.Equal("0", cfg.ReadString("setup", "writeLog", "?"));

            string target = Write("target.cfg", "old=1\n");
            // Writing twice gives the same file, so OverWrite replaces the target's old text
            // rather than appending. Entries come out as key=value with no spaces, with sections
            // after the top-level keys.
            copy.OverWrite(target, false);
            copy.OverWrite(target, false);
            Assert.Equal(new[] { "a=1", "b=3", "[setup]", "writeLog=1" }, File.ReadAllLines(target));
        }

        [Fact]
        public void MissingFileAndMissingKeysGiveDefaults()
        {
            var cfg = new SimpleCfgFile();
            // A missing file returns false and leaves an empty, usable object.
            Assert.False(cfg.Open(Path.Combine(dir, "none.cfg"), false));
            Assert.Empty(cfg.Keys);
            Assert.Null(cfg["DataCenterIP"]);
            Assert.Equal("127.0.0.1", cfg["DataCenterIP", "127.0.0.1"]);
            Assert.Equal("0", cfg.ReadString("setup", "writeLog", "0"));

            cfg.Open(Write("app.cfg", "a=1\n[setup]\nb=2\n"), false);
            // Top-level keys and section keys don't mix: b exists only in setup, and a only at the
            // top.
            Assert.Null(cfg["b"]);
            Assert.Equal("0", cfg.ReadString("setup", "a", "0"));
            // Opening with the second argument set to true is not supported.
            Assert.Throws<NotSupportedException>(() => cfg.Open(cfg.FilePath, true));
        }

        [Fact]
        public void StringTableSwitchesLanguageAndBack()
        {
            string en = Write("en.xml", "<root><data name=\"s\"><value>Stop</value></data></root>");
            string ja = Write("ja.xml", "<root><data name=\"s\"><value>Teishi</value></data></root>");
            var res = new CusStrResourceCulture();
            res.SetCurrentCulture(en, "en-US");
            Assert.Equal("Stop", res.GetString("Stop"));
            Assert.Null(res.GetString("Start"));

            // Under zh-CN, lookups give null and Parse hands the text back unchanged.
            res.SetCurrentCulture(en, "zh-CN");
            Assert.Equal("zh-CN", res.CurCultureName);
            Assert.Null(res.GetString("Stop"));
            Assert.Equal("停止", res.Parse("停止"));

            // The ja table has no entry for Stop.
            res.SetCurrentCulture(ja, "ja-JP");
            Assert.Null(res.GetString("Stop"));
            res.SetCurrentCulture(en, "en-US");
            Assert.Equal("Stop", res.Parse("Stop"));

            string written = Path.Combine(dir, "out.xml");
            // The written file reloads into a table that gives the same lookup.
            res.WriteKey2File(written);
            var again = new CusStrResourceCulture();
            again.SetCurrentCulture(written, "en-US");
            Assert.Equal("Stop", again.GetString("Stop"));
        }

        [Fact]
        public void ControlTextsFollowTheChosenLanguage()
        {
            var panel = new System.Windows.Forms.Panel { Name = "pnl" };
            var button = new System.Windows.Forms.Button { Name = "btnStop", Text = "停止" };
            panel.Controls.Add(button);
            var dic = new System.Collections.Hashtable { { "ENG", new System.Collections.Hashtable { { "btnStop", "Stop" } } } };
            // A language missing from the table leaves the control's text as it was.
            ResourceCulture.MatchCulture(dic, "JPN", panel, null);
            Assert.Equal("停止", button.Text);
            // ENG entries are matched by control name, reaching the button inside the panel.
            ResourceCulture.MatchCulture(dic, "ENG", panel, null);
            Assert.Equal("Stop", button.Text);
        }

        [Fact]
        public void LanguageChoiceIsSavedInTheSettings()
        {
            string path = Write("app.cfg", "DataCenterIP=127.0.0.1\n[setup]\nwriteLog=1\n");
            // Both calls go through GetInstance on the same path. The second value replaces the
            // first instead of adding a second key, and the new key lands after the existing one.
            CSimploConfigParaPerMachine.GetInstance(path).SetConfigPataItem("LanguageSet", "ENG");
            CSimploConfigParaPerMachine.GetInstance(path).SetConfigPataItem("LanguageSet", "CHS");

            var cfg = new SimpleCfgFile();
            cfg.Open(path, false);
            Assert.Equal(new[] { "DataCenterIP", "LanguageSet" }, cfg.Keys.Cast<string>());
            Assert.Equal("CHS", cfg["LanguageSet"]);
            Assert.Equal("1", cfg.ReadString("setup", "writeLog", "0"));
        }

        [Fact]
        public void LogIsWrittenWhenTurnedOnAndPaged()
        {
            string logDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log");
            Directory.CreateDirectory(logDir);
            string[] before = Directory.GetFiles(logDir);
            string mark = Guid.NewGuid().ToString();
            var log = new LogFileWraper { AppCfgFile = new SimpleCfgFile() };
            // Here writeLog is top-level, not under setup, so logging stays off and the 'off' line
            // must not appear.
            log.AppCfgFile.Open(Write("off.cfg", "writeLog=1\n"), false);
            log.InitialEnvironment();
            log.WirteLog("off " + mark);

            log.AppCfgFile.Open(Write("on.cfg", "[setup]\nwriteLog=1\n"), false);
            log.InitialEnvironment();
            log.WriteLogWithTime("on " + mark);
            string line = new string('x', 1000);
            // Writes PageBytes/1000 + 1 lines of 1000 characters, just over one page, so the
            // writer must start a new file.
            for (int i = 0; i * line.Length <= CLogFileAutoPaging.PageBytes; i++)
            {
                log.WirteLog(line);
            }

            // Only files this test created are deleted. Older logs are read but left in place.
            string[] created = Directory.GetFiles(logDir).Except(before).ToArray();
            try
            {
                string text = string.Concat(Directory.GetFiles(logDir).Select(File.ReadAllText));
                Assert.Contains("on " + mark, text);
                Assert.DoesNotContain("off " + mark, text);
                // No file may grow more than two lines past the page size.
                Assert.True(Directory.GetFiles(logDir).All(f => new FileInfo(f).Length < CLogFileAutoPaging.PageBytes + 2 * line.Length));
            }
            finally
            {
                foreach (string f in created) File.Delete(f);
            }
        }
    }
}
