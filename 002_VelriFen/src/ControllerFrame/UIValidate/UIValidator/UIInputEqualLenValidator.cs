using System.Collections;
using System.Runtime.CompilerServices;

namespace VelriFen.ControllerFrame.UIValidate.UIValidator
{
    public class UIInputEqualLenValidator : ValidateProcessorBase
    {

        /// <summary>
        /// Parameters arrive in an untyped Hashtable. silent defaults to false when the caller
        /// omits it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Validate(Hashtable paras, bool silent = false)
        {
            return true;
        }
    }
}
