using System;
using System.Diagnostics;
using System.IO;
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
                Registry.LocalMachine.DeleteSubKeyTree(path, false);
            }
        }

        [Fact]
        public void ProgramInWorkingFolderIsFoundAndEndedById()
        {
            // a native program named *.exe in the working folder stands in for "my program"
            string name = "VelriFenSleep_" + Guid.NewGuid().ToString("N");
            string exe = Path.Combine(Environment.CurrentDirectory, name + ".exe");
            File.Copy("/bin/sleep", exe);
            Process p = Process.Start(exe, "30");
            try
            {
                Assert.True(ProcessOp.DetectProcess(name + ".exe"));
                Assert.True(ProcessOp.KillProcess(name + ".exe"));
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
        public void WordHelpersSplitNegativeAndLargeValues()
        {
            int lParam = unchecked((int)0xFFFE8001);        // high word -2, low word 0x8001
            Assert.Equal(0x8001, HookNativeApi.LOWORD(lParam));
            Assert.Equal(0xFFFE, HookNativeApi.HIWORD(lParam));
            Assert.Equal(-32767, HookNativeApi.SignedLOWORD(lParam));
            Assert.Equal(-2, HookNativeApi.SignedHIWORD(lParam));
            nint wide = unchecked((nint)0x12345678_7FFF0005L);     // only the low 32 bits count
            Assert.Equal(5, HookNativeApi.LOWORD(wide));
            Assert.Equal(0x7FFF, HookNativeApi.SignedHIWORD(wide));
            Assert.Equal(-1, HookNativeApi.SignedLOWORD((nint)(-1)));
            Assert.Equal(0xFFFF, HookNativeApi.HIWORD((nint)(-1)));
        }
    }
}
