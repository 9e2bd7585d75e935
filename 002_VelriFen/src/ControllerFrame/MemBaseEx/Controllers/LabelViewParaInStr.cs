/*
 * Shows the text LabelViewCon would produce inside a format pattern held by the Spring application
 * context stored in mems.
 */
using System.Collections;
using Spring.Context;
using VelriFen.Globals;
using System.Runtime.CompilerServices;

using VelriFen.ControllerFrame.Controllers.ConRefObj;
using VelriFen.ControllerFrame.UIValidate;

namespace VelriFen.ControllerFrame.MemBaseEx.Controllers
{
    /// <summary>
    /// Currently cxt must support "system2dBAp"
    /// </summary>
    public class LabelViewParaInStr : LabelViewCon
    {
        /// <summary>
        /// 参数串为上下文（mems的"Context"）中的"system2dBAp"，其中的{0}换成地址的值
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override string GetText(Hashtable ctrlDic)
        {
            IApplicationContext cxt = (IApplicationContext)mems.GetMem("Context");
            // Braces in the pattern other than {0} must be doubled, as string.Format requires.
            return string.Format((string)cxt.GetObject("system2dBAp"), base.GetText(ctrlDic));
        }
    }
}
