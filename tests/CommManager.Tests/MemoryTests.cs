/*
 * Tests the memory layer: named spaces in a MemsManager read and written as bits, bytes, registers
 * and aligned values; address text parsing; lookup of named objects and UI references; and moving
 * values between a loaded config file and memory. Most tests build a fresh manager with Regs and
 * check it through its own getters. Registers are kept high byte first in each space's byte array.
 * ClosingBoxes lets a test run code that opens message boxes without blocking. The config tests
 * deserialize Data/memory.cfg next to the test binaries, and one of them sets
 * ConfigFileManager.Current, which later lookups by unit name read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.MemBase;
using VelriFen.Globals;
using VelriFen.LittleDB;
using VelriFen.LittleDB.MemDB;
using VelriFen.Xml;
using Xunit;

namespace CommManager.Tests
{
    public class MemoryTests
    {
        /// <summary>
        /// Builds four 16-unit spaces: coils and discrete inputs one byte per unit, the two
        /// register spaces two bytes per unit. AllocateMem has to run before any value is written
        /// or read, so valid register addresses are 0 to 15.
        /// </summary>
        static MemsManager Regs()
        {
            var mems = new MemsManager();
            foreach (var (name, align) in new[] { ("COIL", 1), ("DISCRETE", 1), ("HOLDTREG", 2), ("INPREG", 2) })
            {
                var space = new MemSpace { Name = name, Len = 16, Align = align };
                space.AllocateMem();
                mems.MemDic[name] = space;
            }
            return mems;
        }

        // Runs act while closing the message boxes it opens on this thread; returns how many were closed.
        internal static int ClosingBoxes(Action act)
        {
            int closed = 0;
            // A Windows Forms timer ticks on this thread's message loop, and a modal message box
            // pumps that loop, so the tick can close boxes while act is still blocked in one.
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    // Forms are matched by type name, and !InvokeRequired keeps only forms of this
                    // thread; ToList takes a snapshot because Close removes entries from OpenForms
                    // during the loop.
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && !f.InvokeRequired).ToList())
                    {
                        f.Close();
                        closed++;
                    }
                };
                timer.Start();
                act();
            }
            return closed;
        }

        [Fact]
        public void SpacesAreClearedAndCopied()
        {
            var mems = Regs();
            mems.SetUshortValue("HOLDTREG", 2, 0x1234);
            mems.SetBitValue("COIL", 5, 0, true);
            var copy = mems.MakeACoreCopy();
            // v starts at 1, so reading 0 after the reset shows that the getter wrote it.
            ushort v = 1;
            bool b = false;
            mems.ResetMem("HOLDTREG");
            Assert.True(mems.GetUshortValue("HOLDTREG", 2, ref v));
            Assert.Equal(0, v);
            // ResetMem cleared only HOLDTREG, so the coil bit set earlier is still true here.
            Assert.True(mems.GetBitValue("COIL", 5, 0, ref b) && b);
            mems.ResetMems();
            Assert.True(mems.GetBitValue("COIL", 5, 0, ref b));
            Assert.False(b);
            // The copy was taken before both resets and still holds 0x1234, so MakeACoreCopy
            // copies the data rather than sharing it.
            Assert.True(copy.GetUshortValue("HOLDTREG", 2, ref v));
            Assert.Equal(0x1234, v);
            // a manager is a dictionary key by reference
            Assert.False(copy.Equals(mems));
            var byMems = new Dictionary<MemsManager, int> { [mems] = 1, [copy] = 2 };
            Assert.Equal(1, byMems[mems]);
        }

        [Fact]
        public void EachWidthRoundTrips()
        {
            var mems = Regs();
            mems.SetUshortValues("HOLDTREG", 0, new ushort[] { 0x1234, 0xABCD });
            // Register 0 holds 0x1234 as bytes 12 34, which shows registers are stored high byte
            // first.
            Assert.Equal(new byte[] { 0x12, 0x34, 0xAB, 0xCD }, mems.GetByteValues("HOLDTREG", 0, 0, 4));
            // The third argument is a byte offset: register 0 plus 2 bytes lands on register 1,
            // 0xABCD.
            Assert.Equal(new ushort[] { 0xABCD }, mems.GetUshortValues("HOLDTREG", 0, 2, 1));
            // Byte 1 of register 4 is its low byte, so the register reads back as 0x7F.
            mems.SetByteValue("HOLDTREG", 4, 1, 0x7F);
            Assert.Equal(0x7FUL, mems.GetAlignmentValues("HOLDTREG", 4, 1)[0]);
            mems.SetAlignmentValues("HOLDTREG", 5, new ulong[] { 0x0102, 0xFFFF });
            Assert.Equal(new ushort[] { 0x0102, 0xFFFF }, mems.GetUshortValues("HOLDTREG", 5, 2));
            // bit 0 is the low bit of a register; bit 17 is bit 1 of the next one
            mems.SetBitValues("HOLDTREG", 8, 0, new[] { true, false, true });
            mems.SetBitValue("HOLDTREG", 8, 17, true);
            // Bits 0 and 2 of register 8 give 1 + 4 = 5, and bit 17 is bit 1 of register 9, giving
            // 2.
            Assert.Equal(new ushort[] { 5, 2 }, mems.GetUshortValues("HOLDTREG", 8, 2));
            // Four bits starting at bit 4 take 0xA, so the register reads 0xA << 4 = 0xA0.
            mems.SetBitLenValue("HOLDTREG", 10, 4, 4, 0xA);
            Assert.Equal(new ushort[] { 0xA0 }, mems.GetUshortValues("HOLDTREG", 10, 1));
            // The text form is bit 4, length 4, of register 10, so the read puts the 4-bit field
            // 0xA into addrValue.
            var field = new MemAddress("HOLDTREGR10:R:4:4");
            Assert.True(mems.GetAlignmentOrBitLenValue(field));
            Assert.Equal(0xAUL, field.addrValue.u64);
            // An address built from type and number has no bit part, so the set and get move a
            // whole 16-bit register.
            var reg = new MemAddress(MemAddress.AddressType.INPREG, 3);
            mems.SetAlignmentOrBitLenValue(reg, 500);
            Assert.True(mems.GetUshortValue(reg));
            Assert.Equal(500, reg.addrValue.u16);
            Assert.Equal(new ulong[] { 0x0102, 0xFFFF }, mems.GetAlignmentValues(new MemAddress("HOLDTREGR5:R:2")));
        }

        [Fact]
        public void OutsideASpaceOrAgainstItsFlagsIsRefused()
        {
            var mems = Regs();
            ushort v = 0;
            // Address 16 is one past the last register, so the read returns false.
            Assert.False(mems.GetUshortValue("HOLDTREG", 16, ref v));
            // Two bits starting at bit 7 of the last coil byte would run past the space, so the
            // result is null.
            Assert.Null(mems.GetBitValues("COIL", 15, 7, 2));
            Assert.Null(mems.GetUshortValues("NOPE", 0, 1));
            Assert.Null(mems["NOPE"]);
            // A negative address is ignored and does not throw.
            mems.SetUshortValue("HOLDTREG", -1, 7);
            var regs = mems["HOLDTREG"];
            // The read, write and valid flags are kept per register, one list each.
            regs.lsRead[4] = false;
            regs.lsWrite[6] = false;
            regs.lsValid[7] = false;
            mems.SetUshortValue("HOLDTREG", 4, 9);
            mems.SetUshortValue("HOLDTREG", 6, 9);
            // Register 4 may not be read but may still be written, and its low byte at mem[9]
            // takes 9; register 6 refuses the write, so mem[13] stays 0.
            Assert.Equal(9, regs.mem[9]);
            Assert.Equal(0, regs.mem[13]);
            // A block read that touches the unreadable register 4 fails as a whole.
            Assert.Null(mems.GetUshortValues("HOLDTREG", 3, 2));
            // Seven registers from 0 stop just short of register 7, which is the only one marked
            // invalid.
            Assert.True(mems.IsValid("HOLDTREG", 0, 7));
            Assert.False(mems.IsValid("HOLDTREG", 7));
        }

        [Fact]
        public void AddressTextRoundTrips()
        {
            // The form is space name, "R", address, ":R", then an optional length, or a bit
            // address followed by a length.
            foreach (var text in new[] { "HOLDTREGR100:R", "HR7:R:4", "COILR3:R:5:2" })
            {
                Assert.Equal(text, new MemAddress(text).ToString());
                Assert.Equal(text, new MemAddress(text).MakeACopy().ToString());
            }
            var bit = new MemAddress("COILR3:R:5:2");
            Assert.Equal(("COIL", 3, 5, 2, MemAddress.AddressType.BitAlignment), (bit.MemName, bit.Addr, bit.BitAddr, bit.Len, bit.AddrType));
            Assert.Equal("INPREGR12:R", new MemAddress(MemAddress.AddressType.INPREG, 12).ToString());
            // The single field after ":R" in "HR7:R:4" sets Range to 4.
            Assert.Equal(4u, new MemAddress("HR7:R:4").Range);
        }

        [Fact]
        public void BadAddressTextIsReported()
        {
            MemAddress noColon = null, noR = null;
            // A missing colon and a second field other than R each open one message box instead of
            // throwing, which gives two closed boxes.
            Assert.Equal(2, ClosingBoxes(() => { noColon = new MemAddress("HR100"); noR = new MemAddress("HR100:X:4"); }));
            Assert.Null(noColon.MemName);
            Assert.Equal(0, noR.Len);
            // A non-numeric address throws FormatException instead of opening a box.
            Assert.Throws<FormatException>(() => new MemAddress("HRx:R"));
        }

        [Fact]
        public void NamedObjectsAreFoundByPath()
        {
            var mems = new MemsManager();
            var main = new object();
            var appCfg = new SimpleCfgFile { FilePath = "app.cfg" };
            mems.SetMem("MainForm", main);
            // "MainForm.Log" is stored as its own name, while "AppCfg.FilePath" below is found by
            // reading the FilePath member of the stored AppCfg object.
            mems.SetMem("MainForm.Log", "log");
            mems.SetMem("AppCfg", appCfg);
            Assert.Same(main, (object)mems.MainForm);
            Assert.Equal("log", (string)mems.GetMem("MainForm.Log"));
            Assert.Equal("app.cfg", (string)mems.GetMem("AppCfg.FilePath"));
            // An unknown root name or an unknown member both give null, not an exception.
            Assert.Null((object)mems.GetMem("Nobody.Log"));
            Assert.Null((object)mems.GetMem("AppCfg.NoSuchMember"));

            var addr = new MemAddress("HOLDTREGR7:R");
            var ctrlDic = new Hashtable { ["memAddress"] = addr, ["instanceName"] = "axis.speed" };
            mems.dicUIRef[new Label()] = ctrlDic;
            // The lookup matches on space and address even though this address adds a length, and
            // it returns a copy of the control's table, not the table itself.
            var copy = mems.dicUIRef.GetCopy(new MemAddress("HOLDTREGR7:R:2"));
            Assert.NotSame(ctrlDic, copy);
            Assert.Equal("axis.speed", copy["instanceName"]);
            Assert.Null(mems.dicUIRef.GetCopy(new MemAddress("INPREGR7:R")));
            // a range 5..7 of HOLDTREG walked as ControllerBase does: element 2 is register 7
            var range = new MemRange("HOLDTREG", 5, 7);
            // The assertion shows three elements, so End lies one past the last register and i
            // runs 5, 6, 7; only 7 has a control.
            var found = Enumerable.Range(range.Start, range.End - range.Start)
                .Select(i => mems.dicUIRef.GetCopy(new MemSpell { Addr = range.Addr.Addr, Ele = (ushort)i })).ToList();
            Assert.Equal(new[] { false, false, true }, found.Select(h => h != null));
            Assert.True(range.Contains("HOLDTREG", 7));
            Assert.False(range.Contains("INPREG", 6));
        }

        static ConfigFile LoadCfg()
        {
            // Each call deserializes a fresh object, so one test's changes do not reach another.
            return (ConfigFile)XmlSerialUnserial.DeXmlSerialization(typeof(ConfigFile), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "memory.cfg"));
        }

        [Fact]
        public void CfgGoesToMemoryScaledAndClampedAndBack()
        {
            var cfg = LoadCfg();
            // GetUnitFrmUIRef below takes no config argument and finds "Ubat" through this current
            // config.
            ConfigFileManager.Current = cfg;
            var mems = new MemsManager();
            mems.MemDic["HOLDTREG"] = new MemSpace { Name = "HOLDTREG", Len = 2, Align = 2 };
            mems["HOLDTREG"].AllocateMem();
            mems.SetUshortValue("HOLDTREG", 1, 77);
            // The same manager comes back, with HOLDTREG grown from 2 to 4 registers and INPREG
            // and COIL added, and the 77 already written survives the resize.
            Assert.Same(mems, MemAndCfgFileInteract.ExactMemsDependingCfg(cfg, mems));
            Assert.Equal((4, 2, 1), (mems["HOLDTREG"].Len, mems["INPREG"].Len, mems["COIL"].Align));
            ushort v = 0;
            Assert.True(mems.GetUshortValue("HOLDTREG", 1, ref v));
            Assert.Equal(77, v);

            MemAndCfgFileInteract.Cfg2Mem(cfg, mems);
            mems.GetUshortValue("HOLDTREG", 3, ref v);
            Assert.Equal(600, v);
            mems.GetUshortValue("INPREG", 1, ref v);
            // The unit's value -123 is stored as its 16-bit two's complement.
            Assert.Equal(unchecked((ushort)-123), v);
            mems.SetUshortValue("HOLDTREG", 3, 245);
            MemAndCfgFileInteract.Mem2Cfg(cfg, mems);
            // Register 3 holds 245, and the text becomes "24.5"; likewise -123 became "-12.3", a
            // factor of ten between memory and text.
            Assert.Equal("24.5", MemAndCfgFileInteract.GetUnitFrmUIRef("Ubat").ValueStr);
            Assert.Equal("-12.3", cfg.Pages[0].Units[1].ValueStr);

            var run = MemAndCfgFileInteract.GetMemUnit(new Hashtable { ["memAddress"] = new MemAddress("COILR9:R") }, mems);
            Assert.Equal(1.0, MemAndCfgFileInteract.GetMemUnitValue(mems, run));
            Assert.Equal(1UL, MemAndCfgFileInteract.GetSaveMemUnitValue(mems, run, 5));
            // COIL 8 has no config unit, and a table without "memAddress" gives null as well.
            Assert.Null(MemAndCfgFileInteract.GetMemUnit(new Hashtable { ["memAddress"] = new MemAddress("COILR8:R") }, mems));
            Assert.Null(MemAndCfgFileInteract.GetMemUnit(new Hashtable(), mems));
            Assert.Null(MemAndCfgFileInteract.GetUnitFrmUIRef("Nope"));
        }

        [Fact]
        public void CfgCopyLeavesTheSourceAlone()
        {
            var cfg = LoadCfg();
            cfg.DynamicData = new DynamicDataSer { DynamicValue = new[] { 1.0 }, DynamicValidate = new byte[] { 1 } };
            var copy = (ConfigFile)cfg.MakeACopy();
            // Equals compares content, since the fresh copy equals its source.
            Assert.True(cfg.Equals(copy));
            copy.DynamicData.DynamicValue[0] = 2;
            copy.Pages[0].Units[0].Offset = 50;
            Assert.Equal(1.0, cfg.DynamicData.DynamicValue[0]);
            // The changes made to the copy's array and unit leave the source as it was, so
            // MakeACopy copies them deeply.
            Assert.Equal(3, cfg.Pages[0].Units[0].Offset);
            Assert.False(cfg.Equals(copy));
        }

        [Fact]
        public void UnitOneLineFormReadsAllTenFields()
        {
            var unit = new MemUnit();
            // Ten space-separated fields in one line, which here include address 100, space
            // HOLDTREG, the permission, a maximum of 4294967295 that needs a long, and the name
            // Ubat; the trailing space is accepted.
            unit.Lstr2Object(new List<string> { "100 HOLDTREG V READANDWRITE -5 4294967295 0 6553.5 0.1 Ubat " });
            Assert.Equal((4294967295L, "Ubat", RWPermission.READANDWRITE), (unit.Max, unit.sign, unit.RWRight));
            var again = new MemUnit();
            again.Lstr2Object(unit.Object2Lstr());
            // Writing, reading and writing again gives the same lines, so no field is lost in the
            // round trip.
            Assert.Equal(unit.Object2Lstr(), again.Object2Lstr());
            Assert.Equal("HOLDTREGR100:R", unit.ToMemAddr().ToString());
        }

        [Fact]
        public void AddressValueRecordGoesThroughXml()
        {
            var unit = new MemAddrCfgUnit { AddrStr = "HOLDTREGR3:R", ValueStr = "24.5" };
            string path = Path.GetTempFileName();
            // The record makes a round trip through a temporary XML file, which is deleted before
            // the checks.
            XmlSerialUnserial.XmlSerialization(unit, path);
            var back = XmlSerialUnserial.DeXmlSerialization(typeof(MemAddrCfgUnit), path);
            File.Delete(path);
            Assert.Equal(unit, back);
            // Equality compares values: changing only ValueStr makes the records unequal.
            Assert.NotEqual(unit, new MemAddrCfgUnit { AddrStr = "HOLDTREGR3:R", ValueStr = "0" });
        }
    }
}
