using System;

using VelriFen.Globals;
using VelriFen.LittleDB;
using VelriFen.LittleDB.MemDB;
using VelriFen.ControllerFrame.Controllers.ConRefObj;

namespace VelriFen.ControllerFrame.Controllers
{
    /// <summary>
    /// Click controller that exports a DataGridView to a CSV file.
    /// </summary>
    public class ExportDgv2Csv : ControlClickCon
    {
        public override void ControlClickCon_Click(object sender, EventArgs e)
        {
           
        }
    }
}
