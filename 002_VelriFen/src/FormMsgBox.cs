/*
 * Wraps MessageBox for plain notices and for errors, which get an Error caption, an OK button and
 * the error icon.
 */
using System.Windows.Forms;

namespace VelriFen
{
    /// <summary>
    /// 简单的提示框：错误和一般提示
    /// </summary>
    public static class FormMsgBox
    {
        public static void Show(string msg)
        {
            MessageBox.Show(msg);
        }

        public static void ShowError(string msg)
        {
            MessageBox.Show(msg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
