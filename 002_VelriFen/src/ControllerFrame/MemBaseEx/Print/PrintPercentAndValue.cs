/*
 * Label formatter that writes a memory unit's value as its percentage of the unit's Min to Max
 * range, followed by the scaled value and the unit text.
 */
using VelriFen.LittleDB;
using VelriFen.LittleDB.MemDB;
using System.Collections;
using VelriFen.Globals;
using VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.WorkFlow;
using AppCommonClassLibrary.AppCommonClass;
using System.Windows.Forms;
using VelriFen.UCs;
using VelriFen.ControllerFrame.MemBaseEx.Controllers;
namespace VelriFen.ControllerFrame.MemBaseEx.Print
{
	///<summary>
	///<para>将某个地址的值打印成百分比和实际值的字符串，由UserPageDesigner将其抽象出来</para>
	///<para>用于Label的Text属性</para>
	///<para>不需要参数</para>
	///</summary>
	public class PrintPercentAndValue : LabelViewSignPrint
	{
		/// <summary>
		/// 值在单元范围（Min~Max）中的百分比，括号中为换算后的实际值与单位，如"84% (50.5V)"；
		/// 没有单元时为原值
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override string GetStrAfterEqual(Hashtable ctrlDic, MemUnit unit)
		{
            // A Max equal to Min would divide by zero, so such a unit falls back to the base
            // formatting, as a missing unit does.
            if (unit == null || unit.Max == unit.Min)
                return base.GetStrAfterEqual(ctrlDic, unit);
            // Worked: Min 0, Max 200, memVal 168 gives 84. Nothing clamps the result, so values
            // outside the range give percentages below 0 or above 100.
            double pct = ((double)unit.memVal - unit.Min) * 100 / (unit.Max - unit.Min);
            decimal val = (decimal)unit.memVal * (decimal)unit.ScalingFactor;
            // Math.Round rounds halves to even, so 84.5 shows as 84. The invariant culture always
            // prints the decimal point as a dot, whatever the UI culture.
            return System.Math.Round(pct) + "% (" + val.ToString(System.Globalization.CultureInfo.InvariantCulture) + unit.Unit + ")";
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public PrintPercentAndValue()
		{
		}
	}
}
