/*
 * Keeps, under the current user's registry, one key per USB vendor/product pair with a Using
 * counter and a Devices table mapping device id strings to ordinals from 1. Every registry access
 * takes objLock, so calls on one instance do not interleave. AddUSBDevice reads the table and
 * writes the new entry under one lock, so concurrent adds on one instance cannot pick the same
 * ordinal.
 */
using System.Collections.Generic;

using Microsoft.Win32;

namespace CommManager.CusCls
{
	public class FRUSBDeviceManager
	{
		protected object objLock;

		// HKCU\Software\CommManager\USBDevices\VID_xxxx&PID_xxxx：值Using为使用计数，子键Devices为 设备标识=序号
		protected const string USBDevicesKey = @"Software\CommManager\USBDevices";

		public FRUSBDeviceManager()
		{
			objLock = new object();
		}

		protected static string DirKey(int nVid, int nPid)
		{
			// X4 pads to four uppercase hex digits: vid 0x12 and pid 0xAB give
			// ...\VID_0012&PID_00AB.
			return string.Format(@"{0}\VID_{1:X4}&PID_{2:X4}", USBDevicesKey, nVid, nPid);
		}

		protected static string DevicesKey(int nVid, int nPid)
		{
			return DirKey(nVid, nPid) + @"\Devices";
		}

		public bool ContainsUSBDeviceDir(int nVid, int nPid)
		{
			lock (objLock)
			{
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(DirKey(nVid, nPid)))
				{
					return key != null;
				}
			}
		}

		public bool CreateUSBDeviceDir(int nVid, int nPid)
		{
			lock (objLock)
			{
				// Creating the Devices subkey also creates the pair's key when it is missing.
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(DevicesKey(nVid, nPid)))
				{
					return key != null;
				}
			}
		}

		/// <summary>
		/// 可写打开；目录不存在时为null，调用者负责关闭
		/// </summary>
		public RegistryKey OpenUSBDeviceDir(int nVid, int nPid)
		{
			lock (objLock)
			{
				return Registry.CurrentUser.OpenSubKey(DirKey(nVid, nPid), true);
			}
		}

		public bool ContainsUSBDevice(int nVid, int nPid, string idString)
		{
			// Ordinal 0 means the device is not listed, since stored ordinals start at 1.
			return GetUSBDeviceOrdinal(nVid, nPid, idString) != 0;
		}

		/// <summary>
		/// The ordinal is passed by ref so the number assigned to the device reaches the caller.
		/// A known device keeps its ordinal; a new one gets the smallest free ordinal from 1 on.
		/// </summary>
		public void AddUSBDevice(int nVid, int nPid, string idString, ref uint ordinal)
		{
			lock (objLock)
			{
				Dictionary<string, uint> devices = GetUSBDevices(nVid, nPid);
				if (devices.TryGetValue(idString, out ordinal))
				{
					return;
				}
				// Example: with ordinals {1, 2, 4} taken, the new device gets 3.
				ordinal = 1;
				while (devices.ContainsValue(ordinal))
				{
					ordinal++;
				}
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(DevicesKey(nVid, nPid)))
				{
					// Stored as a DWORD through an int cast; GetUSBDevices casts it back the same
					// way.
					key.SetValue(idString, (int)ordinal, RegistryValueKind.DWord);
				}
			}
		}

		public void DeleteUSBDeviceDir(int nVid, int nPid)
		{
			lock (objLock)
			{
				// Passing false means a missing key raises no error.
				Registry.CurrentUser.DeleteSubKeyTree(DirKey(nVid, nPid), false);
			}
		}

		public void IncrementUSBDeviceDirUsing(int nVid, int nPid)
		{
			AddUSBDeviceDirUsing(nVid, nPid, 1);
		}

		public void DecrementUSBDeviceDirUsing(int nVid, int nPid)
		{
			AddUSBDeviceDirUsing(nVid, nPid, -1);
		}

		// 使用计数不小于0
		protected void AddUSBDeviceDirUsing(int nVid, int nPid, int n)
		{
			lock (objLock)
			{
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(DirKey(nVid, nPid)))
				{
					// A missing Using value counts as 0, and Max keeps the count from going
					// negative: decrementing 0 leaves 0. CreateSubKey makes the key when absent.
					key.SetValue("Using", System.Math.Max(0, (int)key.GetValue("Using", 0) + n), RegistryValueKind.DWord);
				}
			}
		}

		public uint GetUSBDeviceOrdinal(int nVid, int nPid, string idString)
		{
			// 0 is returned when no ordinal is found; ordinals start at 1.
			uint devOrdinal = 0;
			GetUSBDevices(nVid, nPid).TryGetValue(idString, out devOrdinal);
			return devOrdinal;
		}

		/// <summary>
		/// 设备标识 → 序号；没有时为空表
		/// </summary>
		public Dictionary<string, uint> GetUSBDevices(int nVid, int nPid)
		{
			Dictionary<string, uint> devices = new Dictionary<string, uint>();
			lock (objLock)
			{
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(DevicesKey(nVid, nPid)))
				{
					// A missing Devices key yields no names, so the result is an empty dictionary.
					foreach (string name in key == null ? new string[0] : key.GetValueNames())
					{
						devices[name] = (uint)(int)key.GetValue(name);
					}
				}
			}
			return devices;
		}
	}
}
