/*
 * Keeps one shared table that maps each bound control to its control table. CMemberResolve and
 * MemberMsgNote look controls up here.
 */
using System.Collections;
using System.Collections.Generic;

namespace VelriFen.ControllerFrame.MemUIRefEx
{
    /// <summary>
    /// 已绑定的全部控件 → 控件表，各控制器共用（ControllerBase.UpdateCtrlDic）
    /// </summary>
    public class UCsExCollection
    {
        private static readonly UCsExCollection instance = new UCsExCollection();

        /// <summary>
        /// The key is the control object itself; a lookup that misses means the control is not
        /// bound.
        /// </summary>
        public Dictionary<object, Hashtable> ucCollection = new Dictionary<object, Hashtable>();

        public static UCsExCollection GetInstance()
        {
            return instance;
        }
    }
}
