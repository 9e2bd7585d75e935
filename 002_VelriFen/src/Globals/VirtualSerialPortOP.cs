using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace VelriFen.Globals
{
    /// <summary>
    /// Thin wrapper over the native vspdctl.dll pair functions plus port-list helpers; every method
    /// is static.
    /// The port lists come from HKLM\HARDWARE\DEVICEMAP\SERIALCOMM, where each value name is a device and its
    /// value the port name (\Device\Serial0 = COM1). The driver's virtual ports carry VirtualDeviceTag in their
    /// device name, and the two ports of a pair differ only after the last '_' (\Device\VSerial3_0 = COM5,
    /// \Device\VSerial3_1 = COM6: COM5 is the pair's first port, COM6 its partner).
    /// </summary>
    public  class VirtualSerialPortOP
    {
        const string SerialCommKey = @"HARDWARE\DEVICEMAP\SERIALCOMM";
        const string VirtualDeviceTag = "VSerial";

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

        // SERIALCOMM中的串口(按设备名排序), bVirtual为真时只取虚拟串口, 为假时只取其余串口, null时全部
        private static SortedDictionary<string, string> ReadSerialComm(bool? bVirtual)
        {
            SortedDictionary<string, string> ports = new SortedDictionary<string, string>();
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(SerialCommKey))
            {
                if (key == null)
                    return ports;
                foreach (string dev in key.GetValueNames())
                    if (bVirtual == null || dev.Contains(VirtualDeviceTag) == bVirtual)
                        ports[dev] = key.GetValue(dev) as string;
            }
            return ports;
        }

        //for REG.virtualserialport
        public static List<string> GetRealCOMs()
        {
            return new List<string>(ReadSerialComm(false).Values);
        }

        //备用
        public static List<string> GetRealCOMsWithVCom()
        {
            return new List<string>(ReadSerialComm(null).Values);
        }

        //for REG.virtualserialport
        public static List<string> GetVirtualComsPair()
        {
            return new List<string>(GetAllVitualComPair().Keys);
        }

        //for REG.virtualserialport
        public static List<string> GetVirtualComsTPair()
        {
            return new List<string>(GetAllVitualComPair().Values);
        }

        //for REG.virtualserialport
        public static List<string> GetVirtualComs()
        {
            return new List<string>(ReadSerialComm(true).Values);
        }

        //for REG.virtualserialport
        // 系统列出的串口中不是虚拟串口的
        public static List<string> GetRealComsOtherThanVirtual()
        {
            List<string> coms = new List<string>(SerialPort.GetPortNames());
            coms.RemoveAll(GetVirtualComs().Contains);
            return coms;
        }

        // 每对虚拟串口: 第一个串口 -> 另一个
        public static Dictionary<string, string> GetAllVitualComPair()
        {
            Dictionary<string, string> pairs = new Dictionary<string, string>();
            string lastDev = null, lastCom = null;
            foreach (KeyValuePair<string, string> kv in ReadSerialComm(true))
            {
                int cut = kv.Key.LastIndexOf('_');
                string dev = cut < 0 ? kv.Key : kv.Key.Substring(0, cut);
                if (dev == lastDev)
                    pairs[lastCom] = kv.Value;
                else
                {
                    lastDev = dev;
                    lastCom = kv.Value;
                }
            }
            return pairs;
        }

        //bug fix : 在新机器上，第一次创建虚拟串口会有问题，所以加Sleep处理
        // 等到驱动的dll能加载, 最多10秒; 没有Kernel32(非Windows)时不等
        public static void WaitForVSPDSetup()
        {
            for (int i = 0; i < 20; i++)
            {
                try
                {
                    if (LoadLibrary("vspdctl.dll") != IntPtr.Zero)
                        return;
                }
                catch (Exception)
                {
                    return;
                }
                Thread.Sleep(500);
            }
        }

        //需要等待虚拟串口安装成功之后
        // 建立一对虚拟串口, 等两个串口都在串口表中出现(最多wSec秒); 没有驱动或未出现时返回false
        public static bool CreatePairSuccessed(string com1, string com2, int wSec)
        {
            WaitForVSPDSetup();
            try
            {
                if (!CreatePair(com1, com2))
                    return false;
            }
            catch (DllNotFoundException)
            {
                return false;
            }
            for (int i = 0; i <= wSec * 10; i++)
            {
                List<string> coms = GetVirtualComs();
                if (coms.Contains(com1) && coms.Contains(com2))
                    return true;
                Thread.Sleep(100);
            }
            return false;
        }
    }
}
