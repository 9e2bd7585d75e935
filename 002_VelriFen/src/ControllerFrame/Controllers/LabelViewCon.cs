/*
 * Extends the ConRefObj LabelViewCon of the same name by putting a name line above the text the
 * base class builds. The name is memUnit.sign when memUnit is set, else the address Info, else
 * ma.ToString().
 */
using VelriFen.ControllerFrame.Controllers;
using System.Collections;
using VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.WorkFlow;
using VelriFen.LittleDB;
using VelriFen.Globals;
using VelriFen.ControllerFrame.UIValidate;
using System.Windows.Forms;
using VelriFen.UCs;
namespace VelriFen.ControllerFrame.Controllers
{
	///<summary>
	///<para>实现Label的Text属性显示，其第一行显示地址名字，第二行显示值</para>
	///<para>通过这样一个控制器将数据库从这种显示控件剥离出来</para>
	///<para>这样做的好处就在于数据与控件分离得更加清楚</para>
	///<para>如果想再做其他界面显示，也会相对容易</para>
	///<para>为此，必须增加通过一个Hashtable将quickReceiver，以及subCtrlname作为参数增加到Ctrl的实现</para>
	///</summary>
	public class LabelViewCon : VelriFen.ControllerFrame.Controllers.ConRefObj.LabelViewCon
	{
		/// <summary>
		/// With memUnit null, Info "Pressure" and base text "12", the label reads "Pressure" over
		/// "12". ctrlDic must hold a MemAddress under "memAddress", or a null memUnit path throws
		/// NullReferenceException.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override string GetText(Hashtable ctrlDic)
		{
            // 名字：寄存器定义单元的同义符，没有定义时为地址的说明或地址本身
            MemAddress ma = (MemAddress)ctrlDic["memAddress"];
            string name = memUnit != null ? memUnit.sign : (ma.Info ?? ma.ToString());
            return name + "\n" + base.GetText(ctrlDic);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public LabelViewCon()
		{
		}
	}
}
