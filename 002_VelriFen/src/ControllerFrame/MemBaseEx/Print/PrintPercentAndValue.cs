using VelriFen.LittleDB;
using VelriFen.LittleDB.MemDB;
using System.Collections;
using VelriFen.Globals;
using VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.WorkFlow;
using AppCommonClassLibrary.AppCommonClass;
using System.Windows.Forms;
using ConversionHelper;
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
		/// Builds the text shown after the equals sign for the memory unit.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override string GetStrAfterEqual(Hashtable ctrlDic, MemUnit unit)
		{
            // Returns null, so no text is produced after the equals sign.
            return null;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public PrintPercentAndValue()
		{
		}
	}
}
