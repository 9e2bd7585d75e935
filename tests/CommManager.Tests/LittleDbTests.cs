/*
 * Round-trips the LittleDB stores through files in a temp folder: the keyed item database, the
 * memory config file, the list database with its importer, and the data recorder's time buckets
 * and their playback. xUnit makes a new instance for every test, so each test gets its own folder
 * from the constructor and loses it in Dispose. Several tests check appends through one object and
 * then Flush another object on the same file, to show what actually reached the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using VelriFen.LittleDB;
using VelriFen.LittleDB.DataBases;
using VelriFen.LittleDB.DataItems;
using VelriFen.LittleDB.MemDB;
using VelriFen.Xml;
using Xunit;

namespace CommManager.Tests
{
    public class LittleDbTests : IDisposable
    {
        /// <summary>
        /// A GUID makes the folder unique for each test instance.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "littledb-" + Guid.NewGuid());

        public LittleDbTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { Directory.Delete(dir, true); }

        string PathOf(string name) { return Path.Combine(dir, name); }

        [Fact]
        public void ItemDbGoesThroughAFile()
        {
            string path = PathOf("items.ui.ref");
            var db = new DbBase(false);
            // Each item is stored under its InsName. Reading a key back gives the item's value
            // list, such as "24.5" followed by "Ubat".
            db.AppendItem(path, false, new DataItemString { Str = "24.5", InsName = "Ubat" });
            db.AppendItem(path, false, new DataItemLsStr(new[] { "1", "2" }) { InsName = "ls" });

            var back = new DbBase();
            Assert.True(back.Open(path, false));
            Assert.Equal(new List<string> { "24.5", "Ubat" }, back["Ubat"]);
            Assert.Equal(new List<string> { "1", "2" }, back["ls"]);
            // Equals compares contents: a database read from the file equals the one that wrote
            // it.
            Assert.True(back.Equals(db));

            back["Ubat"] = new List<string> { "12", "Ubat" };
            Assert.False(back.Equals(db));
            // OverWriteJustCnt copies back's contents into db, so the two are equal again.
            db.OverWriteJustCnt(back);
            Assert.True(db.Equals(back));

            // another db with one more key: only that key is appended to the file
            var more = new DbBase(false);
            more.AppendItem(PathOf("other"), false, new DataItemString { Str = "x", InsName = "new" });
            // Only "new" is missing from items.ui.ref, so only "new" is appended there.
            more.AppendRestItem(path, false);
            // After Flush, back reflects the file: the keys in file order, and Ubat at its stored
            // 24.5 rather than the 12 set in memory.
            back.Flush();
            Assert.Equal(new[] { "Ubat", "ls", "new" }, back.Keys.Cast<string>());
            Assert.Equal(new List<string> { "24.5", "Ubat" }, back["Ubat"]);

            // Only items.ui.ref is returned from the folder, not the file named "other". It now
            // contains the appended key.
            var refs = MemAndCfgFileInteract.GetUIRefFromDir(dir);
            Assert.Single(refs);
            Assert.True(refs[0].Contains("new"));
        }

        [Fact]
        public void ConfigFileKeepsItsPagesThroughSaveAndOpen()
        {
            // The memory config from the Data folder must come back equal after a save and reopen,
            // ModuleType included.
            var cfg = (ConfigFile)XmlSerialUnserial.DeXmlSerialization(typeof(ConfigFile), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "memory.cfg"));
            cfg.Save(PathOf("copy.cfg"), false);
            var back = new ConfigFile();
            Assert.True(back.Open(PathOf("copy.cfg"), false));
            Assert.True(back.Equals(cfg));
            Assert.Equal("LXC7xxx", back.ModuleType);
        }

        [Fact]
        public void MissingFileUnknownItemAndEncryptionAreRefused()
        {
            var db = new DbBase(false);
            // A missing file fails to open and leaves the database empty. Reading an unknown key
            // gives null.
            Assert.False(db.Open(PathOf("none"), false));
            Assert.Null(db["none"]);
            // Setting an unknown key raises exactly one message box and does not add the key.
            Assert.Equal(1, MemoryTests.ClosingBoxes(() => db["none"] = new List<string> { "x" }));
            Assert.False(db.Contains("none"));
            // Saving with encryption is refused with NotSupportedException, and loading a missing
            // file gives null.
            Assert.Throws<NotSupportedException>(() => db.Save(PathOf("enc"), true));
            Assert.Null(db.LoadFile<DataItemHeader>(PathOf("none"), false, 1));
        }

        [Fact]
        public void ListsAreExportedAndImported()
        {
            string path = PathOf("list.xml");
            var list = new DBListBase(false);
            list.dic.Add(new DataItemLsStr(new[] { "a", "b" }));
            list.dic.Add(new DataItemString { Str = "x", InsName = "k" });
            list.Save(path, false);

            var imp = new ImExporterDb();
            Assert.True(imp.Open(path, false));
            // On import every item becomes a DataItemLsStr: the string item comes back as the list
            // "x", "k".
            Assert.All(imp.dic, item => Assert.IsType<DataItemLsStr>(item));
            Assert.Equal(new List<string> { "x", "k" }, imp.dic[1].Value);
            Assert.True(imp.Equals(list));

            // The appended item goes to the file only, so the in-memory count stays at 2.
            imp.AppendItem(path, false, new DataItemLsStr(new[] { "c" }), false);
            Assert.Equal(2, imp.dic.Count);
            list.dic.Add(new DataItemLsStr(new[] { "c2" }));
            list.dic.Add(new DataItemLsStr(new[] { "d" }));
            // The file now holds a, x, c. Only list items past that count are appended, so d goes
            // in and c2, third in the list, does not. The Flush then reads a, x, c, d.
            list.AppendRestItem(path, false);
            imp.Flush();
            Assert.Equal(new[] { "a", "x", "c", "d" }, imp.dic.Select(i => ((List<string>)i.Value)[0]));
            Assert.True(imp.FileLen > 0);

            var copy = (DBListBase)imp.MakeACopy();
            // The copy takes c2 in third place while imp keeps c, so MakeACopy gives items of its
            // own.
            copy.OverWriteJustCnt(list);
            Assert.Equal(new List<string> { "c2" }, copy.dic[2].Value);
            Assert.Equal(new List<string> { "c" }, imp.dic[2].Value);
            // The overwrite with the encryption flag leaves the importer marked as encrypted.
            imp.OverWriteJustCnt(PathOf("enc"), true);
            Assert.True(imp.BEncrypt);
        }

        [Fact]
        public void RecorderKeepsValuesInTimeBucketsAndPlaysThemBack()
        {
            var start = new DateTime(2024, 5, 1, 10, 0, 0);
            var logger = new CommonDataLogor();
            Application.DoEvents(); // gives this thread its message queue, so the recorder's timer attaches to it
            logger.RecordStart(new DataItemHeader());
            // 1001 buckets: items more than two minutes apart open a new bucket
            for (int i = 0; i <= 1000; i++)
            {
                // The pairs fall at 3i and 3i + 1 minutes. Each pair shares a bucket, so the
                // bucket at minute 15 (i = 5) holds 5 and −5.
                logger.RecordItem(new DataItemString { TimeStamp = start.AddMinutes(3 * i).ToString(), DATTO = i });
                logger.RecordItem(new DataItemString { TimeStamp = start.AddMinutes(3 * i + 1).ToString(), DATTO = -i });
            }
            Assert.Equal(new List<double> { 5, -5 }, logger.HisDatas[start.AddMinutes(15)]);
            // The bucket times are kept in ascending order.
            Assert.Equal(logger.lsTmp.OrderBy(t => t), logger.lsTmp);

            // the one-second timer moves the oldest 1000 buckets into 1.dat
            string tmp = Path.Combine(Path.GetTempPath(), "pTmps");
            // Pumps messages for up to four seconds (40 × 100 ms) so that the recorder's timer can
            // fire. Only the last bucket, at minute 3000, stays in memory.
            for (int n = 0; n < 40 && logger.HisDatas.Count > 1; n++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(100);
            }
            Assert.Equal(new[] { start.AddMinutes(3000) }, logger.lsTmp);
            Assert.Equal(logger.lsTmp, logger.HisDatas.Keys);
            logger.RecordStop();
            // Both 1.dat and 2.dat must exist in the pTmps folder under the temp path once
            // recording stops.
            Assert.True(File.Exists(Path.Combine(tmp, "1.dat")) && File.Exists(Path.Combine(tmp, "2.dat")));

            // play back from a header file written through the recorder's own object files
            string header = Path.Combine(dir, "header.dat");
            logger.SaveCompObj(new DataItemHeader { TimeStamp = start.AddMinutes(2990).ToString() }, header, true);
            logger.PlaybackStart(header, false);
            Assert.Equal(start.AddMinutes(2990), logger.CurTime);
            // An offset of 600 from the header time at minute 2990 lands on the bucket at minute
            // 3000, while an offset of 60 gives DateTime.MinValue.
            Assert.Equal(start.AddMinutes(3000), logger.TimeSpan2CurTime(600));
            Assert.Equal(DateTime.MinValue, logger.TimeSpan2CurTime(60));
            logger.PlaybackStop();
            // Stopping playback empties the list of bucket times.
            Assert.Empty(logger.lsTmp);
        }

        [Fact]
        public void PlaybackFindsTheNewestBucketAtOrBeforeTheAskedTime()
        {
            var start = new DateTime(2024, 5, 1, 10, 0, 0);
            var logger = new CommonDataLogor();
            Application.DoEvents();
            logger.RecordStart(new DataItemHeader());
            foreach (int m in new[] { 0, 3, 7 })
                logger.RecordItem(new DataItemString { TimeStamp = start.AddMinutes(m).ToString(), DATTO = m });
            logger.RecordStop();
            string header = Path.Combine(dir, "header.dat");
            logger.SaveCompObj(new DataItemHeader { TimeStamp = start.ToString() }, header, true);
            logger.PlaybackStart(header, false);
            // The offsets act as seconds past the header time. 250 s is 4 min 10 s, whose newest
            // bucket at or before is at minute 3. 500 s is 8 min 20 s, giving minute 7. 0 gives
            // the start.
            Assert.Equal(start, logger.TimeSpan2CurTime(0));
            Assert.Equal(start.AddMinutes(3), logger.TimeSpan2CurTime(250));
            Assert.Equal(start.AddMinutes(7), logger.TimeSpan2CurTime(500));
        }
    }
}
