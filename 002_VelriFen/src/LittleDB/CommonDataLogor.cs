using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;
using VelriFen.Globals;
using AppCommonClassLibrary.Crypto;

namespace VelriFen.LittleDB
{
    /// <summary>
    /// Groups recorded values into buckets keyed by each bucket's start time. lsTmp lists the same
    /// keys in ascending order, and a 1-second timer moves the oldest 1000 buckets into numbered
    /// .dat files.
    /// </summary>
    public class CommonDataLogor: DbBase
    {
        public List<DateTime> lsTmp; //used to store all the DateTime
        protected int itemOrdinal;
        protected object objLock;
        protected Dictionary<DateTime, List<Double>> hisDatas = new Dictionary<DateTime, List<Double>>();

        protected override IDataItem CreateDataItem(string type)
        {
            return base.CreateDataItem(type);
        }

        public DataItems.DataItemHeader Header { get; set; }
        public DateTime CurTime { get; set; }
        protected int length;
        /// <summary>
        /// If nothing is loaded, a new header stamped with the current UTC time is used, so CurTime
        /// starts at now.
        /// </summary>
        public void PlaybackStart(string filePath, bool bEncrypt)//set filePath as "" if you want to generate a test data file
        {
            itemOrdinal = 1;
            length = 1;

            IDataItem ii = LoadFile<DataItems.DataItemHeader>(filePath, bEncrypt, itemOrdinal);

            if (ii == null)
            {
                ii = new DataItems.DataItemHeader();
                ii.TimeStamp = DateTime.UtcNow.ToString();
            }

            Header = ii as DataItems.DataItemHeader;
            CurTime = Header.TimeStamp.CvtToDateTime();

            return;
        }
        /// <summary>
        /// Returns a boxed DateTime. Keys are taken newest first, and the result is the first one
        /// whose offset from the newest key, rounded to whole seconds, lands no later than CurTime
        /// plus seconds. With no data it returns DateTime.MinValue.
        /// </summary>
        public object TimeSpan2CurTime(int seconds = 250)
        {
            fileOrdinal = 1;
            var bb = from _kv in (from _kv in hisDatas.Cast<KeyValuePair<DateTime, List<Double>>>() 
                                  orderby (_kv.Key) descending 
                                  where true 
                                  select _kv).Cast<KeyValuePair<DateTime, List<Double>>>() 
                     select _kv.Key;

            int ii = (int)Math.Round((Header.TimeStamp.CvtToDateTime()-CurTime).TotalSeconds);
            return bb.FirstOrDefault(x => bb.First().AddSeconds((int)Math.Round((x - bb.First()).TotalSeconds)) <= CurTime.AddSeconds(seconds));
        }

        public void PlaybackStop()
        {
            if(lsTmp != null)
                lsTmp.Clear();
        }

        [System.Xml.Serialization.XmlIgnore]
        public Dictionary<DateTime, List<double>> HisDatas { get => hisDatas; set => hisDatas = value; }

        protected object dicLock = new object();

