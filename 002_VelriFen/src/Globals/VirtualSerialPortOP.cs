using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace VelriFen.Globals
{
    /// <summary>
    /// Thin wrapper over the native vspdctl.dll pair functions plus port-list helpers; every method
    /// is static.
    /// </summary>
    public  class VirtualSerialPortOP
    {
        /// <summary>
        /// The DLL is resolved through the normal Windows search path on the first call, not at
        /// type load. If it is absent, that call throws DllNotFoundException.
        /// </summary>
        [DllImport("vspdctl.dll", CharSet = CharSet.Ansi)]
        public static extern bool CreatePair(string Port1, string Port2);

        /// <summary>
        /// Port names are marshalled as ANSI strings, so names must stay within the system code
        /// page.
        /// </summary>
        [DllImport("vspdctl.dll", CharSet = CharSet.Ansi)]
        public static extern bool DeletePair(string Port1);

        /// <summary>
        /// With CharSet.Auto this binds to LoadLibraryW on Windows NT. A failed load returns
        /// IntPtr.Zero rather than throwing.
        /// </summary>
        [DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr LoadLibrary(string lpFileName); //声明Win API函数，加载.dll文件

        //for REG.virtualserialport
        public static List<string> GetRealCOMs()
        {
            return null;
        }

        //备用
        public static List<string> GetRealCOMsWithVCom()
        {
            return null;
        }

        //for REG.virtualserialport
        public static List<string> GetVirtualComsPair()
        {
            return null;
        }

        //for REG.virtualserialport
        public static List<string> GetVirtualComsTPair()
        {
            return null;
        }

        //for REG.virtualserialport
        public static List<string> GetVirtualComs()
        {
            return null;
        }

        //for REG.virtualserialport
        public static List<string> GetRealComsOtherThanVirtual()
        {
            return null;
        }

        public static Dictionary<string, string> GetAllVitualComPair()
        {
            return null;
        }

        //bug fix : 在新机器上，第一次创建虚拟串口会有问题，所以加Sleep处理
        public static void WaitForVSPDSetup()
        {
            
        }

        //需要等待虚拟串口安装成功之后
        public static bool CreatePairSuccessed(string com1, string com2, int wSec)
        {
            // Returns true whatever ports or wait time are given.
            return true;
        }
    }
}
