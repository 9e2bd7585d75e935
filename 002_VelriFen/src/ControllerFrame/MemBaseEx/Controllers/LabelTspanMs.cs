using VelriFen.ControllerFrame.Controllers.ConRefObj;
using System.Windows.Forms;
using System.Collections;
using VelriFen.ControllerFrame.WorkEnvironment;


namespace VelriFen.ControllerFrame.MemBaseEx.Controllers
{
    public class LabelTspanMs : LabelViewCon
    {
        /// <summary>
        /// Returns null whatever ctrlDic holds.
        /// </summary>
        protected override string GetText(Hashtable ctrlDic)
        {
            return null;
        }
    }
}
