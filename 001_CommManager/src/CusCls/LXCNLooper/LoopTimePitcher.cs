using System.Windows.Forms;

using VelriFen;
using VelriFen.Globals;
using VelriFen.WorkFlow;

using VelriFen.GlobalLanguage;
using VelriFen.ControllerFrame;
using CommManager.CusCls.General;
using VelriFen.LittleTools;

namespace CommManager.CusCls.LXCNLooper
{
	/// <summary>
	/// 搬运上层工作流时间的搬运工
	/// </summary>
	public class LoopTimePitcher : IWorkAndRet
	{
		/// <summary>
		/// The getter always returns null and ignores the appCfg field.
		/// </summary>
		public virtual SimpleCfgFile AppCfg
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		protected SimpleCfgFile appCfg;

		/// <summary>
		/// Always returns null, so the workflow gets no result from this step.
		/// </summary>
		public object Work(params object[] paras)
		{
			return null;
		}
	}
}
