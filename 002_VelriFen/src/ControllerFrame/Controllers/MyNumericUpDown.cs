using System.Windows.Forms;

namespace VelriFen.ControllerFrame.Controllers
{
    /// <summary>
    /// 数值框：控制消息"numericUpDownChange"按增量改它的值（NumericUpDownCon）
    /// </summary>
    public class MyNumericUpDown : NumericUpDown
    {
    }
}
