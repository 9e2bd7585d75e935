/*
 * Holds the data center connection settings: an IP or ODBC data source address, port and
 * credentials, filled from the settings file.
 */
using System.Windows.Forms;

using Microsoft.Win32;

using VelriFen;
using VelriFen.Globals;

namespace CommManager.CusCls.General
{
	public class LinkOptions
	{
		// dynamic 动态链接和固定链接通过IP或者机器名称来链接
		public bool isIpOrDsn;
		public string ipAddr;
		public string dsn;
		public string dsnIP;

		public string dccPort;
		public string dccUserName;
		public string dccPwd;

		/// <summary>
		/// 从设置文件读出链接设置；没有保存用户名和密码时取字符串表的默认值，端口默认6005，
		/// DSN方式的地址取本机ODBC数据源登记的服务器（Server）
		/// </summary>
		public void LoadFromAppCfg(SimpleCfgFile appCfg, CusStrResourceCulture res)
		{
			// Any value other than exactly "IP" selects the DSN mode.
			isIpOrDsn = appCfg["DataCenterIPType", "IP"] == "IP";
			ipAddr = appCfg["DataCenterIP", "127.0.0.1"];
			dsn = appCfg["DataCenterDSN", ""];
			string dsnKey = @"SOFTWARE\ODBC\ODBC.INI\" + dsn;
			// Looks for the data source under the current user first, then machine-wide. An empty
			// DSN opens no key, so dsnIP is "".
			using (RegistryKey key = dsn == "" ? null : (Registry.CurrentUser.OpenSubKey(dsnKey) ?? Registry.LocalMachine.OpenSubKey(dsnKey)))
			{
				dsnIP = key == null ? "" : ((key.GetValue("Server") as string) ?? "");
			}
			dccPort = appCfg["DataCenterPort", "6005"];
			// Both must be saved; if only one is, both fall back to the string table.
			if (appCfg.Contains("DCCUsername") && appCfg.Contains("DCCPassword"))
			{
				dccUserName = appCfg["DCCUsername"];
				dccPwd = appCfg["DCCPassword"];
			}
			else
			{
				dccUserName = res.GetString("username");
				dccPwd = res.GetString("password");
			}
		}
	}
}
