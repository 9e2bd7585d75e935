using System.Windows.Forms;

using Microsoft.Win32;

using VelriFen;
using VelriFen.Globals;

namespace CommManager.CusCls.General
{
	/// <summary>
	/// Connection settings; isIpOrDsn selects whether ipAddr or dsn/dsnIP is used to reach the
	/// link.
	/// </summary>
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

		public void LoadFromAppCfg(SimpleCfgFile appCfg, CusStrResourceCulture res)
		{
		}
	}
}
