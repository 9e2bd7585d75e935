using System.Collections;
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
        /// Builds the label text from the control's settings dictionary.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override string GetText(Hashtable ctrlDic)
        {
            // Returns a string; callers receive null from this body.
            return null;
        }
    }
}
