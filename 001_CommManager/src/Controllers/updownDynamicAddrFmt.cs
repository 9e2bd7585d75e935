using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;

using VelriFen;
using VelriFen.Globals;
using VelriFen.WorkFlow;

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
		/// <summary>
		/// 范围取寄存器定义单元的工程值上下限（dMin..dMax），小数位数与步长取其变换系数，
		/// 值为内存里的值乘以变换系数
		/// </summary>
		public override void LoadNumericUpdown(object ctrl, Hashtable ctrlDic)
		{
			NumericUpDown num = ctrl as NumericUpDown;
			MemUnit unit = GetMemUnit(ctrlDic);
			if (num == null || unit == null)
			{
				return;
			}
			bool bOld = bLoading;
			bLoading = true;
			try
			{
				string factor = ((decimal)unit.ScalingFactor).ToString(CultureInfo.InvariantCulture);
				num.DecimalPlaces = factor.Contains(".") ? factor.Length - factor.IndexOf('.') - 1 : 0;
				num.Increment = (decimal)unit.ScalingFactor;
				num.Minimum = (decimal)unit.dMin;
				num.Maximum = (decimal)unit.dMax;
				num.Value = (decimal)MemAndCfgFileInteract.GetMemUnitValue(Mems, unit);
			}
			finally
			{
				bLoading = bOld;
			}
		}

		#region 其他辅助函数
		/// <summary>
		/// The unit comes from the current register definition file by the control's address; null
		/// when it has none, so callers must handle a missing memory unit.
		/// </summary>
		public MemUnit GetMemUnit(Hashtable ctrlDic)
		{
			return MemAndCfgFileInteract.GetMemUnit(ctrlDic, Mems);
		}
		#endregion

		/// <summary>
		/// Overrides the base value-change handler, so the base class behaviour does not run unless
		/// it is called from here. The value is scaled back to the register's raw value, written
		/// into memory and into the address's ValueT, and the controls on the same address are told.
		/// </summary>
		protected override void NumericUpDownCon_ValueChanged(object sender, EventArgs e)
		{
			if (bLoading)
			{
				return;
			}
			Hashtable ctrlDic = ctrlDics[sender];
			MemUnit unit = GetMemUnit(ctrlDic);
			MemAddress ma = (MemAddress)ctrlDic["memAddress"];
			ulong raw = MemAndCfgFileInteract.GetSaveMemUnitValue(Mems, unit, (double)((NumericUpDown)sender).Value);
			Mems.SetAlignmentOrBitLenValue(ma, raw);
			ma.ValueT.Value = raw;
			SendMemChangeMsg(ctrlDic, sender);
		}
	}
}
