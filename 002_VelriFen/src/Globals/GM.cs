using System.Diagnostics;

namespace VelriFen.Globals
{
    /// <summary>
    /// 全局帮助方法
    /// </summary>
    public static partial class GM
    {
        /// <summary>
        /// 输出一行调试信息
        /// </summary>
        public static void WriteLine(string msg)
        {
            Trace.WriteLine(msg);
        }
    }
}
