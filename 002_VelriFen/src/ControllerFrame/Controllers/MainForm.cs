/*
 * Holds shared objects for controllers under string names, plus a UI dictionary merged from docked
 * windows. SetMem overwrites an existing name, and GetMem returns null for a name never set. The
 * merged dictionary is replaced, not changed in place, each time a docked window's dictionary
 * arrives, so hold UIDic only briefly.
 */
using System.Collections.Generic;

namespace VelriFen.ControllerFrame.Controllers
{
    /// <summary>
    /// 主窗体的控制器，登记在mems的"MainForm"下：按名字存放控制器共用的对象
    /// （"Log"，"uiValidateMan"，"StrRes"…，mems.GetMem("MainForm").GetMem(名字)），
    /// 并合并各停靠窗体的UI字典
    /// </summary>
    public class MainForm : ControllerBase
    {
        protected Dictionary<string, object> members = new Dictionary<string, object>();
        protected UICntDic uiDic = new UICntDic();

        public object GetMem(string name)
        {
            object obj;
            // A missing name gives null rather than throwing, so callers must check the result.
            return members.TryGetValue(name, out obj) ? obj : null;
        }

        public void SetMem(string name, object value)
        {
            members[name] = value;
        }

        /// <summary>
        /// 各停靠窗体的UI字典合在一起，同名项以后来的窗体为准
        /// </summary>
        public UICntDic UIDic
        {
            get { return uiDic; }
        }

        public void SetUIDicFromDock(UICntDic dic)
        {
            if (dic != null)
            {
                // A null dictionary is ignored; otherwise a new merged dictionary replaces the old
                // one.
                uiDic = UICntDic.Merge(dic, uiDic);
            }
        }
    }
}
