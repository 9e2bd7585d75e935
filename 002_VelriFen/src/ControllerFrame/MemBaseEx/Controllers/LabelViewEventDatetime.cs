/*
 * A label display controller whose text lookup currently passes straight through to the inherited
 * LabelViewCon behaviour.
 */
using System.Collections;


using VelriFen.ControllerFrame.Controllers.ConRefObj;

namespace VelriFen.ControllerFrame.MemBaseEx.Controllers
{
	/// <summary>
	/// 用Label控件，能形成一个完整的标签显示。 给个label组件即可，其他的控件属性自动反射得到。
	/// </summary>
	public class LabelViewEventDatetime : VelriFen.ControllerFrame.Controllers.ConRefObj.LabelViewCon
	{
		protected override string GetText(Hashtable ctrlDic)
		{
            return base.GetText(ctrlDic);
		}
	}
}
