/*
 * Writes to the shared CLogFileAutoPaging instance only when the setup flag allows it. AppCfgFile
 * must be assigned before InitialEnvironment, which fetches the log instance and reads "writeLog"
 * from section "setup" with default "0". Only the exact text "1" turns logging on, and before
 * InitialEnvironment every write is skipped.
 */
namespace VelriFen.Globals
{
    public class LogFileWraper
    {
        protected AppCommonClassLibrary.AppCommonClass.CLogFileAutoPaging logFile;
        public AppCommonClassLibrary.AppCommonClass.CLogFileAutoPaging LogFile
        {
            get { return logFile; }
            set { logFile = value; }
        }
        protected bool bWriteLog;
        protected SimpleCfgFile appCfgFile;
        public SimpleCfgFile AppCfgFile
        {
            get { return appCfgFile; }
            set { appCfgFile = value; }
        }
        public void InitialEnvironment()
        {
            logFile = AppCommonClassLibrary.AppCommonClass.CLogFileAutoPaging.GetInstance();
            // Any other text, such as "true" or "yes", leaves logging off.
            if ((appCfgFile.ReadString("setup", "writeLog", "0").Equals("1")))
            {
                bWriteLog = true;
            }
            else
            {
                bWriteLog = false;
            }
        }
        /// <summary>
        /// Behaves exactly like WriteLogWithTime: both write with a time stamp when logging is on.
        /// </summary>
        public void WirteLog(string strMsg)
        {
            if (bWriteLog)
            {
                logFile.WriteLogWithTime(strMsg);
            }
        }
        public void WriteLogWithTime(string strMsg)
        {
            if (bWriteLog)
            {
                logFile.WriteLogWithTime(strMsg);
            }
        }
    }
}
