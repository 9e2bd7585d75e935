using System;
using VelriFen.Win32;
using Xunit;

namespace CommManager.Tests
{
    public class WindowsTests
    {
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
