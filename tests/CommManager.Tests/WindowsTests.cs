/*
 * Checks the platform helpers on the host running the tests: local-machine registry keys, finding
 * and ending a process by executable name, running a shell command, hiding properties or making
 * them read-only in a PropertyGrid, and splitting message parameters into 16-bit words. Each test
 * removes what it creates, such as the registry key or the copied executable, in a finally block
 * or a using scope.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using VelriFen.Globals;
using VelriFen.Win32;
using Xunit;

namespace CommManager.Tests
{
    public class WindowsTests
    {
        [Fact]
        public void MachineKeyIsCreatedWrittenAndReadBack()
        {
            // Mono emulates HKEY_LOCAL_MACHINE in files; a unique key keeps runs apart
            string path = @"SOFTWARE\VelriFenTest_" + Guid.NewGuid().ToString("N");
            try
            {
                // Before creation the key is reported absent and opening it yields null.
                Assert.False(RegiditHelper.ContainsMachineKey(path));
                Assert.Null(RegiditHelper.OpenMachineKey(path));
                Assert.True(RegiditHelper.CreateMachineKey(path));
                Assert.True(RegiditHelper.ContainsMachineKey(path));
                using (RegistryKey key = RegiditHelper.OpenMachineKey(path))
                    key.SetValue("Port", "COM3");
                using (RegistryKey key = RegiditHelper.OpenMachineKey(path))
                    Assert.Equal("COM3", key.GetValue("Port"));
            }
            finally
            {
                // Passing false keeps the delete from throwing when the key was never created.
                Registry.LocalMachine.DeleteSubKeyTree(path, false);
            }
        }

        [Fact]
        public void ProgramInWorkingFolderIsFoundAndEndedById()
        {
            // a native program named *.exe in the working folder stands in for "my program"
            string name = "VelriFenSleep_" + Guid.NewGuid().ToString("N");
            string exe = Path.Combine(Environment.CurrentDirectory, name + ".exe");
            // Copies /bin/sleep, so the host must have it; an argument of 30 keeps the process
            // alive long enough to be found.
            File.Copy("/bin/sleep", exe);
            Process p = Process.Start(exe, "30");
            try
            {
                Assert.True(ProcessOp.DetectProcess(name + ".exe"));
                Assert.True(ProcessOp.KillProcess(name + ".exe"));
                // KillProcess returning true is not enough; waiting up to five seconds confirms
                // the process really ended.
                Assert.True(p.WaitForExit(5000));
            }
            finally
            {
                if (!p.HasExited) p.Kill();
                File.Delete(exe);
            }
        }

        [Fact]
        public void UnknownProgramIsNotEnded()
        {
            Assert.False(ProcessOp.KillProcess("NoSuchProgram_" + Guid.NewGuid().ToString("N"), false));
        }

        [Fact]
        public void CommandOutputIsReturned()
        {
            // the service calls themselves need Windows; the command runner works here
            Assert.Equal("sc query\n", new ServiceOperator().RunCmd("echo", "sc query"));
        }

        /// <summary>
        /// Baud and Port carry their own Browsable and ReadOnly attributes for the helpers to
        /// change; Plain has none.
        /// </summary>
        class GridTarget
        {
            [Browsable(true)] public int Baud { get; set; }
            [ReadOnly(false)] public string Port { get; set; }
            public int Plain { get; set; }
        }

        /// <summary>
        /// Depth-first search of the grid item tree; returns the first item with the label, or
        /// null.
        /// </summary>
        static GridItem FindItem(GridItem item, string label)
        {
            if (item.Label == label) return item;
            foreach (GridItem child in item.GridItems)
            {
                GridItem found = FindItem(child, label);
                if (found != null) return found;
            }
            return null;
        }

        [Fact]
        public void PropertyIsHiddenAndMadeReadOnlyInGrid()
        {
            var target = new GridTarget();
            PPGridOp.SetPropertyVisibility(target, "Baud", false);
            PPGridOp.SetPropertyReadOnly(target, "Port", true);
            PPGridOp.SetPropertyVisibility(target, "Plain", false);   // no own attribute: left alone
            Assert.False(PPGridOp.GetPropertyVisibility(target, "Baud"));
            Assert.True(PPGridOp.GetPropertyReadOnly(target, "Port"));
            Assert.True(PPGridOp.GetPropertyVisibility(target, "Plain"));
            using (var form = new Form())
            using (var grid = new PropertyGrid { Dock = DockStyle.Fill })
            {
                form.Controls.Add(grid);
                form.Show();
                grid.SelectedObject = target;
                // Climbs from the selected item to the root so the whole tree is searched.
                GridItem root = grid.SelectedGridItem;
                while (root.Parent != null) root = root.Parent;
                Assert.Null(FindItem(root, "Baud"));
                Assert.True(FindItem(root, "Port").PropertyDescriptor.IsReadOnly);
                Assert.NotNull(FindItem(root, "Plain"));
            }
        }

        [Fact]
        public void WordHelpersSplitNegativeAndLargeValues()
        {
            int lParam = unchecked((int)0xFFFE8001);        // high word -2, low word 0x8001
            Assert.Equal(0x8001, HookNativeApi.LOWORD(lParam));
            Assert.Equal(0xFFFE, HookNativeApi.HIWORD(lParam));
            // 0x8001 read as signed 16 bits is 0x8001 − 0x10000 = −32767.
            Assert.Equal(-32767, HookNativeApi.SignedLOWORD(lParam));
            Assert.Equal(-2, HookNativeApi.SignedHIWORD(lParam));
            nint wide = unchecked((nint)0x12345678_7FFF0005L);     // only the low 32 bits count
            Assert.Equal(5, HookNativeApi.LOWORD(wide));
            Assert.Equal(0x7FFF, HookNativeApi.SignedHIWORD(wide));
            // −1 has every bit set, so its signed low word is −1 and its unsigned high word
            // 0xFFFF.
            Assert.Equal(-1, HookNativeApi.SignedLOWORD((nint)(-1)));
            Assert.Equal(0xFFFF, HookNativeApi.HIWORD((nint)(-1)));
        }
    }
}
