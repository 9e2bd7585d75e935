/*
 * Wraps a thread sleep for workflow code that pauses between steps.
 */
using System.Threading;

namespace VelriFen.WorkFlow
{
    public static class CommonFunc
    {
        /// <summary>
        /// 让当前工作线程休眠ms毫秒
        /// </summary>
        public static void ProcessSleep(int ms)
        {
            Thread.Sleep(ms);
        }
    }
}
