using System;
using System.IO;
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

        [Fact]
        public void StartShowsTheRegisterValuesOfTheDefinitionFile()
        {
            FrmMain form = Program.Setup(BaseDir);
            try
            {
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
        public void StartWithoutSettingsFileIsRefused()
        {
            string dir = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            try
            {
                Assert.Throws<FileNotFoundException>(() => Program.Setup(dir));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
