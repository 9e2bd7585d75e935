/*
 * Finds running processes whose loaded modules include an executable of a given name in the
 * current working directory, and can kill them. Both methods strip the extension, then build the
 * full path by combining Environment.CurrentDirectory with the name plus .exe. They then walk
 * every process's module list looking for an exact path match. Processes whose module list cannot
 * be read are skipped.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace VelriFen.Globals
{
    public class ProcessOp
    {
        /// <summary>
        /// 检测当前目录下的某个进程是否正在运行
        /// </summary>
        /// <param name="pProcessName">进程名</param>
        /// <param name="bContainExtension">进程名是否包含扩展名</param>
        /// <returns>存在，返回true;不存在，返回false</returns>
        public static bool DetectProcess(string pProcessName, bool bContainExtension = true)
        {
            string processTag;
            string processName;


            if (!bContainExtension)
            {
                processName = pProcessName;
            }
            else
            {
                // Only the text after the last dot is cut: "tool.exe" gives "tool", "a.b.exe"
                // gives "a.b", and a name with no dot is kept whole. ".exe" is always appended
                // afterwards, so any other extension is replaced by it.
                int nLen = pProcessName.LastIndexOf('.');
                if (nLen >=0 )
                {

                    processName = pProcessName.Substring(0, nLen);
                }
                else
                {
                    processName = pProcessName;
                }
            }


            bool bAlreadyStart = false;
            Process[] processes;
            string CurrentDir;
            try
            {
                processes = Process.GetProcesses();
                CurrentDir = Environment.CurrentDirectory;
                // Uses the working directory, not the executable's folder, so the result depends
                // on where the calling process was started.
                processTag = Path.Combine(CurrentDir, processName + ".exe");
            }
            catch (Exception ex)
            {
                throw ex;
            }


            try
            {

                for (int i = 0; i < processes.Length; i++)
                {

                    ProcessModuleCollection mos;
                    // Reading Modules throws for processes the caller cannot inspect or that have
                    // exited. Those processes are skipped, and the scan continues.
                    try
                    {
                        mos = processes[i].Modules;
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    for (int j = 0; j < mos.Count; j++)
                    {
                        // string.Equals is ordinal and case-sensitive, so the module path must
                        // match the built path letter for letter.
                        if (mos[j].FileName.Equals(processTag))
                        {

                            bAlreadyStart = true;
                            // Leaves only the module loop; the outer loop keeps scanning other
                            // processes, which cannot change the result back to false.
                            break;
                        }

                    }

                }

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return bAlreadyStart;
        }

        /// <summary>
        /// 指定进程名，关闭当前目录下的该进程
        /// </summary>
        /// <param name="pProcessName">进程名</param>
        /// <param name="bContainExtension">进程名是否包含扩展名</param>
        /// <returns>成功，返回true;失败，返回false</returns>
        public static bool KillProcess(string pProcessName, bool bContainExtension = true)
        {
            bool bClosed = false;
            string processName;


            if (!bContainExtension)
            {
                processName = pProcessName;
            }
            else
            {
                int nLen = pProcessName.LastIndexOf('.');
                if (nLen >= 0)
                {

                    processName = pProcessName.Substring(0, nLen);
                }
                else
                {
                    processName = pProcessName;
                }
            }

            Process[] processes;
            string processTag;
            string CurrentDir;
            try
            {
                processes = Process.GetProcesses();
                CurrentDir = Environment.CurrentDirectory;
                processTag = Path.Combine(CurrentDir, processName + ".exe");
            }
            catch (Exception ex)
            {
                throw ex;
            }
            try
            {


                for (int i = 0; i < processes.Length; i++)
                {

                    ProcessModuleCollection mos;
                    try
                    {
                        mos = processes[i].Modules;
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    for (int j = 0; j < mos.Count; j++)
                    {
                        // Because break only leaves the module loop, every matching process is
                        // killed, not just the first. bClosed is true if at least one was killed.
                        if (mos[j].FileName.Equals(processTag))
                        {
                            Process p = Process.GetProcessById(processes[i].Id);
                            p.Kill();
                            // Blocks until the killed process has ended before the scan moves on.
                            p.WaitForExit();

                            bClosed = true;
                            break;
                        }

                    }

                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return bClosed;
        }

    }
}
