using System.Collections.Generic;

using Microsoft.Win32;

namespace CommManager.CusCls
{
	/// <summary>
	/// Tracks USB devices per vendor and product ID pair in the registry; objLock is meant to
	/// serialize access.
	/// </summary>
	public class FRUSBDeviceManager
	{
		protected object objLock;

		public bool ContainsUSBDeviceDir(int nVid, int nPid)
		{
			return true;
		}

		public bool CreateUSBDeviceDir(int nVid, int nPid)
		{
			return true;
		}

		public RegistryKey OpenUSBDeviceDir(int nVid, int nPid)
		{
			return null;
		}

		public bool ContainsUSBDevice(int nVid, int nPid, string idString)
		{
			return true;
		}

		/// <summary>
		/// The ordinal is passed by ref so the number assigned to the device reaches the caller.
		/// </summary>
		public void AddUSBDevice(int nVid, int nPid, string idString, ref uint ordinal)
		{
		}

		public void DeleteUSBDeviceDir(int nVid, int nPid)
		{
		}

		/// <summary>
		/// Increment and decrement keep a usage count per vendor and product directory; each
		/// increment needs a matching decrement.
		/// </summary>
		public void IncrementUSBDeviceDirUsing(int nVid, int nPid)
		{
		}

		public void DecrementUSBDeviceDirUsing(int nVid, int nPid)
		{
		}

		public uint GetUSBDeviceOrdinal(int nVid, int nPid, string idString)
		{
			// 0 is returned when no ordinal is found, so 0 cannot tell an unknown device apart
			// from one numbered 0.
			uint devOrdinal = 0;
			return devOrdinal;
		}

		public Dictionary<string, uint> GetUSBDevices(int nVid, int nPid)
		{
			return null;
		}
	}
}
