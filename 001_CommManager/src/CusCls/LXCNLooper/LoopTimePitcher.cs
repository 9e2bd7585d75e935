/*
 * Supplies the bus loop period in milliseconds from the settings file.
 */
using System.Windows.Forms;

using VelriFen;
using VelriFen.Globals;
using VelriFen.WorkFlow;

using VelriFen.ControllerFrame;
using CommManager.CusCls.General;

namespace CommManager.CusCls.LXCNLooper
{
	/// <summary>
	/// 搬运上层工作流时间的搬运工
	/// </summary>
	public class LoopTimePitcher : IWorkAndRet
	{
		public virtual SimpleCfgFile AppCfg
		{
			get
			{
				return appCfg;
			}
			set
			{
				appCfg = value;
			}
		}

		protected SimpleCfgFile appCfg;

		/// <summary>
		/// 上层工作流（总线）一个循环的时间，毫秒：设置的LoopTime，默认1000
		/// </summary>
		public object Work(params object[] paras)
		{
			// AppCfg must be set first. A non-numeric setting makes int.Parse throw.
			return int.Parse(appCfg["LoopTime", "1000"]);
		}
	}
}
