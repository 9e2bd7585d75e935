// Stand-in for AppCommonClassLibrary.AppCommonClass.Log of the outside library AppCommonClassLibrary
// (not served by any registry): writes into the shared paging log file.
namespace AppCommonClassLibrary.AppCommonClass
{
    public static class Log
    {
        public static void Info(string msg)
        {
            CLogFileAutoPaging.GetInstance().WriteLogWithTime("INFO " + msg);
        }

        public static void Error(string msg)
        {
            CLogFileAutoPaging.GetInstance().Error(msg);
        }
    }
}
