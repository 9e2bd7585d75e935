using System;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.Globals;
using VelriFen.WorkFlow;
using AppCommonClassLibrary.AppCommonClass;
using ConversionHelper;
using VelriFen.LittleDB;
using VelriFen.UCs;
using System.Windows.Forms;
namespace VelriFen.ControllerFrame.MemBaseEx.Controllers
{
	///<summary>
	///<para>控制某个地址的单bit的值的初始化</para>
	///<para>继承自ButtonCon，不同的Ctrl的源固定</para>
	///</summary>
	public class ToggleAlwaysVisibleFrm : VelriFen.ControllerFrame.MemBaseEx.Controllers.ToggleFrm
	{
		/// <summary>
		/// Handles the click with an empty body, so clicking changes no value and opens no form.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void ControlClickCon_Click(object sender, EventArgs e)
		{
		}
		/// <summary>
		/// Adds no setup beyond the base ToggleFrm constructor.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ToggleAlwaysVisibleFrm()
		{
		}

	}
}
