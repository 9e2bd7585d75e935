using VelriFen.WorkFlow;
using System.Collections;
using System.Windows.Forms;
using Spring.Context;
using VelriFen.Globals;
using System.Runtime.CompilerServices;
using VelriFen.ControllerFrame.Controllers;

namespace VelriFen.ControllerFrame.MemBaseEx.Controllers
{
    /// <summary>
    /// Is for the case that LEDColor is show on a pictureview
    /// </summary>
    public class LEDColorView : MemChangedCon
    {
        /// <summary>
        /// Registers a control with its settings dictionary; the dictionary is a plain Hashtable
        /// keyed by setting name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
        }

        // Valid dest msg name: label.forcecolor, control.backcolor
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void MsgHandlerBody(CMsg msg)
        {
        }

        /// <summary>
        /// Called when the watched memory value changes for one registered control.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void MemChangedControl(object ctrl, Hashtable ctrlDic)
        {
        }
    }
}
