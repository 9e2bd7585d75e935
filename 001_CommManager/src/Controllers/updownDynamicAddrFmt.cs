using System;
using System.Collections;
using System.Windows.Forms;

using VelriFen;
using VelriFen.Globals;
using VelriFen.WorkFlow;

using VelriFen.GlobalLanguage;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.MemBase;
using VelriFen.ControllerFrame.MemBaseEx;
using VelriFen.ControllerFrame.MemBaseEx.ControllersLocal;
using VelriFen.LittleDB.MemDB;
using VelriFen.UCs;
using CommManager.CusCls;
using CommManager.CusCls.General;

namespace CommManager.Controllers
{	
	/// <summary>
	/// Numeric up-down whose register address is worked out from the control's dictionary rather
	/// than being fixed.
	/// </summary>
	public class updownDynamicAddrFmt : NumericUpDownCon
	{
		public override void LoadNumericUpdown(object ctrl, Hashtable ctrlDic)
		{
		}

		#region 其他辅助函数
		/// <summary>
		/// Always returns null here, so callers must handle a missing memory unit.
		/// </summary>
		public MemUnit GetMemUnit(Hashtable ctrlDic)
		{
			return null;
		}
		#endregion

		/// <summary>
		/// Overrides the base value-change handler, so the base class behaviour does not run unless
		/// it is called from here.
		/// </summary>
		protected override void NumericUpDownCon_ValueChanged(object sender, EventArgs e)
		{
		}
	}
}
