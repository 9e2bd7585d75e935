/*
 * Shows an exception in an error box, with the type's short name as the caption and the full text,
 * stack trace included, as the body.
 */
using System;
using System.Windows.Forms;

namespace VelriFen
{
    /// <summary>
    /// 显示异常信息
    /// </summary>
    public static class FormExceptionError
    {
        public static void Show(Exception ex)
        {
            MessageBox.Show(ex.ToString(), ex.GetType().Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
