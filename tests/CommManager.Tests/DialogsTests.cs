/*
 * Drives the program's dialogs as a user would. A modal box is answered from a timer tick once it
 * is visible, and the progress window is stepped and cancelled. A timed box is left to close by
 * itself, and the language form writes its choice to a temporary config file. Pump and the tick
 * handler keep the message loop running so the windows lay out, update and close while the test
 * waits.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.Frms;
using VelriFen.Globals;
using Xunit;

namespace CommManager.Tests
{
    public class DialogsTests
    {
        // Runs act on the UI thread once the modal form of type T is on the screen, as a user would.
        static void WhenOpen<T>(Action<T> act) where T : Form
        {
            // CusMsgBox.Show is modal and blocks, so the check runs from a WinForms timer whose
            // ticks are delivered inside the dialog's message loop; it must be started before
            // Show.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Ticks before the box exists or is visible return and retry 50 ms later; the
                // timer is disposed before act so the click that closes the box cannot start a
                // second run.
                T form = Application.OpenForms.OfType<T>().FirstOrDefault();
                if (form == null || !form.Visible) return;
                timer.Dispose();
                act(form);
            };
            timer.Start();
        }

        /// <summary>
        /// Controls.Find searches nested controls too, and indexing [0] throws when no control has
        /// that name.
        /// </summary>
        static T Find<T>(Form f, string name) where T : Control => (T)f.Controls.Find(name, true)[0];

        [Fact]
        public void MessageBoxReturnsTheClickedButtonWithCaptionsFromTheStringTable()
        {
            // Only Yes and No have entries, so the third button is expected to keep its
            // untranslated Cancel caption.
            var res = new CusStrResourceCulture { htStrTable = new Hashtable { { "Yes", "是" }, { "No", "否" } } };
            string[] captions = null;
            Image icon = null;
            WhenOpen<CusMsgBox>(box =>
            {
                captions = new[] { "button1", "button2", "button3" }.Select(n => Find<Button>(box, n))
                    .Where(b => b.Visible).Select(b => b.Text).ToArray();
                icon = Find<PictureBox>(box, "pictureBox1").Image;
                // button2 is the No button here, and its click ends the modal Show with
                // DialogResult.No.
                Find<Button>(box, "button2").PerformClick();
            });
            DialogResult r = CusMsgBox.Show("Save the changes?", "CommManager", MessageBoxButtons.YesNoCancel, XMessageBoxIcon.Question, res);
            Assert.Equal(DialogResult.No, r);
            Assert.Equal(new[] { "是", "否", "Cancel" }, captions);
            Assert.NotNull(icon);
        }

        [Fact]
        public void EmptyTextKeepsTheSmallestBoxAndLongTextGrowsWithinTheWidthLimit()
        {
            Size empty = Size.Empty, shortText = Size.Empty, longText = Size.Empty;
            // Worked sizes: empty text and the short Done both keep the smallest 262-pixel width,
            // while 100 repeated words are capped at 600 pixels and wrap to more than 50 pixels of
            // extra height.
            foreach (string text in new[] { "", "Done", string.Join(" ", Enumerable.Repeat("register", 100)) })
            {
                WhenOpen<CusMsgBox>(box =>
                {
                    if (text == "") empty = box.Size; else if (text == "Done") shortText = box.Size; else longText = box.Size;
                    Find<Button>(box, "button1").PerformClick();
                });
                Assert.Equal(DialogResult.OK, CusMsgBox.Show(text));
            }
            Assert.Equal(262, empty.Width);
            Assert.Equal(empty, shortText);
            Assert.Equal(600, longText.Width);
            Assert.True(longText.Height > empty.Height + 50);
        }

        // FrmProgressor as the program holds it, with its window in reach.
        class Progressor : FrmProgressor
        {
            /// <summary>
            /// Exposes the inherited prgress field so the asserts can reach the bar, the label and
            /// the Cancel button.
            /// </summary>
            public FrmProgress Window => prgress;
        }

        static void Pump(int ms)
        {
            var watch = Stopwatch.StartNew();
            // Sleeping 5 ms between DoEvents passes avoids a busy spin while queued messages such
            // as step updates are still handled.
            while (watch.ElapsedMilliseconds < ms) { Application.DoEvents(); System.Threading.Thread.Sleep(5); }
        }

        [Fact]
        public void ProgressStepsReachTheTotalAndCancelCallsBack()
        {
            var progressor = new Progressor();
            object cancelled = null;
            Exception error = null;
            // The handler is attached only around Intial, so an exception raised on the UI thread
            // while the window opens is recorded in error and asserted null.
            System.Threading.ThreadExceptionEventHandler onError = (s, e) => error = e.Exception;
            Application.ThreadException += onError;
            progressor.Intial(4, "", para => cancelled = para, "job 7");
            Application.ThreadException -= onError;
            Assert.Null(error);
            progressor.ChangeHint("Reading registers", Color.Red);
            for (int i = 0; i < 4; i++) progressor.Step(1);
            Pump(300);
            FrmProgress window = progressor.Window;
            // Four steps of 1 fill the bar to its maximum of 4, the total given to Intial.
            Assert.Equal(window.proBar.Maximum, window.proBar.Value);
            Assert.Equal(4, window.proBar.Maximum);
            Assert.Equal("Reading registers", window.lblMessage.Text);
            Assert.Equal(Color.Red, window.lblMessage.ForeColor);
            // With a callback, Cancel passes the Intial argument "job 7" to it and leaves the
            // window open; only Close and Dispose then dispose the window.
            window.btnCancel.PerformClick();
            Assert.Equal("job 7", cancelled);
            Assert.True(window.Visible);
            progressor.Close();
            progressor.Dispose();
            Assert.True(window.IsDisposed);
        }

        [Fact]
        public void ProgressWindowShowsTheHintItWasOpenedWith()
        {
            var progressor = new Progressor();
            progressor.Intial(3, "Loading settings");
            Assert.Equal("Loading settings", progressor.Window.lblMessage.Text);
            progressor.Close();
            progressor.Dispose();
        }

        [Fact]
        public void CancelBeforeTheFirstStepWithoutCallbackClosesTheWindow()
        {
            var progressor = new Progressor();
            // Without a callback, Cancel before any Step disposes the window and leaves the bar at
            // 0.
            progressor.Intial(10);
            FrmProgress window = progressor.Window;
            window.btnCancel.PerformClick();
            Assert.Equal(0, window.proBar.Value);
            Assert.True(window.IsDisposed);
        }

        [Fact]
        public void TimedBoxShowsItsIconAndClosesByItself()
        {
            TimerMsgBox box = TimerMsgBox.Show("Saved", "CommManager", SystemIcons.Information.ToBitmap(), 100);
            Assert.True(box.Visible);
            // A lower child index puts the picture box ahead of the label in the z-order.
            Assert.True(box.Controls.GetChildIndex(box.pictureBox1) < box.Controls.GetChildIndex(box.label1));
            var watch = Stopwatch.StartNew();
            while (!box.IsDisposed && watch.ElapsedMilliseconds < 3000) Application.DoEvents();
            Assert.True(box.IsDisposed);
        }

        [Fact]
        public void LanguageChoicePreselectsTheSettingAndWritesTheNewOne()
        {
            string path = Path.Combine(Path.GetTempPath(), "lan-" + Guid.NewGuid() + ".cfg");
            // The file preselects JPN, shown as radioButton3, and carries a setup section so the
            // test can prove saving keeps other keys.
            File.WriteAllText(path, "LanguageSet=JPN\n[setup]\nwriteLog=1\n");
            var appCfg = new SimpleCfgFile();
            appCfg.Open(path, false);
            var mems = new MemsManager();
            mems.SetMem("AppCfg", appCfg);
            mems.SetMem("MainForm", new MainForm { Mems = mems });
            var frm = new FrmLanChoice { Mems = mems };
            // The restart (start this executable again, exit this one) stays out of the test run.
            frm.FormClosed -= (FormClosedEventHandler)Delegate.CreateDelegate(typeof(FormClosedEventHandler), frm, "FrmLanChoice_FormClosed");
            try
            {
                frm.Show();
                Pump(50);
                Assert.True(Find<CheckBox>(frm, "checkBox1").Checked);
                Assert.True(Find<RadioButton>(frm, "radioButton3").Checked);
                // Choosing radioButton5 and clicking button1 saves ENG and closes the form, and
                // the reopened file still has writeLog.
                Find<RadioButton>(frm, "radioButton5").Checked = true;
                Find<Button>(frm, "button1").PerformClick();
                Assert.True(frm.IsDisposed);
                var saved = new SimpleCfgFile();
                saved.Open(path, false);
                Assert.Equal("ENG", saved["LanguageSet"]);
                Assert.Equal("1", saved.ReadString("setup", "writeLog", ""));
            }
            finally { File.Delete(path); }
        }
    }
}
