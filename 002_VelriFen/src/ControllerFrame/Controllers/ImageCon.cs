using VelriFen.ControllerFrame.WorkEnvironment;
using System.Windows.Forms;
using System.Collections;
using VelriFen.Xml;

namespace VelriFen.ControllerFrame.Controllers
{
    public class ImageCon : ControllerBase
    {
        /// <summary>
        /// Adds nothing; ctrl and ctrlDic are not used.
        /// </summary>
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
        }
    }
}
