// Stand-in for AppCommonClassLibrary.AppCommonClass.CLogFileAutoPaging of the outside library
// AppCommonClassLibrary (not served by any registry). Writes time-stamped lines to
// <program folder>/log/<yyyyMMdd>_<page>.log and starts the next page once a file reaches PageBytes.
using System;
using System.IO;

namespace AppCommonClassLibrary.AppCommonClass
{
    public class CLogFileAutoPaging
    {
        public const long PageBytes = 1024 * 1024;
        static readonly object locker = new object();
        static CLogFileAutoPaging instance;
        int page = 1;
        string day;

        public static CLogFileAutoPaging GetInstance()
        {
            lock (locker)
            {
                return instance ?? (instance = new CLogFileAutoPaging());
            }
        }

        public void WriteLogWithTime(string msg)
        {
            Write(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff ") + msg);
        }

        public void Error(string msg)
        {
            WriteLogWithTime("ERROR " + msg);
        }

        void Write(string line)
        {
            lock (locker)
            {
                string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log");
                Directory.CreateDirectory(dir);
                string today = DateTime.Now.ToString("yyyyMMdd");
                if (today != day)
                {
                    day = today;
                    page = 1;
                }
                string path = Path.Combine(dir, day + "_" + page + ".log");
                while (File.Exists(path) && new FileInfo(path).Length >= PageBytes)
                {
                    page++;
                    path = Path.Combine(dir, day + "_" + page + ".log");
                }
                File.AppendAllText(path, line + Environment.NewLine);
            }
        }
    }
}
