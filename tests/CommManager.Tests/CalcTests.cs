using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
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
    

        [Fact]
        public void ExpressionIsEvaluatedWithPrecedenceAndSigns()
        {
            Assert.Equal(14, CybenoExpressionCalculator.Calculate("2+3*4"));
            Assert.Equal(33, CybenoExpressionCalculator.Calculate("[-2]+[5]*[+7]"));
            Assert.Equal(512, CybenoExpressionCalculator.Calculate("2^3^2"));
            Assert.Equal(-0.5, CybenoExpressionCalculator.Calculate("(1 - 2) / 2"));
            Assert.Equal(double.PositiveInfinity, CybenoExpressionCalculator.Calculate("1/0"));
        }

        [Theory]
        [InlineData("2+a")]
        [InlineData("(2+3")]
        [InlineData("2+3)")]
        [InlineData("2*")]
        public void BadExpressionThrows(string expression)
        {
            Assert.Throws<FormatException>(() => CybenoExpressionCalculator.Calculate(expression));
        }

        [Fact]
        public void ConditionIsEvaluated()
        {
            var calc = new SimpleConditionCalculator();
            Assert.False(calc.Calculate("(True)&(False)", true, null));
            Assert.True(calc.Calculate("(True)|(False)", true, null));
            Assert.False(calc.Calculate("(True)&(True)&(False)", true, null));
            Assert.True(calc.Calculate("(False)&(True)|(True)", true, null));
            Assert.True(calc.Calculate(" ((True)) ", true, null));
            var vars = new Dictionary<string, object> { { "a", 3 }, { "b", 1.5 } };
            var bc = new BoolCalculator();
            Assert.Equal("True", bc.Calculate("a+1>=4", false, vars));
            Assert.Equal("False", bc.Calculate("a*b<4", false, vars));
            Assert.Equal("True", bc.Calculate("a!=b", false, vars));
        }

        [Theory]
        [InlineData("(True)&(False")]
        [InlineData("(True)&(False))")]
        public void UnbalancedConditionThrows(string expression)
        {
            Assert.Throws<FormatException>(() => new SimpleConditionCalculator().Calculate(expression, true, null));
        }
    
        [StructLayout(LayoutKind.Sequential)]
        public class Pt : ICusSerializable
        {
            public int X;
            public void FromBytes(byte[] bytes) { X = BitConverter.ToInt32(bytes, 0); }
            public static Pt Bytes2Obj(byte[] bytes) { var p = new Pt(); p.FromBytes(bytes); return p; }
        }

        [Fact]
        public void ValuesGoToBytesAndBackFromTheEnd()
        {
            var t = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Local);
            var bytes = BytesHelper.ToBytes(new object[] { 5, "AB", new ushort[] { 1, 300 }, t, 2.5, new List<byte> { 9 } }).ToArray();
            int n = bytes.Length;
            Assert.Equal(new byte[] { 9 }, BytesHelper.FromBytes(typeof(byte[]), bytes, ref n));
            Assert.Equal(2.5, BytesHelper.FromBytes(typeof(double), bytes, ref n));
            Assert.Equal(t, BytesHelper.FromBytes(typeof(DateTime), bytes, ref n));
            Assert.Equal(new ushort[] { 1, 300 }, BytesHelper.FromBytes(typeof(ushort[]), bytes, ref n));
            Assert.Equal("AB", BytesHelper.FromBytes(typeof(string), bytes, ref n));
            Assert.Equal(5, BytesHelper.FromBytes(typeof(int), bytes, ref n));
            Assert.Equal(0, n);
            n = 4;
            Assert.Equal(7, ((Pt)BytesHelper.FromBytes(typeof(Pt), BitConverter.GetBytes(7), ref n)).X);
            Assert.Equal(0, n);
            Assert.Equal(bytes.Skip(4).Take(4), BytesHelperOri.ToBytes("AB"));
        }

        [Fact]
        public void TruncatedBufferGivesNothing()
        {
            int n = 3;
            Assert.Null(BytesHelper.FromBytes(typeof(int), new byte[] { 1, 2, 3 }, ref n));
            Assert.Equal(3, n);
            n = 4;
            Assert.Empty((int[])BytesHelper.FromBytes(typeof(int[]), new byte[] { 1, 2, 8, 0 }, ref n));
            Assert.Equal(2, n);
            n = 5;
            Assert.Null(BytesHelper.FromBytes(typeof(int), new byte[4], ref n));
            Assert.Null(BytesHelper.ToBytes(5, typeof(long)));
        }
    
        [Fact]
        public void HexAndNumberTextConvert()
        {
            Assert.Equal(new byte[] { 0x0A, 0xFF }, StringHelper.HexToBytes("0A ff"));
            Assert.Equal("0000012C", StringHelper.ByteToString(new byte[] { 0, 0, 1, 0x2C }));
            Assert.Equal("300", StringHelper.ConvertHex("0000012C"));
            Assert.Equal(new byte[] { 0xAA, 0xEE, 0xFF }, NumericOperator.SplitStrToByteArr("AA-EE-FF", "-"));
            Assert.Equal(new ushort[] { 0x1234, 0xF }, NumericOperator.SplitStrToUInt16Arr("1234 F", " "));
            Assert.Equal("1,2,3", NumericOperator.NumericArrToString(new[] { 1, 2, 3 }, ","));
            Assert.Equal("4142", VelriFen.tempHelp.ConvertHexToString("AB", 16));
            Assert.Equal("0102", VelriFen.CRCHelper.CRCHelper.retbytesStr(new byte[] { 0, 1, 2, 3 }, 1, 2));
            Assert.Throws<FormatException>(() => NumericOperator.GetByteFromHexStr("G1"));
        }
    }
}
