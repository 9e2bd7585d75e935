using VelriFen.ControllerFrame.WorkEnvironment;
using System.Windows.Forms;
using VelriFen.ControllerFrame.Controllers.ConRefObj;
using VelriFen.Xml;

namespace VelriFen.ControllerFrame.Controllers
{
}
