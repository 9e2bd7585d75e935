/*
 * Shows records a page at a time in a DataGridView. dtOriginal caches every record row. A DGVPager
 * built in OnLoad fills the grid with one page of that table at a time. MsgHandlerBody routes
 * workflow messages to AddObj, DelObj and UpdateObj, which change dtOriginal and the two hash
 * tables and then ask the pager to recount pages and redraw the current one. Each row holds its
 * record object in column 1. AddObj and DelObj key the hash tables by the record's primary key
 * plus the runtime type name of recordObj. Sorting rebuilds dtOriginal in the new order and hands
 * it back to the pager, and each change of the grid's DataSource reindexes the records through
 * DataSourceChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using VelriFen.CtrlRelCls;
using VelriFen.WorkFlow;
using VelriFen.MsgHandling.Msg;

namespace VelriFen.UCs
{
    public partial class UCDGVPagableList : UCBase
    {
        /// <summary>
        /// Template record: its runtime type name goes into every hash key that AddObj and DelObj
        /// build and decides which branch UpdateObj takes, so it must be set before any record
        /// message arrives; UpdateObj replaces it with the record it last updated.
        /// </summary>
        protected IDataObjForDataGridView recordObj;

        #region 数据调度相关
        /// <summary>
        /// 该表缓存了从数据库工作表中取出的符合条件的所有记录，包含多页的记录在内
        /// 注意dtOriginal必须从WorkTable.TB中取而不是database.TB中取，因为其
        /// 还没有commit到数据库中，到了界面上一切都要以workTable.tb为标准。
        /// workTable.tb中又包含两部分记录：原始记录和新数据记录
        /// </summary>
        public DataTable dtOriginal;

        /// <summary>
        /// 分页器
        /// </summary>
        public DGVPager pager;

        public DataTable dtCurrent;//这个表供dgv现实使用，来自原始表的数据切片后的一页数据
        /// <summary>
        /// 该哈希表用于保存从dtOriginal中取得的记录对应的指针
        /// </summary>
        public Hashtable htForDtOriginal;

        /// <summary>
        /// 该哈希表用于保存record实例及其对应的dgv行索引
        /// </summary>
        public Hashtable htForRecordObj;
        #endregion

        /// <summary>
        /// 屏蔽下一次Dgv的参数改变事件处理
        /// </summary>
        private bool bSortSumbit;

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public System.Windows.Forms.DataGridView dataGridView1;

        public UCDGVPagableList()
        {
            InitializeComponent();
        }

        public DataGridView Dgv
        {
            get { return dataGridView1; }
        }

        private void dataGridView1_Scroll(object sender, ScrollEventArgs e)
        {
            dataGridView1.Select();
        }

        public IDataObjForDataGridView RecordObj
        {
            get { return recordObj; }
            set { recordObj = value; }
        }

        protected override void OnLoad(EventArgs e)
        {
            // base.OnLoad raises the Load event, so UCDTUList_Load runs here, before the pager
            // below exists; the grid is already bound when the pager takes it over.
            base.OnLoad(e);
            
            #region 构建分页控件
            //根据编辑控件，绑定一个分页器
            pager = new DGVPager(this.dataGridView1, 10);
            //dgv 此时可能绑定的是 dtOriginal 的空副本，分页器按 dtOriginal 分页
            pager.dtInfo = dtOriginal;
            // Page 0 is drawn at once, so the grid stops showing the empty copy of dtOriginal
            // bound in UCDTUList_Load.
            pager.SwitchPage(0);
            #endregion
        }

        /// <summary>
        /// Each DataSource assignment below raises DataSourceChanged and so runs IndexRecords; the
        /// first one also makes the grid generate its columns from dtOriginal, firing ColumnAdded
        /// for each.
        /// </summary>
        private void UCDTUList_Load(object sender, EventArgs e)
        {
            // dtOriginal must be assigned before Load, or this line throws; an empty table is
            // still bound, so records added later show, and a message says it is empty.
            //为dgv绑定数据源，然后清空它的显示数据，为接下来的分页准备就绪
            dataGridView1.DataSource = dtOriginal;
            if (dtOriginal.Rows.Count <= 0)
            {
                MessageBox.Show("数据集为空.");
                return;
            }
            // Binding an empty copy of dtOriginal keeps the columns generated from it and clears
            // only the display; dtOriginal's rows stay for the pager to fill one page at a time.
            dataGridView1.DataSource = dtOriginal.Clone();
        }

        /// <summary>
        /// 该函数用来处理发送给列表控件的消息，当前的功能包括：
        /// 发送添加记录，更新记录，删除记录消息。当列表控件与数据控件
        /// 在布局的位置、大小及数据绑定上建立好关联关系后，通过消息机制
        /// 便可以让消息自动、直接与间接的对列表控件产生作用。
        /// </summary>
        /// <param name="msg"></param>
        public override void MsgHandlerBody(CMsg msg)
        {
            // The payload msgRecevied is cast to one record or to a list according to the code, so
            // a payload of the wrong type throws InvalidCastException; codes not listed are
            // ignored.
            switch (msg.msgCode)
            {
                case (int)EMsgCodes.ADD_RECORD://在列表控件中添加一条记录
                    {
                        AddObj((IDataObjForDataGridView)(msg.msgRecevied));
                        break;
                    }
                case (int)EMsgCodes.DEL_RECORD://在列表控件中删除一条记录
                    {
                        DelObj((IDataObjForDataGridView)(msg.msgRecevied));
                        break;
                    }
                case (int)EMsgCodes.UPDATE_RECORD://在列表控件中更新一条记录
                    {
                        UpdateObj((IDataObjForDataGridView)(msg.msgRecevied));
                        break;
                    }
                case (int)EMsgCodes.RELOAD_DATA://重新加载数据并显示
                    {
                        dgvRefresh((List<IDataObjForDataGridView>)(msg.msgRecevied));
                        break;
                    }
                case (int)EMsgCodes.ADD_RECORDS://在列表控件中添加多条记录
                    {
                        AddObjs((List<IDataObjForDataGridView>)(msg.msgRecevied));
                        break;
                    }
                case (int)EMsgCodes.DEL_RECORDS://在列表控件中删除多条记录
                    {
                        DelObjs((List<IDataObjForDataGridView>)(msg.msgRecevied));
                        break;
                    }
                case (int)EMsgCodes.UPDATE_RECORDS://在列表控件中更新多条记录
                    {
                        UpdateObjs((List<IDataObjForDataGridView>)(msg.msgRecevied));
                        break;
                    }
            }
        }

        /// <summary>
        /// 将新记录对象添加到哈希表和缓存列表中
        /// 该操作一般在：执行插入函数的时候用
        /// </summary>
        /// <param name="obj"></param>
        public virtual void AddObj(IDataObjForDataGridView obj, bool add2Lst=true)
        {
            //将其记录添加到htForRecord中.
            this.htForRecordObj.Add(this.dGVMngr.ObjManager.GetObjSummaryCWithHostObjType(obj.GetPrimaryKey(), this.recordObj.GetType().ToString()), obj);
            //然后进行分页重构
            if (add2Lst)
                this.dtOriginal.Rows.Add(ToOriginalRow(obj));
            // Hashtable.Add above throws ArgumentException for a key already present, so adding
            // the same record twice fails before dtOriginal changes; with add2Lst false the row
            // must already be in dtOriginal, as UpdateObj arranges. Pages are recounted first so
            // the redraw of the current page sees the new row count.
            this.pager.ReCalPageNumber();
            this.pager.SwitchPage(this.pager.curPage);
        }
        /// <summary>
        /// 从缓存列表和dgv（包括ht）中删除一个对象
        /// 该操作一般在：执行删除函数的时候用
        /// </summary>
        /// <param name="obj"></param>
        public virtual void DelObj(IDataObjForDataGridView obj)
        {
            //对dt中要删除的行，删除与之对应一行的对象实例
            //对应该行的对象实例应该在修改dataGridView1之前删除，因为dataGridView1被修改后
            //RowsCollectionForModify、htForRecord就不是你所想要的行了

            //有四个地方要删除与该对象对应的记录
            //从dgv中删除
            //从htForRecord中删除
            //从HtforDtOriginal中删除
            //从dtOriginal中删除

            //a)从dgv中删除
            for (int j = 0; j < dataGridView1.Rows.Count; j++)
            {
                // Records are matched by reference against the object in column 1, so an equal but
                // distinct instance finds no grid row.
                if (obj == dataGridView1.Rows[j].Cells[1].Value)
                {
                    dataGridView1.Rows.Remove(dataGridView1.Rows[j]);
                    break;
                }
            }
            //对应该行的对象实例应该在修改dtOriginal之前删除，因为dtOriginal被修改后
            //htForDtOriginal也可能会改变，也可能不是你所想要的行了
            //先按htForDtOriginal把该记录在dtOriginal中的行标记为删除(未知记录不动)
            DeleteOriginalRow(obj);
            //b)从htForRecord中删除
            htForRecordObj.Remove(dGVMngr.ObjManager.
                GetObjSummaryCWithHostObjType(obj.GetPrimaryKey(),
                this.recordObj.GetType().ToString()));

            //c)从HtforDtOriginal中删除
            htForDtOriginal.Remove(dGVMngr.ObjManager.
                GetObjSummaryCWithHostObjType(obj.GetPrimaryKey(),
                this.recordObj.GetType().ToString()));
            //d)从dt中删除
            for (int i = 0; i < dtOriginal.Rows.Count; i++)
            {
                // Removes the row of obj, marked Deleted above or earlier; other rows marked
                // Deleted stay.
                if (dtOriginal.Rows[i].RowState == DataRowState.Deleted && dtOriginal.Rows[i][1, DataRowVersion.Original] is IDataObjForDataGridView o && RecordKey(o) == RecordKey(obj))
                {
                    // Remove drops the row from dtOriginal altogether, so it no longer counts
                    // toward pages; break ends the scan after one match, since later indexes have
                    // shifted.
                    dtOriginal.Rows.Remove(dtOriginal.Rows[i]);
                    break;
                }
            }

            //进行分页重构
            pager.ReCalPageNumber();
            pager.SwitchPage(pager.curPage);
        }

        /// <summary>
        /// Empties both hash tables and every row of dtOriginal while its columns stay, then
        /// redraws the current page number over the empty table.
        /// </summary>
        public virtual void Clear()
        {
            htForRecordObj.Clear();
            htForDtOriginal.Clear();
            dtOriginal.Clear();

            pager.ReCalPageNumber();
            pager.SwitchPage(pager.curPage);
        }

        /// <summary>
        /// 该操作一般在：执行更新函数的时候用
        /// </summary>
        /// <param name="obj"></param>
        public virtual void UpdateObj(IDataObjForDataGridView obj)
        {
            //将实例动态更新操作抽象出来，使其可以适合任何类型的dgv
            if (recordObj.GetType().ToString() == "WxManager.UCInfo.RecordObjCtrl_SuperSetTable")
            {
                //为该记录找到其在工作表中的索引，同时得到最新的行索引
                /*******************************************************/
                

                //从htForDtOriginal由ObjID求得在dtOriginal中对应的Idx
                string ObjSummary = this.dGVMngr.ObjManager.GetObjSummaryC(obj);

                // This branch runs only when recordObj's full type name equals the fixed name
                // tested above. The summary key maps to a list of dtOriginal indexes, of which
                // only the first is used; a missing key gives null, and idxlst[0] then throws.
                List<int> idxlst = (List<int>)htForDtOriginal[ObjSummary];
                //将更新后的记录替换原始索引dtOriginal处的行:注意这里替换前先删除该索引处的过期记录
                dtOriginal.Rows[idxlst[0]].Delete();

                // Here the record object itself is cast to DataRow; InsertAt puts it at the old
                // index, so the record keeps its place in the page order.
                dtOriginal.Rows.InsertAt((DataRow)obj, idxlst[0]);

                /*******************************************************/
                //该记录已在 htForRecordObj 中，先去掉旧项再由 AddObj 以同一键加入
                htForRecordObj.Remove(RecordKey(obj));
                // The row is already in dtOriginal, so add2Lst is false and AddObj only restores
                // the hash entry, recounts pages and redraws.
                AddObj(obj, false);
            
                pager.SwitchPage(pager.curPage);
            }
            else
            {
                /**************************************************************************/
                //a)从DGV中修改
                for (int j = 0; j < dataGridView1.Rows.Count; j++)
                {
                    // Cells[1].RowIndex is the grid row's own index j, so this picks the displayed
                    // row at position obj.RowIndex; for example RowIndex 3 matches the fourth row
                    // on the page.
                    if (dataGridView1.Rows[j].Cells[1].RowIndex == obj.RowIndex)
                    {
                        ((DataRowView)dataGridView1.Rows[j].DataBoundItem).Row.ItemArray = obj.toDataRow(res).ItemArray;
                        // Assigning ItemArray writes every column of the bound row at once, so the
                        // visible row changes without a pager redraw.
                        break;
                    }
                }
                /*******************************************************/
                //从htForDtOriginal由ObjID求得在dtOriginal中对应的Idx
                string ObjSummary = this.dGVMngr.ObjManager.GetObjSummaryC(obj);

                List<int> idxlst = (List<int>)htForDtOriginal[ObjSummary];
                //将更新后的记录替换原始索引dtOriginal处的行
                dtOriginal.Rows.RemoveAt(idxlst[0]);
                // RemoveAt followed by InsertAt at the same index keeps dtOriginal's row order, so
                // the record stays on its page when the pager next redraws.
                dtOriginal.Rows.InsertAt(ToOriginalRow(obj), idxlst[0]);
                /*******************************************************/             
            }
            // From here on, AddObj and DelObj build their hash keys from this record's type name,
            // and the branch test above also uses it.
            recordObj = obj;
        }

        private void dataGridView1_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
           
        }

        /// <summary>
        /// 为dgv的自动列调整算法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridView1_ColumnAdded(object sender, DataGridViewColumnEventArgs e)
        {
            //表头点击只由 SortColum 对全部页排序，dgv 不再先自行把当前页反向排序
            e.Column.SortMode = DataGridViewColumnSortMode.Programmatic;
            // Columns whose bound property name contains Title get a fixed width of 50 pixels; the
            // others keep the default width.
            if (e.Column.DataPropertyName.Contains("Title"))
            {
                e.Column.Width = 50;

            }
        }
        private void dataGridView1_DataSourceChanged(object sender, EventArgs e)
        {
            //dtOriginal 每次变动后分页器都会重新绑定，此时重建记录的哈希表
            IndexRecords();
        }

        /// <summary>
        /// 根据某列的信息自动完成排序
        /// </summary>
        /// <param name="colIndex"></param>
        public void SortColum(int colIndex)
        {
            // The flag is set before the empty check, so even a call that returns at once makes
            // the next header click only clear it.
            bSortSumbit = true;
            if (dtOriginal.Rows.Count <= 0)
            {
                return;
            }
            // The grid's current order picks the next direction: none or ascending gives
            // descending, descending gives ascending. Three sorts in a row go descending,
            // ascending, descending.
            if (dataGridView1.SortOrder == SortOrder.None)
            {
                dataGridView1.Sort(dataGridView1.Columns[colIndex], ListSortDirection.Descending);

                DataTable dtNew = new DataTable();
                // The clone has dtOriginal's columns but no rows; ImportRow then copies each row
                // with its values and row state.
                dtNew = dtOriginal.Clone();
                int j = 0;
                // Copies all rows of dtOriginal, every page, in the order the grid column was
                // just sorted in.
                foreach (DataRow dr in SortedOriginalRows())
                {
                    dtNew.ImportRow(dr);
                    j++;
                }

                // Replaces the cached table with the reordered copy; htForDtOriginal is rebuilt
                // when the pager rebinds the page.
                dtOriginal = dtNew;
            }
            else if (dataGridView1.SortOrder == SortOrder.Ascending)
            {
                dataGridView1.Sort(dataGridView1.Columns[colIndex], ListSortDirection.Descending);
                DataTable dtNew = new DataTable();
                dtNew = dtOriginal.Clone();
                int j = 0;
                foreach (DataRow dr in SortedOriginalRows())
                {
                    dtNew.ImportRow(dr);
                    j++;
                }

                dtOriginal = dtNew;
            }
            else
            {
                dataGridView1.Sort(dataGridView1.Columns[colIndex], ListSortDirection.Ascending);

                DataTable dtNew = new DataTable();
                dtNew = dtOriginal.Clone();
                int j = 0;
                foreach (DataRow dr in SortedOriginalRows())
                {
                    dtNew.ImportRow(dr);
                    j++;
                }

                dtOriginal = dtNew;
            }
            // The pager still holds the old table, so it is pointed at the new dtOriginal before
            // pages are recounted; the same page number is then shown in the new order.
            pager.dtInfo = dtOriginal;
            pager.ReCalPageNumber();
            pager.SwitchPage(pager.curPage);
        }

        /// <summary>
        /// 根据表头排序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridView1_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // A click made right after SortColum was called from elsewhere only clears the flag;
            // a click's own sort clears it too, so the next click sorts again.
            if (bSortSumbit)
            {
                bSortSumbit = false;
            }
            else
            {
                SortColum(e.ColumnIndex);
                bSortSumbit = false;
            }
        }

        /// <summary>
        /// Reads only the rows now in the grid, which is the current page; GetAllObjsInAllPage
        /// reads dtOriginal instead.
        /// </summary>
        public List<IDataObjForDataGridView> GetCurObjs()
        {
            List<IDataObjForDataGridView> lst = new List<IDataObjForDataGridView>();
            for(int i = 0; i < dataGridView1.Rows.Count; i++)
            {
                // The record sits in column 1 of its row.
                lst.Add((IDataObjForDataGridView)( dataGridView1.Rows[i].Cells[1].Value));
            }
            return lst;
        }

        public List<IDataObjForDataGridView> GetAllObjsInAllPage()
        {
            List<IDataObjForDataGridView> lst = new List<IDataObjForDataGridView>();
            // Every page's rows are in dtOriginal; each holds its record in column 1. Rows
            // marked deleted are on no page.
            for (int i = 0; i < dtOriginal.Rows.Count; i++)
            {
                if (dtOriginal.Rows[i].RowState == DataRowState.Deleted)
                    continue;
                lst.Add((IDataObjForDataGridView)dtOriginal.Rows[i][1]);
            }
            return lst;
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so the check skips it; base.Dispose
            // still disposes the grid as a child control.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Location = new System.Drawing.Point(0, 0);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.dataGridView1_Scroll);
            this.dataGridView1.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dataGridView1_CellPainting);
            this.dataGridView1.ColumnAdded += new System.Windows.Forms.DataGridViewColumnEventHandler(this.dataGridView1_ColumnAdded);
            this.dataGridView1.DataSourceChanged += new System.EventHandler(this.dataGridView1_DataSourceChanged);
            this.dataGridView1.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView1_ColumnHeaderMouseClick);
            // 
            // UCDGVPagableList
            // 
            this.Controls.Add(this.dataGridView1);
            this.Name = "UCDGVPagableList";
            this.Load += new System.EventHandler(this.UCDTUList_Load);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
