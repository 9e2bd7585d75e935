using System.Windows.Forms;

namespace VelriFen.UCs
{
    /// <summary>
    /// 输入浮点数（校准的目标值）的文本框
    /// </summary>
    public class CusTextBoxDouble : TextBox
    {
    }
}
