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
    
        [Serializable]
        public class Rec
        {
            public string Name = "n";
            public List<int> Nums { get; set; } = new List<int>();
            [NonSerializedCus] public int Skip = 1;
        }

        [Fact]
        public void ObjectsSerializeAndCopy()
        {
            var r = new Rec { Name = "abc", Nums = { 1, 2 }, Skip = 9 };
            var back = (Rec)SerializationUnit.DeserializeObject(SerializationUnit.SerializeObject(r));
            Assert.Equal(new[] { 1, 2 }, back.Nums);
            Assert.Equal(9, back.Skip);
            var tagged = SerializationUnit.DeseWtag<Rec>(SerializationUnit.SeriWtag(new Rec { Name = null, Nums = { 3 }, Skip = 9 }));
            Assert.Equal("n", tagged.Name);
            Assert.Equal(new[] { 3 }, tagged.Nums);
            Assert.Equal(1, tagged.Skip);
            Assert.Null(SerializationUnit.DeseWtag<Rec>(SerializationUnit.SeriWtag(new Rec { Name = null }, false)).Name);
        }

        [Fact]
        public void TimeSeriesAndSpansAsNumbersAndText()
        {
            var t0 = new DateTime(2024, 1, 1, 12, 0, 0);
            var dd = new DatetimeDouble { timeSpan = 10 };
            dd.AddPoint(t0, 1);
            dd.AddPoint(t0.AddSeconds(5), 2);
            dd.AddPoint(t0.AddSeconds(12), 3);
            double[] x = null, y = null;
            dd.GetPoints(t0.AddSeconds(12), ref x, ref y);
            Assert.Equal(new[] { -7.0, 0 }, x);
            Assert.Equal(new[] { 2.0, 3 }, y);
            Assert.Equal(2, dd.GetPointValue(t0.AddSeconds(7)));
            dd.AddPointsByTimeInterval(500, new List<ushort> { 1, 2, 3, 4 });
            dd.GetPointsByTimeInterval(1, 500, ref x, ref y);
            Assert.Equal(new[] { -1.0, -0.5, 0 }, x);
            Assert.Equal(new[] { 2.0, 3, 4 }, y);
            dd.GetPointsByTimeRange(0.5, 1, 500, ref x, ref y);
            Assert.Equal(new[] { 2.0, 3 }, y);
            Assert.Equal("05:07", VelriFen.DerivedNetFrmLib.TimeSpanToString.ToString(new TimeSpan(0, 0, 5, 7), "dd:hh:mm:ss"));
            Assert.Equal("001:02:05:07", VelriFen.DerivedNetFrmLib.TimeSpanToString.ToString(new TimeSpan(1, 2, 5, 7), "ddd:hh:mm:ss"));
        }

        [Fact]
        public void GpsOilPressureAndTextRows()
        {
            var ll = new double[2];
            GPSCoordir.transform(39.9, 116.4, ll);
            Assert.InRange(ll[0] - 39.9, 0.0005, 0.005);
            Assert.InRange(ll[1] - 116.4, 0.003, 0.01);
            GPSCoordir.transform(48.85, 2.35, ll);
            Assert.Equal(new[] { 48.85, 2.35 }, ll);
            Assert.Equal(10, VelriFen.AppConcreate.PhysicsTransform.OilPaTransform(1, 2, 3), 9);
            Assert.Equal(14.5038, VelriFen.AppConcreate.PhysicsTransform.OilPaTransform(1, 3, 4), 3);
            using (var bmp = new System.Drawing.Bitmap(10, 10))
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            using (var font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 10))
            {
                float w = GDIDrawStringComplement.GetSizeStr(g, "abcd", font).Width;
                var rows = GDIDrawStringComplement.Split2RowByRowLen(g, "abcdabcdabcd", font, w + 1);
                Assert.Equal("abcdabcdabcd", string.Concat(rows));
                Assert.True(rows.Count >= 3);
                Assert.All(rows, r => Assert.True(GDIDrawStringComplement.GetSizeStr(g, r, font).Width <= w + 1));
            }
        }

        [Fact]
        public void PairsShowValueAndFilesAreScrambledInPlace()
        {
            var kv = new KeyValuePairItem<string, string>("k", "v");
            Assert.Equal(("k", "v", "v"), (kv.key, kv.value, kv.ToString()));
            Assert.Equal(kv, new KeyValuePairItem<string, string>("k", "v"));
            Assert.NotEqual(kv, new KeyValuePairItem<string, string>("k", "w"));
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString());
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(dir, "sub"));
            string f = System.IO.Path.Combine(dir, "sub", "a.txt");
            System.IO.File.WriteAllText(f, "hello");
            GeneralEncryptor.EncryptDir(dir);
            Assert.NotEqual("hello", System.IO.File.ReadAllText(f));
            GeneralEncryptor.EncryptDir(dir, false, false);
            Assert.NotEqual("hello", System.IO.File.ReadAllText(f));
            GeneralEncryptor.EncryptFile(f, false);
            Assert.Equal("hello", System.IO.File.ReadAllText(f));
            System.IO.Directory.Delete(dir, true);
        }
    }
}
