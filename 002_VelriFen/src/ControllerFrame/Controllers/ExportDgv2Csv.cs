/*
 * Replaces the command-running click with a CSV export of the grid named by the clicked control's
 * dgv field, asking for a save path first.
 */
using System;

using VelriFen.Globals;
using VelriFen.LittleDB;
using VelriFen.LittleDB.MemDB;
using VelriFen.ControllerFrame.Controllers.ConRefObj;

namespace VelriFen.ControllerFrame.Controllers
{
    public class ExportDgv2Csv : ControlClickCon
    {
        /// <summary>
        /// 导出定义中$(dgv|表格名)所指的表格（可见的列）；找不到表格或没选路径时不导出
        /// </summary>
        public override void ControlClickCon_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.DataGridView dgv = FindDgv(ctrlDics[sender]);
            // The suggested file name is the grid's Name plus .csv; for example, a grid dgvData
            // proposes dgvData.csv.
            string path = dgv == null ? null : dgv.Name + ".csv";
            if (dgv != null && GetSavePath(ref path) == System.Windows.Forms.DialogResult.OK)
            {
                CCommon.ExportDgv2Csv(dgv, path);
            }
        }
    }
}