        protected int fileOrdinal;
        protected Timer tFlush;
        protected string tmpPath;
        private void tFlush_Tick(object sender, EventArgs e)
        {
            // This is a cheap check outside the lock; the count is checked again against hisDatas
            // inside it.
            if (lsTmp.Count < 1000)
                return;

            lock(dicLock)
            { 
                var bb = from _kv in (from _kv in hisDatas.Cast<KeyValuePair<DateTime, List<Double>>>() orderby (_kv.Key) ascending where true select _kv).Cast<KeyValuePair<DateTime, List<Double>>>() select _kv.Key;

                if (bb.Count() < 1000)
                    return;

                // The oldest 1000 bucket keys go into one file. ToList fixes them before the removal
                // below, so lsTmp loses exactly the keys that hisDatas loses.
                var tt = bb.Take(1000).ToList();
                var dd = from _kv in (from _kv in hisDatas.Cast<KeyValuePair<DateTime, List<Double>>>() where true select _kv).Cast<KeyValuePair<DateTime, List<Double>>>() where true where tt.Contains(_kv.Key) select _kv;

                var dic = new Dictionary<DateTime, List<double>>(dd.ToDictionary(x => x.Key, x => x.Value));
                try
                {
                    // 50*1024*2 is 102400. RecordStart sets length to 1, so this flag stays false
                    // unless length grows.
                    SaveCompObj(dic, tmpPath + fileOrdinal.ToString() + ".dat", length > 50*1024 * 2);
                    // The ordinal advances and the buckets leave memory only after the save
                    // returns, so a throwing save leaves them for the next tick.
                    fileOrdinal++;
                    hisDatas.RemoveAll(_k => tt.Contains(_k));

                    // lsTmp holds keys in ascending order, matching the sorted batch, so dropping
                    // its first entries removes those same keys.
                    lsTmp.RemoveRange(0, tt.Count());
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            return;

        }
        /// <summary>
        /// another thread wanted to record io data to a temp file
        /// </summary>
        /// <param name="header"></param>
        public void RecordStart(IDataItem header)
        {
            fileOrdinal = 1;
            length = 1;

            // A Windows Forms timer raises Tick on the thread that runs the message loop, so
            // RecordStart must run on a UI thread, and ticks never overlap.
            tFlush = new Timer() { Interval = 1000 };
            tFlush.Tick += tFlush_Tick;
            tFlush.Start();

            lsTmp = new List<DateTime>();

            if (Directory.GetCurrentDirectory().EndsWith("Debug"))
            {
                if (Directory.GetCurrentDirectory().Substring(0, 3) == @"J:\")
                    tmpPath = @"J:\pTmps\";
                else
                    tmpPath = @"d:\pTmps\";

            }
            else
                tmpPath = @"c:\pTmps\";
            // A folder whose drive is missing here (on Linux none of them has one) gives way to the next
            // one, and after c:\ to the temp folder.
            string[] tmpDirs = { @"J:\pTmps\", @"d:\pTmps\", @"c:\pTmps\" };
            tmpPath = tmpDirs.Skip(Array.IndexOf(tmpDirs, tmpPath)).FirstOrDefault(d => Directory.Exists(Path.GetPathRoot(d)))
                ?? Path.Combine(Path.GetTempPath(), "pTmps") + Path.DirectorySeparatorChar;

            // Any files left from an earlier recording are deleted here.
            if (Directory.Exists(tmpPath))
                Directory.Delete(tmpPath, true);

            Directory.CreateDirectory(tmpPath);

            // Any nonzero result from FromStream is treated as failure.
            if(header.FromStream("", true) != 0)
                throw new Exception();
            
        }
        /// <summary>
        /// at this point, the record method should be able to serialize the data item
        /// </summary>
        /// <param name="item"></param>
        public void RecordItem(IDataItem item)
        {
            itemOrdinal++;

            string key = item.TimeStamp;
            // CurTime is the start of the open bucket, and a new bucket opens only when an item is
            // more than two minutes past it. With a bucket at 10:00:00, an item at 10:02:00 still
            // joins it, while one at 10:02:01 opens a bucket at 10:02:01. Earlier timestamps join
            // the open bucket.
            if (CurTime == DateTime.MinValue)
                CurTime = key.CvtToDateTime();
            else
                if (key.CvtToDateTime() - CurTime > new TimeSpan(0, 2, 0))
                    CurTime = key.CvtToDateTime();

            lock (dicLock)
            {
                try
                {
                    // Since CurTime only moves forward, each key is appended once and lsTmp stays
                    // ascending.
                    if (!lsTmp.Any( x=> x == CurTime))
                        lsTmp.Add(CurTime);

                    if (!hisDatas.ContainsKey(CurTime))
                        hisDatas.Add(CurTime, new List<Double>());

                    hisDatas[CurTime].Add(item.DATTO);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }


        public void FlushRestItem()
        {
            if (hisDatas.Count >0)
            {
                try
                {
                    // The remainder is written under the current ordinal, the one after the last
                    // timer batch.
                    SaveCompObj(hisDatas, tmpPath + fileOrdinal.ToString() + ".dat", length > 50 * 1024 * 2);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        public void RecordStop()
        {
            // The timer is stopped first so no tick writes a batch after the remainder file.
            tFlush.Tick -= tFlush_Tick;
            tFlush.Stop();
            tFlush.Dispose(); tFlush = null;

            FlushRestItem();
        }

    }
}
