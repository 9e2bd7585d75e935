using System;

using VelriFen.Globals;
using VelriFen.LittleDB;
using VelriFen.LittleDB.MemDB;
using VelriFen.ControllerFrame.Controllers.ConRefObj;

namespace VelriFen.ControllerFrame.Controllers
{
    /// <summary>
    /// Click controller that opens a form.
    /// </summary>
    public class OpenFrm : ControlClickCon
    {
        public override void ControlClickCon_Click(object sender, EventArgs e)
        {
           
        }
    }
}
