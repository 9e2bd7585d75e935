/*
 * Gives the program directory, always with exactly one trailing separator.
 */
using System;
using System.IO;

namespace VelriFen.Comm
{
    public static class AppCommon
    {
        /// <summary>
        /// 程序所在目录，以分隔符结尾
        /// </summary>
        public static string AppCommonFolder
        {
            // TrimEnd removes every trailing separator before one is added back, so "/opt/app" and
            // "/opt/app//" both give "/opt/app/".
            get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar; }
        }
    }
}
