/*
 * Header-configuration form with a static field for the table being edited.
 */
using System.Windows.Forms;

namespace VelriFen.UCs
{
    /// <summary>
    /// 表头配置窗体：editTable为正在编辑的表，没有时为null
    /// </summary>
    public class EditTableHeadCfgForm : Form
    {
        public static Control editTable;
    }
}
