/*
 * Button controller that flips its target form between topmost and normal on each click, shows the
 * form and relabels the button from the new state.
 */
using System;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.Globals;
using VelriFen.WorkFlow;
using AppCommonClassLibrary.AppCommonClass;
using VelriFen.LittleDB;
using VelriFen.UCs;
using System.Windows.Forms;
namespace VelriFen.ControllerFrame.MemBaseEx.Controllers
{
	///<summary>
	///<para>切换窗体是否总在最前：总在最前时窗体显示出来，取消后窗体仍然显示</para>
	///<para>继承自ToggleFrm，按钮文字同样为"开始"/"停止"</para>
	///</summary>
	public class ToggleAlwaysVisibleFrm : VelriFen.ControllerFrame.MemBaseEx.Controllers.ToggleFrm
	{
		/// <summary>
		/// Each click flips the form's TopMost; the form is shown and never hidden here.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void ControlClickCon_Click(object sender, EventArgs e)
		{
			// With no target form set, the click is ignored and the button text stays as it was.
			if (FrmToggle == null)
				return;
			FrmToggle.TopMost = !FrmToggle.TopMost;
			FrmToggle.Show();
			// The label is read back from TopMost after the flip, so "停止" always means the form is
			// now on top.
			control.Text = FrmToggle.TopMost ? "停止" : "开始";
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ToggleAlwaysVisibleFrm()
		{
		}

	}
}
