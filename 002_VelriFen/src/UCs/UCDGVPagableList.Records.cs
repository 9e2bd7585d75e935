/*
 * Record bookkeeping for a paged grid. Records are added, removed or updated one at a time, copied
 * into dtOriginal rows, and indexed by a key built from a type name and the primary key.
 * htForRecordObj maps each key to its record, and htForDtOriginal maps it to row positions.
 * IndexRecords must run again after dtOriginal changes, or DeleteOriginalRow looks up stale
 * positions.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;

using VelriFen.CtrlRelCls;

namespace VelriFen.UCs
{
    public partial class UCDGVPagableList
    {
        /// <summary>
        /// 列表管理器：由记录类型与主键得出记录在哈希表中的键
        /// </summary>
        protected DGVManager dGVMngr = new DGVManager();

        public void AddObjs(List<IDataObjForDataGridView> objs)
        {
            foreach (IDataObjForDataGridView obj in objs)
                AddObj(obj);
        }

        public void DelObjs(List<IDataObjForDataGridView> objs)
        {
            foreach (IDataObjForDataGridView obj in objs)
                DelObj(obj);
        }

        public void UpdateObjs(List<IDataObjForDataGridView> objs)
        {
            foreach (IDataObjForDataGridView obj in objs)
                UpdateObj(obj);
        }

        /// <summary>
        /// 清空后重新加载全部记录
        /// </summary>
        public void dgvRefresh(List<IDataObjForDataGridView> objs)
        {
            // Clearing first keeps reloaded records from being added twice.
            Clear();
            AddObjs(objs);
        }

        /// <summary>
        /// 记录转为 dtOriginal 的新行
        /// </summary>
        protected DataRow ToOriginalRow(IDataObjForDataGridView obj)
        {
            // A DataRow belongs to one table, so the record's values are copied into a new row of
            // dtOriginal; the row is not yet added to the table.
            DataRow dr = dtOriginal.NewRow();
            dr.ItemArray = obj.toDataRow(res).ItemArray;
            return dr;
        }

        private string RecordKey(IDataObjForDataGridView obj)
        {
            // When recordObj is set, its type is used for every record, so all keys share one type
            // name.
            return dGVMngr.ObjManager.GetObjSummaryCWithHostObjType(obj.GetPrimaryKey(), (recordObj ?? obj).GetType().ToString());
        }

        /// <summary>
        /// 把记录在 dtOriginal 中的行标记为删除(新加的行直接移除)；未知记录不动
        /// </summary>
        protected void DeleteOriginalRow(IDataObjForDataGridView obj)
        {
            List<int> idxlst = (List<int>)htForDtOriginal[RecordKey(obj)];
            // Only the first row under the key is deleted, and a row that is already deleted is
            // left alone.
            if (idxlst != null && dtOriginal.Rows[idxlst[0]].RowState != DataRowState.Deleted)
                dtOriginal.Rows[idxlst[0]].Delete();
        }

        /// <summary>
        /// 由 dtOriginal 各行第1列的记录建立 htForRecordObj(键→记录)与 htForDtOriginal(键→行索引)
        /// </summary>
        protected void IndexRecords()
        {
            htForRecordObj = new Hashtable();
            htForDtOriginal = new Hashtable();
            for (int i = 0; i < dtOriginal.Rows.Count; i++)
            {
                // Deleted rows are skipped but still counted, so the stored positions match
                // dtOriginal.Rows.
                if (dtOriginal.Rows[i].RowState == DataRowState.Deleted)
                    continue;
                IDataObjForDataGridView obj = dtOriginal.Rows[i][1] as IDataObjForDataGridView;
                if (obj == null)
                    continue;
                string key = RecordKey(obj);
                // With duplicate keys the last record wins here, while every row position is kept.
                htForRecordObj[key] = obj;
                if (!htForDtOriginal.ContainsKey(key))
                    htForDtOriginal[key] = new List<int>();
                ((List<int>)htForDtOriginal[key]).Add(i);
            }
        }

        /// <summary>
        /// dtOriginal 的全部行，按 dgv 刚排好的列与方向排序
        /// </summary>
        private DataRow[] SortedOriginalRows()
        {
            // An empty filter with the default row state returns all current rows, and the
            // brackets let column names with spaces parse. SortedColumn must be set, which means
            // the grid has already been sorted.
            return dtOriginal.Select("", "[" + dataGridView1.SortedColumn.DataPropertyName + "]" + (dataGridView1.SortOrder == System.Windows.Forms.SortOrder.Descending ? " DESC" : ""));
        }
    }
}
