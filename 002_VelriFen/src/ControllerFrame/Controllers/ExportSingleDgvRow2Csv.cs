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
        /// The row to export: the grid's current row at the click.
        /// </summary>
        DataGridViewRow dgvr;
        /// <summary>
        /// 当前行按"属性,数据"一项一行导出；找不到表格、没有当前行或没选路径时不导出
        /// </summary>
        public override void ControlClickCon_Click(object sender, EventArgs e)
        {
            DataGridView dgv = FindDgv(ctrlDics[sender]);
            dgvr = dgv == null ? null : dgv.CurrentRow;
            string path = dgvr == null ? null : dgv.Name + dgvr.Index + ".csv";
            if (dgvr != null && GetSavePath(ref path) == DialogResult.OK)
            {
                VelriFen.Globals.CCommon.ExportKeyValue2Csv(VelriFen.Globals.CCommon.Dgvr2KeyValues(dgvr), path, 1);
            }
        }
    }
}
