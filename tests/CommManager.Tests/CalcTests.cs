/*
 * Checks the shared helper library that the communication code relies on. The helpers cover
 * value-to-text and value-to-byte conversion, an arithmetic expression evaluator, condition
 * calculators, hex and CRC utilities, serialization and time series. They also cover data-table
 * row matching, control walking and combo-box selection. Each test feeds known input and checks
 * the exact output, so many asserts double as worked examples of the formats. The byte tests read
 * buffers from the end, so fields come back in the reverse of the order they were written.
 */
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
            // Array elements are joined with tabs, and the same text parses back into an equal
            // array.
            Assert.Equal("1\t2\t300", StringHelper.ToString(new ushort[] { 1, 2, 300 }));
            Assert.Equal(new ushort[] { 1, 2, 300 }, (ushort[])StringHelper.FromString(typeof(ushort[]), "1\t2\t300"));
            var t = new DateTime(2024, 5, 6, 7, 8, 9, 123);
            // The DateTime round-trip keeps the milliseconds, so the text form carries them.
            Assert.Equal(t, StringHelper.FromString(typeof(DateTime), StringHelper.ToString(t)));
            // An object array becomes a list with one string per element, and null becomes an
            // empty string.
            Assert.Equal(new List<string> { "True", "", "x" }, StringHelper.ToString(new object[] { true, null, "x" }));
            Assert.Empty((byte[])StringHelper.FromString(typeof(byte[]), ""));
        }

        [Fact]
        public void UnlistedTypeOrBadTextThrows()
        {
            // Conversion is looked up by type, so a type missing from the list throws
            // KeyNotFoundException both ways.
            Assert.False(StringHelper.ContainsType(typeof(decimal)));
            Assert.Throws<KeyNotFoundException>(() => StringHelper.ToString(1.5m));
            Assert.Throws<KeyNotFoundException>(() => StringHelper.FromString(typeof(decimal), "1"));
            // The trailing tab leaves an empty last element, which cannot be parsed as an int.
            Assert.Throws<FormatException>(() => StringHelper.FromString(typeof(int[]), "1\t"));
        }
    

        [Fact]
        public void ExpressionIsEvaluatedWithPrecedenceAndSigns()
        {
            Assert.Equal(14, CybenoExpressionCalculator.Calculate("2+3*4"));
            // Square brackets wrap signed numbers: -2 + 5 * 7 = 33.
            Assert.Equal(33, CybenoExpressionCalculator.Calculate("[-2]+[5]*[+7]"));
            // Powers group from the right: 2^(3^2) = 2^9 = 512, not (2^3)^2 = 64.
            Assert.Equal(512, CybenoExpressionCalculator.Calculate("2^3^2"));
            Assert.Equal(-0.5, CybenoExpressionCalculator.Calculate("(1 - 2) / 2"));
            // Division by zero follows double arithmetic and gives infinity rather than throwing.
            Assert.Equal(double.PositiveInfinity, CybenoExpressionCalculator.Calculate("1/0"));
        }

        /// <summary>
        /// An unknown identifier, an unmatched parenthesis on either side and a trailing operator
        /// are all refused.
        /// </summary>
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
            Assert.False(calc.Calculate("(True)&(True)&(False)|(False)", true, null));
            Assert.True(calc.Calculate("(True)|(False)&(True)|(False)", true, null));
            var named = new SimpleConditionCalculator("(x)|(y)&(x)|(y)");
            // The delegate decides each named term: only "x" is true here.
            named.SetDelegate(s => s == "x");
            // ScriptParaReplacing must run after SetDelegate and before
            // SimpleConditionCalculateDelegate, which evaluates the prepared text.
            named.ScriptParaReplacing();
            Assert.True((bool)named.SimpleConditionCalculateDelegate(1));
            var vars = new Dictionary<string, object> { { "a", 3 }, { "b", 1.5 } };
            var bc = new BoolCalculator();
            // Variables come from the dictionary and the result is the text "True" or "False": 3 +
            // 1 >= 4 holds.
            Assert.Equal("True", bc.Calculate("a+1>=4", false, vars));
            // 3 * 1.5 = 4.5, which is not below 4.
            Assert.Equal("False", bc.Calculate("a*b<4", false, vars));
            Assert.Equal("True", bc.Calculate("a!=b", false, vars));
            // A bracketed term is handed to the calculator whose Name matches its text, so "(a>1)"
            // is decided by the first BoolCalculator.
            calc.Calculators.Add(new BoolCalculator { Name = "a>1" });
            calc.Calculators.Add(new BoolCalculator { Name = "b>1" });
            Assert.True(calc.Calculate("(a>1)&(b>1)", false, vars));
            Assert.True(calc.Calculate("(a>1)&(b>1", false, vars));
        }

        [Theory]
        [InlineData("(True)&(False")]
        [InlineData("(True)&(False))")]
        public void UnbalancedConditionThrows(string expression)
        {
            Assert.Throws<FormatException>(() => new SimpleConditionCalculator().Calculate(expression, true, null));
        }
    
        /// <summary>
        /// Sequential layout keeps the field order fixed; Bytes2Obj is the static factory that
        /// turns the bytes back into a Pt through FromBytes.
        /// </summary>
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
            // The fields are written in order into one buffer; the list of one byte is written
            // like the byte array read back first.
            var bytes = BytesHelper.ToBytes(new object[] { 5, "AB", new ushort[] { 1, 300 }, t, 2.5, new List<byte> { 9 } }).ToArray();
            // n marks the end of the unread part; each FromBytes reads the field just before n and
            // lowers n by that field's length.
            int n = bytes.Length;
            Assert.Equal(new byte[] { 9 }, BytesHelper.FromBytes(typeof(byte[]), bytes, ref n));
            Assert.Equal(2.5, BytesHelper.FromBytes(typeof(double), bytes, ref n));
            Assert.Equal(t, BytesHelper.FromBytes(typeof(DateTime), bytes, ref n));
            Assert.Equal(new ushort[] { 1, 300 }, BytesHelper.FromBytes(typeof(ushort[]), bytes, ref n));
            Assert.Equal("AB", BytesHelper.FromBytes(typeof(string), bytes, ref n));
            Assert.Equal(5, BytesHelper.FromBytes(typeof(int), bytes, ref n));
            // Reaching 0 shows that every byte was consumed, with no padding between fields.
            Assert.Equal(0, n);
            n = 4;
            Assert.Equal(7, ((Pt)BytesHelper.FromBytes(typeof(Pt), BitConverter.GetBytes(7), ref n)).X);
            Assert.Equal(0, n);
            // The string's encoding sits right after the 4-byte int, so it equals what the older
            // helper produces for "AB".
            Assert.Equal(bytes.Skip(4).Take(4), BytesHelperOri.ToBytes("AB"));
        }

        [Fact]
        public void AByteTakesOneByteAndOnlyLeadingZeroFieldsAreDropped()
        {
            var bytes = BytesHelper.ToBytes(new object[] { 5, (byte)9 }).ToArray();
            int n = bytes.Length;
            // A byte is read back from a single byte, so the int before it still starts at offset
            // 0.
            Assert.Equal((byte)9, BytesHelper.FromBytes(typeof(byte), bytes, ref n));
            Assert.Equal(5, BytesHelper.FromBytes(typeof(int), bytes, ref n));
            Assert.Equal(0, n);
            Assert.Equal("01:00:05", VelriFen.DerivedNetFrmLib.TimeSpanToString.ToString(new TimeSpan(1, 0, 5), "hh:mm:ss"));
            // Inner zero fields are kept: 2 days 0 hours 3 minutes 0 seconds shows all four
            // fields.
            Assert.Equal("02:00:03:00", VelriFen.DerivedNetFrmLib.TimeSpanToString.ToString(new TimeSpan(2, 0, 3, 0), "dd:hh:mm:ss"));
        }

        [Fact]
        public void TruncatedBufferGivesNothing()
        {
            int n = 3;
            // Three bytes are not enough for an int, so null is returned and n is left unchanged.
            Assert.Null(BytesHelper.FromBytes(typeof(int), new byte[] { 1, 2, 3 }, ref n));
            Assert.Equal(3, n);
            n = 4;
            // The last two bytes are consumed and an empty array is returned.
            Assert.Empty((int[])BytesHelper.FromBytes(typeof(int[]), new byte[] { 1, 2, 8, 0 }, ref n));
            Assert.Equal(2, n);
            n = 5;
            // An end position past the buffer also gives null.
            Assert.Null(BytesHelper.FromBytes(typeof(int), new byte[4], ref n));
            // An int value does not convert when long is asked for, and the result is null.
            Assert.Null(BytesHelper.ToBytes(5, typeof(long)));
        }
    
        [Fact]
        public void HexAndNumberTextConvert()
        {
            // Hex input accepts lowercase and space separators.
            Assert.Equal(new byte[] { 0x0A, 0xFF }, StringHelper.HexToBytes("0A ff"));
            Assert.Equal("0000012C", StringHelper.ByteToString(new byte[] { 0, 0, 1, 0x2C }));
            // 0x12C is 300.
            Assert.Equal("300", StringHelper.ConvertHex("0000012C"));
            Assert.Equal(new byte[] { 0xAA, 0xEE, 0xFF }, NumericOperator.SplitStrToByteArr("AA-EE-FF", "-"));
            Assert.Equal(new ushort[] { 0x1234, 0xF }, NumericOperator.SplitStrToUInt16Arr("1234 F", " "));
            Assert.Equal("1,2,3", NumericOperator.NumericArrToString(new[] { 1, 2, 3 }, ","));
            // Each character becomes its character code in hex: 'A' is 0x41 and 'B' is 0x42.
            Assert.Equal("4142", VelriFen.tempHelp.ConvertHexToString("AB", 16));
            // Two bytes from index 1 are formatted as two uppercase hex digits each.
            Assert.Equal("0102", VelriFen.CRCHelper.CRCHelper.retbytesStr(new byte[] { 0, 1, 2, 3 }, 1, 2));
            Assert.Throws<FormatException>(() => NumericOperator.GetByteFromHexStr("G1"));
        }
    
        [Serializable]
        public class Rec
        {
            public string Name = "n";
            public List<int> Nums { get; set; } = new List<int>();
            /// <summary>
            /// The custom attribute is ignored by the plain serializer but honoured by the tagged
            /// one.
            /// </summary>
            [NonSerializedCus] public int Skip = 1;
        }

        [Fact]
        public void ObjectsSerializeAndCopy()
        {
            var r = new Rec { Name = "abc", Nums = { 1, 2 }, Skip = 9 };
            var back = (Rec)SerializationUnit.DeserializeObject(SerializationUnit.SerializeObject(r));
            Assert.Equal(new[] { 1, 2 }, back.Nums);
            // The plain round-trip keeps Skip = 9, since only the custom serializer looks at
            // NonSerializedCus.
            Assert.Equal(9, back.Skip);
            var tagged = SerializationUnit.DeseWtag<Rec>(SerializationUnit.SeriWtag(new Rec { Name = null, Nums = { 3 }, Skip = 9 }));
            // The tagged form leaves out null fields by default, so Name keeps its initializer
            // "n", and Skip returns to its initializer 1.
            Assert.Equal("n", tagged.Name);
            Assert.Equal(new[] { 3 }, tagged.Nums);
            Assert.Equal(1, tagged.Skip);
            // With the second argument false, the null Name is written and comes back as null.
            Assert.Null(SerializationUnit.DeseWtag<Rec>(SerializationUnit.SeriWtag(new Rec { Name = null }, false)).Name);
        }

        [Fact]
        public void TimeSeriesAndSpansAsNumbersAndText()
        {
            var t0 = new DateTime(2024, 1, 1, 12, 0, 0);
            // timeSpan sets the window in seconds that GetPoints returns, counted back from the
            // time it is given.
            var dd = new DatetimeDouble { timeSpan = 10 };
            dd.AddPoint(t0, 1);
            dd.AddPoint(t0.AddSeconds(5), 2);
            dd.AddPoint(t0.AddSeconds(12), 3);
            double[] x = null, y = null;
            dd.GetPoints(t0.AddSeconds(12), ref x, ref y);
            // Seen from t0 + 12 s with a 10 s window, the point at t0 (-12 s) falls out, leaving
            // -7 s and 0 s.
            Assert.Equal(new[] { -7.0, 0 }, x);
            Assert.Equal(new[] { 2.0, 3 }, y);
            Assert.Equal(2, dd.GetPointValue(t0.AddSeconds(7)));
            // Four values are added 500 ms apart, so the last three lie at -1 s, -0.5 s and 0 s.
            dd.AddPointsByTimeInterval(500, new List<ushort> { 1, 2, 3, 4 });
            dd.GetPointsByTimeInterval(1, 500, ref x, ref y);
            Assert.Equal(new[] { -1.0, -0.5, 0 }, x);
            Assert.Equal(new[] { 2.0, 3, 4 }, y);
            // Only the points between 0.5 s and 1 s back are kept: values 2 (at -1 s) and 3 (at
            // -0.5 s).
            dd.GetPointsByTimeRange(0.5, 1, 500, ref x, ref y);
            Assert.Equal(new[] { 2.0, 3 }, y);
            // Leading zero fields are dropped: 5 minutes 7 seconds shows only "05:07"; "ddd"
            // widens days to three digits.
            Assert.Equal("05:07", VelriFen.DerivedNetFrmLib.TimeSpanToString.ToString(new TimeSpan(0, 0, 5, 7), "dd:hh:mm:ss"));
            Assert.Equal("001:02:05:07", VelriFen.DerivedNetFrmLib.TimeSpanToString.ToString(new TimeSpan(1, 2, 5, 7), "ddd:hh:mm:ss"));
        }

        [Fact]
        public void GpsOilPressureAndTextRows()
        {
            var ll = new double[2];
            // This point comes back shifted by a small offset, while the second point is returned
            // unchanged.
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
                // The row width is just over the width of "abcd", so the twelve characters must
                // fill at least three rows.
                var rows = GDIDrawStringComplement.Split2RowByRowLen(g, "abcdabcdabcd", font, w + 1);
                // Splitting never loses or reorders characters: the rows join back into the input.
                Assert.Equal("abcdabcdabcd", string.Concat(rows));
                Assert.True(rows.Count >= 3);
                Assert.All(rows, r => Assert.True(GDIDrawStringComplement.GetSizeStr(g, r, font).Width <= w + 1));
            }
        }

        [Fact]
        public void PairsShowValueAndFilesAreScrambledInPlace()
        {
            var kv = new KeyValuePairItem<string, string>("k", "v");
            // ToString shows only the value, and equality compares both key and value.
            Assert.Equal(("k", "v", "v"), (kv.key, kv.value, kv.ToString()));
            Assert.Equal(kv, new KeyValuePairItem<string, string>("k", "v"));
            Assert.NotEqual(kv, new KeyValuePairItem<string, string>("k", "w"));
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString());
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(dir, "sub"));
            string f = System.IO.Path.Combine(dir, "sub", "a.txt");
            System.IO.File.WriteAllText(f, "hello");
            // The file is changed in place, inside the sub folder as well.
            GeneralEncryptor.EncryptDir(dir);
            Assert.NotEqual("hello", System.IO.File.ReadAllText(f));
            GeneralEncryptor.EncryptDir(dir, false, false);
            Assert.NotEqual("hello", System.IO.File.ReadAllText(f));
            // EncryptFile with false restores the original text.
            GeneralEncryptor.EncryptFile(f, false);
            Assert.Equal("hello", System.IO.File.ReadAllText(f));
            System.IO.Directory.Delete(dir, true);
        }
    
        [Fact]
        public void ModbusCrcIsComputedAndChecked()
        {
            var frame = new byte[] { 0x01, 0x03, 0x00, 0x00, 0x00, 0x01, 0, 0 };
            // The CRC covers the first six bytes and leaves the two trailing slots for the
            // checksum.
            ushort crc = CCommon.GenCRCCode(frame, 6);
            Assert.Equal(0x0A84, crc);
            Assert.Equal(0xCDC5, CCommon.GenCRCCode(new byte[] { 0x01, 0x03, 0x00, 0x00, 0x00, 0x0A }, 6));
            Assert.Equal(crc, CCommon.GenCRCCode(new ushort[] { 0x01, 0x03, 0x00, 0x00, 0x00, 0x01 }, 6));
            // The CRC is stored low byte first, 0x84 then 0x0A, which is the order CRCValidate
            // expects.
            frame[6] = 0x84; frame[7] = 0x0A;
            Assert.True(CCommon.CRCValidate(frame));
            frame[7] = 0x0B;
            Assert.False(CCommon.CRCValidate(frame));
            // A changed data byte with the old checksum also fails the check.
            frame[7] = 0x0A; frame[2] = 0x10;
            Assert.False(CCommon.CRCValidate(frame));
            // Each byte becomes one ushort: frame[1] = 0x03 and frame[2] = 0x10.
            Assert.Equal(new ushort[] { 0x03, 0x10 }, CCommon.bsArrToUshortArr(frame, 1, 2));
        }

        [Fact]
        public void DatesArePickedByTheRuleFile()
        {
            // GetDTime depends on this rule file being copied next to the test binaries under Res.
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Res", "DateTimeRule.cfg")));
            Assert.Equal(new[] { new DateTime(2003, 5, 6) }, CCommon.GetDTime("2003年5月6日"));
            Assert.Equal(new[] { new DateTime(2024, 5, 6, 7, 8, 9) }, CCommon.GetDTime("2024-05-06 07:08:09"));
            Assert.Empty(CCommon.GetDTime("no date"));
        }

        [Fact]
        public void CommonHelpersWork()
        {
            var copy = (Rec)CCommon.MakeACopy(new Rec { Nums = { 4 } });
            Assert.Equal(new[] { 4 }, copy.Nums);
            double lat = 0, lon = 0;
            // A hemisphere letter precedes each coordinate.
            Assert.True(CCommon.GetGPSWeiduAndJingdu("N 39 54 7 E 116 28 2 3", ref lat, ref lon));
            Assert.Equal(39.9, lat, 6);
            Assert.Equal(116.466667, lon, 6);
            // S and W make the values negative, and the two halves may come in either order.
            Assert.True(CCommon.GetGPSWeiduAndJingdu("S 39 54 7 W 116 28 2 3", ref lat, ref lon));
            Assert.Equal((-39.9, -116.466667), (Math.Round(lat, 6), Math.Round(lon, 6)));
            Assert.True(CCommon.GetGPSWeiduAndJingdu("W 116 28 2 S 39 54 7 3", ref lat, ref lon));
            Assert.Equal((-39.9, -116.466667), (Math.Round(lat, 6), Math.Round(lon, 6)));
            Assert.Equal((2.5, 2.5), (CCommon.RoundCus(2.5, 1), CCommon.RoundCus(2.5, 2)));
            ushort u = 0x1234;
            CCommon.SetLowByte(ref u, 0xAB);
            CCommon.SetHighByte(ref u, 0xCD);
            // The low byte is replaced first and then the high byte: 0x1234 becomes 0x12AB, then
            // 0xCDAB.
            Assert.Equal(0xCDAB, u);
            // 4 is binary 100, so bit 2 is set and bit 1 is not.
            Assert.True(CCommon.GetBitFromUInt16(4, 2));
            Assert.False(CCommon.GetBitFromUInt16(4, 1));
            // The first list holds the known Y values and the second the X values: a Y past the
            // end gives the last X (15), and Y = 5, halfway from 0 to 10, gives 10, halfway from 5
            // to 15.
            Assert.Equal(15, CCommon.GetLinearXFromY(99, new List<double> { 0, 10 }, new List<double> { 5, 15 }));
            Assert.Equal(10, CCommon.GetLinearXFromY(5, new List<double> { 0, 10 }, new List<double> { 5, 15 }));
            Assert.Equal(new[] { "ab", "cd", "e" }, CCommon.Str2LsStrByLen("abcde", 2));
            Assert.Equal(2, CCommon.SplitLs2Lss(new List<string> { "a", "b", "c" }, 2).Count);
            Assert.Equal("1", CCommon.GetStrInStrPairs("a", "a=1;b=2;"));
            Assert.Equal("none", CCommon.GetStrByValue(8, new List<ulong> { 1, 2 }, new List<string> { "x", "y" }, "none"));
            string csv = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(csv, "READ,3,200,1000\r\nWRITE,5,100,500\r\n");
            int tries = 0, interval = 0, response = 0;
            // Each CSV row is name, tries, interval, response; the row is found by its name, and a
            // missing name returns false.
            Assert.True(CCommon.readcmdCfg("WRITE", ref tries, ref interval, ref response, csv));
            Assert.Equal((5, 100, 500), (tries, interval, response));
            Assert.False(CCommon.readcmdCfg("ERASE", ref tries, ref interval, ref response, csv));
            // Two key-value pairs go on each row, separated by an empty column, and the file is
            // written in gb2312.
            CCommon.ExportKeyValue2Csv(new Dictionary<string, string> { { "a", "1" }, { "b", "2" }, { "c", "3" } }, csv, 2);
            Assert.Equal(new[] { "属性,数据,,属性,数据", "a,1,,b,2", "c,3" },
                System.IO.File.ReadAllLines(csv, System.Text.Encoding.GetEncoding("gb2312")));
            var dgv = new System.Windows.Forms.DataGridView { AllowUserToAddRows = false };
            foreach (var c in new[] { "A", "B", "C" }) dgv.Columns.Add(c, c);
            dgv.Rows.Add("1", null, "3");
            CCommon.ExportDgv2Csv(dgv, csv);
            // A null cell is exported as an empty field, but Dgvr2KeyValues shows it as "--".
            Assert.Equal(new[] { "A,B,C", "1,,3" }, System.IO.File.ReadAllLines(csv));
            Assert.Equal("--", CCommon.Dgvr2KeyValues(dgv.Rows[0])["B"]);
            System.IO.File.Delete(csv);
        }

        [Fact]
        public void WrongVerificationCodesAndUnknownIdsAreRefused()
        {
            Assert.False(CCommon.ValidateYanZhengCode("12345678"));
            Assert.False(CCommon.ValidateYanZhengCode("19345678"));
            Assert.False(CCommon.ValidateYanZhengCode("1234"));
            // Sixteen digits pass; a letter among them fails.
            Assert.True(CrossPrjFuncs.ValidateDTUID("1234567890123456", null));
            Assert.False(CrossPrjFuncs.ValidateDTUID("12345678901234a6", null));
        }

        public class Row
        {
            /// <summary>
            /// ReservedIdx marks RSIDX as the key that matches objects to table rows.
            /// </summary>
            [VelriFen.Comm.ReservedIdx] public int RSIDX;
            public string Name;
        }

        [Fact]
        public void TableRowsAreFoundUpdatedAndDeleted()
        {
            var dt = new System.Data.DataTable();
            dt.Columns.Add("RSIDX", typeof(int));
            dt.Columns.Add("Name", typeof(string));
            dt.Rows.Add(1, "o'k");
            dt.Rows.Add(2, "b");
            // The apostrophe in the searched value does not break the lookup; a missing column
            // gives null instead of throwing.
            Assert.Single(CCommon.FindRowsInDT(dt, "Name", "o'k"));
            Assert.True(CCommon.ExistRow(dt, "RSIDX", 2));
            Assert.Null(CCommon.FindRowsInDT(dt, "Missing", 2));
            var dr = CCommon.CopyDataRow(dt.Rows[1]);
            dr["Name"] = "c";
            Assert.Equal(1, CCommon.UpdateDTRow(dt, dr));
            Assert.Equal("c", dt.Rows[1]["Name"]);
            // The match is made on RSIDX alone, so the differing Name does not matter.
            Assert.Same(dt.Rows[0], CCommon.FindDTRow(dt, new Row { RSIDX = 1, Name = "other" }));
            Assert.Equal(1, CCommon.DeleteDTRow(dt, new Row { RSIDX = 2 }));
            Assert.Equal(1, dt.Rows.Count);
            dt.Rows.Add(3, "d");
            // No row has RSIDX 9, and the row whose Name matches ("d") is removed.
            CCommon.DeleteDTRowNotRIdx(dt, new Row { RSIDX = 9, Name = "d" });
            Assert.Equal(new object[] { "o'k" }, dt.Rows.OfType<System.Data.DataRow>().Select(r => r["Name"]));
        }

        [Fact]
        public void ControlsAndListsAreWalkedAndBound()
        {
            using (var form = new System.Windows.Forms.Form())
            {
                var panel = new System.Windows.Forms.Panel();
                var box = new System.Windows.Forms.TextBox { Tag = "k;v" };
                var strip = new System.Windows.Forms.ToolStrip();
                var item = new System.Windows.Forms.ToolStripButton("b");
                strip.Items.Add(item);
                panel.Controls.Add(box);
                form.Controls.Add(panel);
                form.Controls.Add(strip);
                // The walk goes into nested panels and into ToolStrip items, which are not
                // controls.
                var found = CCommon.EnmuCommonUIObjsExcludeUC(form);
                Assert.Contains(box, found);
                Assert.Contains(item, found);
                // A Tag "k;v" is split at the semicolon into a key and a value.
                Assert.Equal(new[] { new KeyValuePair<string, string>("k", "v") }, CCommon.EnumTagValuePairs((object)form));
                var cmb = new System.Windows.Forms.ComboBox();
                form.Controls.Add(cmb);
                cmb.Items.Add(new KeyValuePair<int, string>(1, "one"));
                cmb.Items.Add(new KeyValuePair<int, string>(2, "two"));
                CCommon.SelectDDLWithValueForObjKeyValuePair(cmb, 2);
                Assert.Equal(1, cmb.SelectedIndex);
                CCommon.SelDDLValue(cmb, 7);
                // A value with no matching item clears the selection to -1.
                Assert.Equal(-1, cmb.SelectedIndex);
                CCommon.SelectDDLWithValueForObjValueName(cmb, "one");
                Assert.Equal(0, cmb.SelectedIndex);
                CCommon.SelectDDLWithValueForObjKeyValuePair(cmb, 7);
                Assert.Equal(-1, cmb.SelectedIndex);
                var lb = new System.Windows.Forms.ListBox();
                lb.Items.AddRange(new object[] { 1, 2 });
                Assert.Equal(2, CCommon.FindItemInListBox(lb, 2));
                Assert.True(CCommon.CmpLsCtrlLsCtrl(new List<System.Windows.Forms.Control> { box, cmb }, new List<System.Windows.Forms.Control> { box, cmb }));
                Assert.False(CCommon.CmpLsCtrlLsCtrl(new List<System.Windows.Forms.Control> { box }, new List<System.Windows.Forms.Control> { cmb }));
                var bar = new VelriFen.UCs.TrackBarEx();
                CCommon.LoadTrackBar(bar, new List<double> { 1, 2, 3 });
                CCommon.ChangeTrackbarRange(bar, 1, 0);
                Assert.Equal(1, bar.Maximum);
            }
        }
    
        [Fact]
        public void AutoStartEntryIsAddedAndRemoved()
        {
            // A unique name keeps the test clear of existing auto-start entries, and the entry is
            // removed before the test ends.
            string name = "CalcTests" + Guid.NewGuid().ToString("N");
            Assert.False(CCommon.ContainsAutoStart(name));
            CCommon.AddAutoStart(name, "prog.exe");
            Assert.True(CCommon.ContainsAutoStart(name));
            CCommon.RemoveAutoStart(name);
            Assert.False(CCommon.ContainsAutoStart(name));
        }
    }
}
