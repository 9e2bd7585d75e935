using System;
using System.Windows.Forms;

namespace VelriFen.ControllerFrame.Controllers
{
    /// <summary>
    /// 把DataGridView中的某单行内容保存成csv文件的操作类。
    /// </summary>
    public class ExportSingleDgvRow2Csv : ControlClickCon
    {
        /// <summary>
        /// Holds the row to export; no value is assigned to it in this class.
        /// </summary>
        DataGridViewRow dgvr;
        public override void ControlClickCon_Click(object sender, EventArgs e)
        {

        }
    }
}
