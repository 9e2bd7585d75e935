using System;
using System.Collections;

using VelriFen.Globals;
using VelriFen.LittleDB;
using VelriFen.LittleDB.MemDB;
using VelriFen.ControllerFrame.Controllers.ConRefObj;

namespace VelriFen.ControllerFrame.Controllers
{
    /// <summary>
    /// Ties a control's click to a named command.
    /// </summary>
    public class ControlClickCon : ControllerBase
    {
        /// <summary>
        /// Name of the command run when the control is clicked.
        /// </summary>
        protected string commandName;

        public override void AddUIEle(Object ctrl, Hashtable ctrlDic)
        {
          
        }

        /// <summary>
        /// Undoes what AddUIEle attached to the control.
        /// </summary>
        public override void RemoveUIEle(Object ctrl)
        {
        }

        public virtual void ControlClickCon_Click(object sender, EventArgs e)
        {

        }
    }
}
