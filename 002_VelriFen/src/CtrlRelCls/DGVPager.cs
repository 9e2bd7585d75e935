/*
 * Pages a DataGridView over a list of DataRow records. listOfRow holds every record in display
 * order. Each bind copies one page's slice of that list into a fresh table built from the source
 * table's schema and makes it the grid's DataSource. Page numbers are zero-based. ReCalPageNumber
 * and SwitchPage rebuild the list from the source table, while AddRecord, UpdateRecord,
 * RemoveRecord and Clear edit the list in place and rebind through InitialBind, which keeps the
 * list as long as the table is unchanged. Because the grid shows copies, rows chosen in the grid
 * are mapped back to records by comparing values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Data;

namespace VelriFen.CtrlRelCls
{
    public class DGVPager : PagerBase
    {
        public DataGridView dgvObj;
        /// <summary>
        /// _dtInfo is the source table. The dtInfo getter prefers the table of the first listed
        /// record, so it falls back to _dtInfo only while listOfRow is null or empty.
        /// </summary>
        private DataTable _dtInfo;
        public DataTable dtInfo
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                if (listOfRow!=null && listOfRow.Count >0)
                    return listOfRow[0].Table;
                return _dtInfo;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _dtInfo = value; }
        }
        /// <summary>
        /// All records in display order; pages are index slices of this list. It is replaced from
        /// the table by ReCalPageNumber, or by InitialBind when a different table is passed.
        /// </summary>
        public List<DataRow> listOfRow;
        /// <summary>
        /// True from the start of a rebind in InitialBind until the rebind completes; if the rebind
        /// throws, it stays true.
        /// </summary>
        public bool bIsBinding = false;
        public bool bShowAll = false;
        public bool bClearCondit = false;
        public bool bDataContinue = false;
        public bool bSkipClick = false;
        public int pageBindNow;
        public string pagerSortByColumn;
        public SortOrder sortType = SortOrder.None;

        /// <summary>
        /// 以 dgv 当前绑定的数据表为全部页的记录，显示第0页
        /// </summary>
        public DGVPager(DataGridView dgvObj, int pageSize)
        {
            // The grid must already be bound to a DataTable: dtInfo comes from its DataSource, and
            // SwitchPage(0) immediately rebuilds the list from that table and binds the first
            // page.
            this.dgvObj = dgvObj;
            this.pageSize = pageSize;
            this.dtInfo = dgvObj.DataSource as DataTable;
            SwitchPage(0);
        }

        public int curPage
        {
            get { return pageCurrent; }
        }

        public int pageNow
        {
            get { return pageCurrent; }
            set { pageCurrent = value; }
        }

        /// <summary>
        /// 按数据表现有(未标记删除)的记录重算页数；当前页已不存在时退到最后一页
        /// </summary>
        public void ReCalPageNumber()
        {
            // Rows marked Deleted are left out, so rows deleted in the table itself drop out of
            // paging here. Any additions, removals or order kept only in listOfRow are discarded.
            listOfRow = _dtInfo.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted).ToList();
            nMax = listOfRow.Count;
            // Ceiling division with a floor of one page: 23 records at pageSize 10 give (23+9)/10
            // = 3 pages, and 0 records still give 1 page. pageSize must be positive, or this
            // divides by zero.
            pageCount = Math.Max(1, (nMax + pageSize - 1) / pageSize);
            if (pageCurrent >= pageCount)
                pageCurrent = pageCount - 1;
            // nCurrent is the index of the first record on the current page, for example 20 for
            // page 2 with a page size of 10.
            nCurrent = pageSize * pageCurrent;
        }

        /// <summary>
        /// 按数据表现有的记录显示第 pageNo 页(从0起)；不存在的页号不切换，只重绘当前页。
        /// dgv 的排序列和方向在重新绑定后保留
        /// </summary>
        public void SwitchPage(int pageNo)
        {
            ReCalPageNumber();
            base.PageTo(pageNo);
            // The grid's sort is read before InitialBind because rebinding clears DataSource and
            // the columns, which loses it. After binding, the saved column and direction are
            // applied to the new page table.
            if (dgvObj.SortedColumn != null)
            {
                pagerSortByColumn = dgvObj.SortedColumn.DataPropertyName;
                sortType = dgvObj.SortOrder;
            }
            InitialBind(pageCurrent);
            if (pagerSortByColumn != null && dgvObj.Columns.Contains(pagerSortByColumn))
                dgvObj.Sort(dgvObj.Columns[pagerSortByColumn], sortType == SortOrder.Descending ? ListSortDirection.Descending : ListSortDirection.Ascending);
        }

        /// <summary>
        /// 第 page 页的记录范围 [begin, end)；页不存在时两者为 null(空表也有第0页)
        /// </summary>
        protected void estimatePageRecordsRange(int page, out int? begin, out int? end)
        {
            begin = null;
            end = null;
            // Page 0 is always valid; any later page needs at least one record. With 23 records
            // and size 10, page 2 gives [20, 23) and page 3 gives nulls.
            if (page < 0 || (page > 0 && page * pageSize >= listOfRow.Count))
                return;
            begin = page * pageSize;
            end = Math.Min(listOfRow.Count, page * pageSize + pageSize);
        }

        /// <summary>
        /// 首页、上一页、下一页、末页
        /// </summary>
        public void SkipPage(EnumPager button)
        {
            switch (button)
            {
                case EnumPager.FIRSTBUTTON: SwitchPage(0); break;
                case EnumPager.PREVBUTTON: SwitchPage(pageCurrent - 1); break;
                case EnumPager.NEXTBUTTON: SwitchPage(pageCurrent + 1); break;
                case EnumPager.LASTBUTTON: SwitchPage(pageCount - 1); break;
            }
        }

        /// <summary>
        /// 跳到第 pageNo 页
        /// </summary>
        public void PageChangingGnth(int pageNo)
        {
            SwitchPage(pageNo);
        }

        public int countPageNos()
        {
            return pageCount;
        }

        /// <summary>
        /// 记下当前行在比较列(cmpColumnName)中的值
        /// </summary>
        protected void IDS()
        {
            // curIDs becomes null when there is no current row or no comparison column;
            // cmpColumnName is set only by SortList.
            curIDs = null;
            if (dgvObj.CurrentRow != null && cmpColumnName != null)
                curIDs = Convert.ToString(dgvObj.CurrentRow.Cells[cmpColumnName].Value);
        }

        /// <summary>
        /// 当前页 columnName 列中值为 value 的第一个单元格，没有时为 null
        /// </summary>
        protected DataGridViewCell getCell(string columnName, string value)
        {
            if (columnName == null || !dgvObj.Columns.Contains(columnName))
                return null;
            // Only rows of the page currently bound are searched, and values are compared as
            // strings.
            foreach (DataGridViewRow row in dgvObj.Rows)
                if (Convert.ToString(row.Cells[columnName].Value) == value)
                    return row.Cells[columnName];
            return null;
        }

        /// <summary>
        /// 该行所对应的树节点(名为列名，文字为值)
        /// </summary>
        protected TreeNode GetAppointTreeNodeFormDB(string columnName, string value)
        {
            return new TreeNode(value) { Name = columnName };
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void InitialBind(DataGridView dgvObj, DataTable dtInfo, int initialPage, int pageSize)
        {
            this.dgvObj = dgvObj;
            //换了数据表才按表重建记录列表；同一张表保留列表中已有的增删和排序
            bool bNewTable = listOfRow == null || this.dtInfo != dtInfo;
            this.dtInfo = dtInfo;
            this.pageSize = pageSize;
            // Any full rebind returns to paged mode by clearing bShowAll.
            this.bShowAll = false;
            if (bNewTable)
                listOfRow = dtInfo.Rows.Cast<DataRow>().ToList();

            InitialBind(initialPage);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void InitialBind(int bindPageCount)
        {
            //将待绑定数据指示转换为绑定记录数           
            this.pageBindNow = bindPageCount;
            int? bindRecordBegin = null, bindRecordEnd = null;


            // pageBindNow keeps the requested page even when there is no range and the method
            // returns without touching the grid.
            estimatePageRecordsRange(pageBindNow, out bindRecordBegin, out bindRecordEnd);

            //绑定数据指示不支持，直接返回
            if (bindRecordBegin == null || bindRecordEnd == null)
                return;
            try
            {
                bIsBinding = true;
                dgvObj.SuspendLayout();
                dgvObj.VirtualMode = true;
                // The old page table is detached before the new one is built; columns are cleared
                // only when a DataTable was bound to the grid.
                DataTable dt = (DataTable)dgvObj.DataSource;
                dgvObj.DataSource = null;
                if (dt != null)
                {
                    dgvObj.Columns.Clear();
                }               
                //为dataGridView创建列包包括绑定和生成表：页表是全部记录表的结构副本，全部记录表不动     
                DataTable dtInfo = this.dtInfo.Clone();
                {
                    // From here on, dtInfo names the local page table, not the property.
                    dtInfo.Clear();
                    for (var colIndex = 0; colIndex < dgvObj.Columns.Count; colIndex++)
                    {
                        var oneColumn = dgvObj.Columns[colIndex];
                        dtInfo.Columns.Add(oneColumn.HeaderText);
                    }
                }               

                //填充数据    
                for (var rowIndex = bindRecordBegin.Value; rowIndex < bindRecordEnd.Value; rowIndex++)
                {
                    // Values are copied through ItemArray, so the grid edits copies and never the
                    // listed records; each array must fit the page table's columns.
                    dtInfo.Rows.Add(listOfRow[rowIndex].ItemArray);
                }     
                dgvObj.DataSource = dtInfo;
                dgvObj.ResumeLayout(false);   
                bIsBinding = false;
            }
            catch (Exception ex)
            {
                // On failure the error is shown, but bIsBinding stays true and the grid's layout
                // stays suspended.
                FormExceptionError.Show(ex);
            }
        }        
        protected string cmpColumnName;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SortList(string columnName, SortOrder s)
        {
            bool bReverse = s == SortOrder.Descending;
            cmpColumnName = columnName;
            //没有排序列时保持列表原有次序
            if (columnName == null)
                return;
            // The comparison is ordinal on the ToString of the column value, so numbers sort as
            // text and "10" comes before "9". List.Sort does not keep the original order of equal
            // keys.
            if (bReverse)
                listOfRow.Sort(CompareABDesc);
            else
                listOfRow.Sort(CompareAB);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected int CompareABDesc(DataRow x, DataRow y)
        {
            return string.Compare(y[this.cmpColumnName].ToString() , x[this.cmpColumnName].ToString(), StringComparison.Ordinal);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected int CompareAB(DataRow x, DataRow y)
        {
            return string.Compare(x[this.cmpColumnName].ToString(), y[this.cmpColumnName].ToString(), StringComparison.Ordinal);
        }

        protected string curIDs;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void AddRecord(DataRow dr)
        {
            // The current row's key is taken before the list changes, so the same record can be
            // selected again after the rebind.
            this.IDS();
            if (this.dgvObj.Visible)
                this.dgvObj.CurrentCell = null;
            // The new record goes to the end of the list and moves to its sorted place unless
            // bShowAll is set. The rebind passes dtInfo, the table already in use, so the edited
            // list is kept.
            listOfRow.Add(dr);
            if (!bShowAll)
                SortList(pagerSortByColumn, sortType);
            InitialBind(dgvObj, dtInfo, pageNow, pageSize);
            this.dgvObj.ClearSelection();
            if (this.dgvObj.Visible)
            {
                // In FILTER mode the previously current record is selected again. Otherwise the
                // cell in column 0 at row index listOfRow.Count - 1 is tried, and any exception,
                // such as that index lying beyond the rows shown, is ignored.
                if (CurrentPager.QueryInfoOpt == QueryInfoType.FILTER)
                {
                    DataGridViewCell ce = this.getCell(this.cmpColumnName, this.curIDs);
                    if (ce != null)
                    {
                        this.dgvObj.CurrentCell = ce;
                    }
                }
                else
                {
                    try
                    {
                        this.dgvObj.CurrentCell = this.dgvObj[0, listOfRow.Count - 1];
                    }
                    catch
                    { ;}
                }
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void UpdateRecord(DataRow dr)
        {
            // dr is not used; the list is re-sorted and pages are rebound. Page 1 here is the
            // second page, and with no more than pageSize records it has no range, so that bind
            // does nothing.
            SortList(pagerSortByColumn, sortType);
            bShowAll = false;
            bClearCondit = true;
            InitialBind(dgvObj, dtInfo, 1, pageSize);
            try
            {
                this.dgvObj.Focus();
                if (this.dgvObj.Visible)
                {
                    // The cell is looked up by curIDs, the key saved by the last IDS call, and the
                    // current page is bound again afterwards.
                    DataGridViewCell ce = this.getCell(cmpColumnName, curIDs);
                    try
                    {
                        this.dgvObj.CurrentCell = ce;
                    }
                    catch
                    { ;}
                }
                InitialBind(dgvObj, dtInfo, pageNow, pageSize);
            }
            catch
            {
                // Any failure while selecting or rebinding falls back to the last page.
                this.dgvObj.Focus();
                this.SkipPage(EnumPager.LASTBUTTON);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void UpdateRecord(DataRow dr, string value)
        {
            SortList(pagerSortByColumn, sortType);
            bShowAll = false;
            bClearCondit = true;
            InitialBind(dgvObj, dtInfo, 1, pageSize);
            try
            {
                this.dgvObj.Focus();
                if (this.dgvObj.Visible)
                {
                    // Works like the other overload, but the record to select is found by the
                    // given value instead of curIDs.
                    DataGridViewCell ce = this.getCell(cmpColumnName, value);
                    try
                    {
                        this.dgvObj.CurrentCell = ce;
                    }
                    catch
                    { ;}
                }
                InitialBind(dgvObj, dtInfo, pageNow, pageSize);
            }
            catch
            {
                this.dgvObj.Focus();
                this.SkipPage(EnumPager.LASTBUTTON);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void RemoveRecord(DataRow dr, string value)
        {
            int errCount = 0;
            // Each selected grid row is mapped back to the first listed record with equal values;
            // with duplicate records, one of the duplicates is removed. Rows with no match are
            // counted and reported together.
            foreach (DataGridViewRow dgvr in this.dgvObj.SelectedRows)
            {
                try
                {
                    //dgv 绑定的是页表中的副本行，按值找出列表中对应的记录行
                    DataRow drThis = ((DataRowView)dgvr.DataBoundItem).Row;
                    listOfRow.Remove(listOfRow.First(r => r.ItemArray.SequenceEqual(drThis.ItemArray)));                   
                }
                catch
                {
                    errCount ++;
                    continue;
                }                
            }
            if (errCount >0)
            {
                FormMsgBox.Show("删除异常");
            }
            dgvObj.SuspendLayout();
            dgvObj.VirtualMode = false;
            this.dgvObj.CurrentCell = null;
            InitialBind(this.dgvObj, this.dtInfo, pageNow, pageSize);
            InitialBind(pageNow);

            this.dgvObj.Focus();            
            try
            {
               DataGridViewCell ce = this.getCell(cmpColumnName, value);
               
                this.dgvObj.CurrentCell = ce; 
        
            }
            catch
            {
                // Fallback selection: in FILTER mode with bDataContinue, the last row is selected;
                // otherwise the first row when the current page is within countPageNos, else the
                // last row.
                int currentPage = pageNow;
                try
                {
                    InitialBind(currentPage);
                    if (CurrentPager.QueryInfoOpt == QueryInfoType.FILTER)
                    {
                        if (bDataContinue)
                        {
                            DataGridViewRow row = this.dgvObj.Rows[dgvObj.RowCount - 1];
                            this.dgvObj.CurrentCell = row.Cells[0];
                            row.Selected = true;
                        }

                    }
                    else
                    {
                        int lastPageNo = countPageNos();
                        if (lastPageNo >= 1)
                        {
                            if (currentPage <= countPageNos())
                            {
                                DataGridViewRow row = this.dgvObj.Rows[0];
                                string cnValue = row.Cells[1].Value.ToString();
                                TreeNode tn = this.GetAppointTreeNodeFormDB("eqptCn", cnValue);
                                this.dgvObj.CurrentCell = row.Cells[0];
                                row.Selected = true;
                            }
                            else
                            {
                                DataGridViewRow row = this.dgvObj.Rows[this.dgvObj.RowCount - 1];
                                this.dgvObj.CurrentCell = row.Cells[0];
                                row.Selected = true;
                            }
                        }
                    }
                }
                catch
                { ;}
            }
            // This message is shown on every call, whether or not a record matched.
            FormMsgBox.Show("修改査询条件清空显示");
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void Clear()
        {
            // With the list empty, dtInfo returns _dtInfo, the same table that is passed back in.
            // InitialBind therefore keeps the empty list and binds an empty page 0 instead of
            // reloading the table's rows.
            this.listOfRow.Clear();
            this.dgvObj.CurrentCell = null;
            InitialBind(this.dgvObj, this.dtInfo, 0, pageSize);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void RemoveRecord(string value)
        {
            #region 删除记录
            try
            {
                this.dgvObj.Focus();
                // value is not used. Nothing happens on page 1 with no records. A grid with a
                // single row records its key in PagerBase.IDHasBeenDel, or, when it has none,
                // triggers the settings form's filter or moves to the previous page depending on
                // bClearCondit. Otherwise the selected rows are removed.
                if (pageNow == 1 && listOfRow.Count == 0)
                {
                    ;
                }
                else if (dgvObj.Rows.Count == 1)//当删除DGV表格中最后一条纪录时对查询按钮赋值↓
                {
                    IDS();
                    if (curIDs != null)
                    {
                        PagerBase.IDHasBeenDel = curIDs;
                    }
                    else if (EditSettingForm.set != null)
                    {
                        if (bClearCondit == false)
                            EditSettingForm.set.btnFilter.PerformClick();
                        else
                        {
                            this.SkipPage(EnumPager.PREVBUTTON);
                        }
                    }
                    //------------------------------------当删除DGV表格中最后一条纪录时对查询按钮赋值↑
                }
                else
                {
                    //置空当前单元格会清掉选中，先记下选中的行
                    List<DataGridViewRow> selRows = this.dgvObj.SelectedRows.Cast<DataGridViewRow>().ToList();
                    this.dgvObj.CurrentCell = null;
                    // With bDataContinue, PageChangingGnth goes through SwitchPage, which rebuilds
                    // the list from the table without rows marked Deleted, so removal then depends
                    // on the table itself.
                    if (bDataContinue)
                    {
                        InitialBind(this.dgvObj, this.dtInfo, pageNow, pageSize);
                        this.PageChangingGnth(pageNow);
                    }
                    else
                    {
                        //先从列表删去选中的行，再重绑当前页
                        foreach (DataGridViewRow dgvr in selRows)
                        {
                            DataRow drThis = ((DataRowView)dgvr.DataBoundItem).Row;
                            listOfRow.Remove(listOfRow.First(r => r.ItemArray.SequenceEqual(drThis.ItemArray)));
                        }
                        InitialBind(this.dgvObj, this.dtInfo, pageNow, pageSize);
                    }
                }
            }
            catch (Exception ex)
            {
                if (EditSettingForm.set != null)
                {
                    string gnth = EditSettingForm.set.lblCurrentGnthPageNoData.Text;
                    // The page label keeps its total: "3/7" becomes "0/7".
                    EditSettingForm.set.lblCurrentGnthPageNoData.Text = "0/" + gnth.Split('/')[1];
                    EditSettingForm.set.btnFirstPage.Visible = false;
                    EditSettingForm.set.btnPrevPage.Visible = false;
                    EditSettingForm.set.btnNextPage.Visible = false;
                    EditSettingForm.set.btnLastPage.Visible = false;
                    EditSettingForm.set.btnGnth.Visible = false;
                    EditSettingForm.set.tbGnthPage.Visible = false;
                }
                FormMsgBox.Show("没有找到匹配的数据\r\n  " + ex.ToString());
            }
            #endregion
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        #region 首页
        public override void PagePre()
        {
            // PagePre jumps to the first page, not the previous one.
            SkipPage(EnumPager.FIRSTBUTTON);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        #endregion
        #region 下一页
        public override void PageNext()
        {
            SkipPage(EnumPager.NEXTBUTTON);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        #endregion
        #region 跳转第xx页
        public override void PageTo(int pageToNo)
        {
            // Marks that a jump was requested before delegating to the base PageTo.
            bSkipClick = true;
            base.PageTo(pageToNo);
        }
        #endregion

    }    
}
