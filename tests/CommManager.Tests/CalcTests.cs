using System;
using System.Collections.Generic;
using VelriFen.Globals;
using Xunit;

namespace CommManager.Tests
{
    public class CalcTests
    {
        [Fact]
        public void ValuesGoToTextAndBack()
        {
            Assert.Equal("1\t2\t300", StringHelper.ToString(new ushort[] { 1, 2, 300 }));
            Assert.Equal(new ushort[] { 1, 2, 300 }, (ushort[])StringHelper.FromString(typeof(ushort[]), "1\t2\t300"));
            var t = new DateTime(2024, 5, 6, 7, 8, 9, 123);
            Assert.Equal(t, StringHelper.FromString(typeof(DateTime), StringHelper.ToString(t)));
            Assert.Equal(new List<string> { "True", "", "x" }, StringHelper.ToString(new object[] { true, null, "x" }));
            Assert.Empty((byte[])StringHelper.FromString(typeof(byte[]), ""));
        }

        [Fact]
        public void UnlistedTypeOrBadTextThrows()
        {
            Assert.False(StringHelper.ContainsType(typeof(decimal)));
            Assert.Throws<KeyNotFoundException>(() => StringHelper.ToString(1.5m));
            Assert.Throws<KeyNotFoundException>(() => StringHelper.FromString(typeof(decimal), "1"));
            Assert.Throws<FormatException>(() => StringHelper.FromString(typeof(int[]), "1\t"));
        }
    }
}
