using System.Windows.Forms;
using System.Collections;

using VelriFen.ControllerFrame.Controllers;
using WorkEnv = VelriFen.ControllerFrame.WorkEnvironment;
using Spring.Core.TypeConversion;
using VelriFen.ControllerFrame.WorkEnvironment;
using System.Runtime.CompilerServices;

namespace VelriFen.ControllerFrame.UIValidate
{
    // It is not always necessary to provide Validate method
    public class ValidateProcessorBase
    {
        /// <summary>
        /// Work environment shared by subclasses.
        /// </summary>
        protected WorkEnv.CWorkEnvironment env;

        // Parameters :
        // paras - In the form of (1) numerical index ( 0 - n-1)
        // or (2) named index
        // silent - if it is true, the Validate will not pop up UI for user to interact
        // Return :
        // true - In the former version, false would abort the whole validation process
        // No matter return true or false, the new version will return regardless
        // and save the err string in WorkEnvironment.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool Validate(Hashtable paras, bool silent = false)
        {
            // Virtual with a default that returns false; subclasses override it to validate.
            // silent defaults to false.
            return false;
        }

        /// <summary>
        /// Looks up one parameter in paras by its name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual object GetPara(string paraName, Hashtable paras)
        {
            int i;
            if (paras == null) return null;
            if (paras.ContainsKey(paraName)) return paras[paraName];
            return int.TryParse(paraName, out i) && paras.ContainsKey(i) ? paras[i] : null;
        }

    }
}
