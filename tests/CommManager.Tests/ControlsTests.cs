using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using CommManager.UCs;
using VelriFen.UCs;
using VelriFen.WorkFlow;
using Xunit;

namespace CommManager.Tests
{
    public class ControlsTests
    {
        static Form Shown(params Control[] controls)
        {
            var form = new Form { Size = new Size(400, 300), StartPosition = FormStartPosition.Manual, Location = new Point(50, 50) };
            form.Controls.AddRange(controls);
            form.Show();
            Application.DoEvents();
            return form;
        }

        // What a user's mouse or click hands to the control: its protected On… handler.
        static void Raise(object target, string handler, EventArgs e) =>
            target.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null)
                .Invoke(target, new object[] { e });

        static CMsg LanguageMsg(string language)
        {
            var msg = new CMsg();
            msg.msgData[CMsg.MSG_KEY_LOADROBOT] = language;
            return msg;
        }

        [Fact]
        public void UserControlMessageLocalisesItsFormNeighboursAndClipsRoundCorners()
        {
            var sender = new UCBase { Name = "ucSender", Location = new Point(0, 0), Size = new Size(80, 60), Radius = 10 };
            var local = new UCBaseLocal { Name = "ucLocal", Location = new Point(100, 0), Size = new Size(80, 60) };
            var label = new Label { Name = "lblName", Text = "名称" };
            local.Controls.Add(label);
            local.internationalDic = new Hashtable { { "ENG", new Hashtable { { "lblName", "Name" } } } };
            using (Shown(sender, local))
            {
                sender.BroadcastMsg(LanguageMsg("ENG"));
                Assert.Equal("Name", label.Text);
                Assert.True(local.bLoadFinished);
                Assert.False(sender.bLoadFinished);

                sender.Refresh();
                Application.DoEvents();
                using (var g = sender.CreateGraphics())
                {
                    Assert.False(sender.Region.IsVisible(1, 1, g));
                    Assert.True(sender.Region.IsVisible(40, 30, g));
                }
            }
        }

        [Fact]
        public void MainStreamReachesHandlersOfEveryOpenFormButNotWithoutALanguageString()
        {
            var uc = new UCBase { internationalDic = new Hashtable { { "ENG", new Hashtable { { "ucTarget", "Target" } } } }, Name = "ucTarget" };
            using (Shown(uc))
            {
                var wrong = new CMsg();
                wrong.msgData[CMsg.MSG_KEY_LOADROBOT] = 1;
                VelriFen.Globals.MainStream.Instance.BroadcastMsg(wrong);
                Assert.False(uc.bLoadFinished);
                VelriFen.Globals.MainStream.Instance.BroadcastMsg(LanguageMsg("ENG"));
                Assert.Equal("Target", uc.Text);
                Assert.True(uc.bLoadFinished);
            }
        }
    }
}
