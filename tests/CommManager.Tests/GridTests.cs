/*
 * Exercises grid helpers on shown windows. It covers the pageable list reacting to add, update and
 * delete messages, page switches and header sorts, and the DGVPager over a plain DataTable. It
 * also checks DataGridViewOp's row selection and its column width and visibility round trips.
 * Further cases cover TabCtrlVisibleManager hiding and restoring pages, and CusEventManager's
 * per-owner named handlers. Rec supplies the scheme and rows, Send wraps a record in a CMsg for
 * the list's handler, and Shows reads the visible rows as ID=Num.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using VelriFen.CtrlRelCls;
using VelriFen.Globals;
using VelriFen.MsgHandling.Msg;
using VelriFen.UCs;
using VelriFen.WorkFlow;
using Xunit;

namespace CommManager.Tests
{
    public class GridTests
    {
        static Form Shown(Control control)
        {
            // The form is shown and its messages pumped so the control gets its handle, layout and
            // binding before asserts read rows; callers dispose the form with using.
            var form = new Form { Size = new Size(500, 400), StartPosition = FormStartPosition.Manual, Location = new Point(50, 50) };
            form.Controls.Add(control);
            form.Show();
            Application.DoEvents();
            return form;
        }

        // A record as a program writes one: its row holds the record itself in column 1.
        class Rec : DataObjForDataGridView
        {
            public int Num;
            public Rec(string id, int num) { ID = id; Num = num; }
            protected override void AddColumns(ref DataTable dt)
            {
                dt.Columns.Add("ID");
                // The Rec column is typed object and holds the record itself, so each row carries
                // its record.
                dt.Columns.Add("Rec", typeof(object));
                dt.Columns.Add("Num", typeof(int));
            }
            protected override void ValueToDataRow(ref DataRow dr, ResourceCulture res)
            {
                dr["ID"] = ID;
                dr["Rec"] = this;
                dr["Num"] = Num;
            }
        }

        static void Send(UCDGVPagableList list, EMsgCodes code, object record) =>
            list.MsgHandler(new CMsg { msgCode = (int)code, msgRecevied = record });

        static string[] Shows(UCDGVPagableList list) =>
            list.Dgv.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["ID"].Value + "=" + r.Cells["Num"].Value).ToArray();

        [Fact]
        public void PageableListFollowsRecordMessagesPagesAndSortsByHeader()
        {
            var first = new Rec("r00", 0);
            var list = new UCDGVPagableList { Dock = DockStyle.Fill, RecordObj = first, dtOriginal = first.GetDtScheme() };
            list.dtOriginal.Rows.Add(first.toDataRow(null).ItemArray);
            using (Shown(list))
            {
                Assert.Equal(new[] { "r00=0" }, Shows(list));
                // Fourteen added records plus the first make 15, which at 10 rows per page gives
                // two pages, the first ending at r09.
                Send(list, EMsgCodes.ADD_RECORDS, Enumerable.Range(1, 14).Select(i => (IDataObjForDataGridView)new Rec("r" + i.ToString("00"), i)).ToList());
                Assert.Equal(2, list.pager.pageCount);
                Assert.Equal(10, list.Dgv.Rows.Count);
                Assert.Equal("r09=9", Shows(list)[9]);

                list.pager.SwitchPage(1);
                Assert.Equal(new[] { "r10=10", "r11=11", "r12=12", "r13=13", "r14=14" }, Shows(list));
                // Page index 2 is past the last page, so the list stays on page 1 with its five
                // rows.
                list.pager.SwitchPage(2);
                Assert.Equal(1, list.pager.curPage);
                Assert.Equal(5, list.Dgv.Rows.Count);

                // RowIndex 2 is the third row of the current page, r12, whose Num becomes 120.
                // GetCurObjs()[3] is r13, and deleting an ID the list lacks changes nothing.
                Send(list, EMsgCodes.UPDATE_RECORD, new Rec("r12", 120) { RowIndex = 2 });
                Send(list, EMsgCodes.DEL_RECORD, list.GetCurObjs()[3]);
                Send(list, EMsgCodes.DEL_RECORD, new Rec("nosuch", 0));
                Assert.Equal(new[] { "r10=10", "r11=11", "r12=120", "r14=14" }, Shows(list));
                Assert.Equal(14, list.GetAllObjsInAllPage().Count);

                // The first sort on column 2 (Num) is descending across all pages, giving 120, 14,
                // 11 first; the second sort reverses it to ascending from r00.
                list.SortColum(2);
                list.pager.SwitchPage(0);
                Assert.Equal(new[] { "r12=120", "r14=14", "r11=11" }, Shows(list).Take(3));
                list.SortColum(2);
                Assert.Equal(new[] { "r00=0", "r01=1" }, Shows(list).Take(2));
                list.pager.SwitchPage(1);
                // Ascending, page 1 holds r10, r11, r14, r12, so RowIndex 2 updates r14 to 140.
                Send(list, EMsgCodes.UPDATE_RECORD, new Rec("r14", 140) { RowIndex = 2 });
                list.pager.SwitchPage(1);
                Assert.Equal(new[] { "r10=10", "r11=11", "r12=120", "r14=140" }, Shows(list));
            }
        }

        [Fact]
        public void PageableListDropsTheDeletedRecordsOwnRowAndSortsAllPagesOnEachHeaderClick()
        {
            var recs = Enumerable.Range(0, 14).Select(i => new Rec("r" + i.ToString("00"), i)).ToList();
            var list = new UCDGVPagableList { Dock = DockStyle.Fill, RecordObj = recs[0], dtOriginal = recs[0].GetDtScheme() };
            recs.ForEach(r => list.dtOriginal.Rows.Add(r.toDataRow(null).ItemArray));
            // AcceptChanges first makes Delete mark r01 as Deleted rather than drop it, so the
            // list must skip a row still in the table.
            list.dtOriginal.AcceptChanges();
            list.dtOriginal.Rows[1].Delete();
            using (Shown(list))
            {
                Send(list, EMsgCodes.DEL_RECORD, recs[3]);
                // Only r01 is in the Deleted state, so the r03 row left the table outright; 12
                // records are the 14 less those two.
                Assert.Equal(new object[] { "r01" }, list.dtOriginal.Select(null, null, DataViewRowState.Deleted).Select(r => r["ID", DataRowVersion.Original]));
                Assert.Equal(12, list.GetAllObjsInAllPage().Count);

                // OnColumnHeaderMouseClick is protected, so reflection raises a real click on the
                // column 2 header; successive clicks give descending, ascending, descending over
                // all pages.
                var click = typeof(DataGridView).GetMethod("OnColumnHeaderMouseClick", BindingFlags.NonPublic | BindingFlags.Instance);
                foreach (var first in new[] { "r13=13", "r00=0", "r13=13" })
                {
                    click.Invoke(list.Dgv, new object[] { new DataGridViewCellMouseEventArgs(2, -1, 5, 5, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)) });
                    Assert.Equal(first, Shows(list)[0]);
                }
            }
        }

        [Fact]
        public void PagerKeepsItsListThroughAddUpdateRemoveAndClear()
        {
            var table = new DataTable();
            table.Columns.Add("ID");
            foreach (var id in new[] { "b", "d", "a", "e", "c" }) table.Rows.Add(id);
            var dgv = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, DataSource = table };
            using (Shown(dgv))
            {
                // Three rows per page; after InitialBind(1) the second page shows e, c and the
                // added f.
                var pager = new DGVPager(dgv, 3);
                Func<string> shows = () => string.Join(",", dgv.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value));
                DataRow added = table.NewRow();
                added["ID"] = "f";
                pager.AddRecord(added);
                pager.InitialBind(1);
                Assert.Equal("e,c,f", shows());

                dgv.Sort(dgv.Columns[0], ListSortDirection.Descending);
                pager.SwitchPage(0);
                pager.UpdateRecord(table.Rows[0]);
                Assert.Equal("e,d,c", shows());
                // The expected e, c, b shows that d, the selected row 1, is removed by the call
                // with a null first argument.
                dgv.Rows[1].Selected = true;
                MemoryTests.ClosingBoxes(() => pager.RemoveRecord(null, "e"));
                Assert.Equal("e,c,b", shows());
                dgv.Rows[1].Selected = true;
                // Removing c by value pulls a up from the next page.
                pager.RemoveRecord("c");
                Assert.Equal("e,b,a", shows());
                // pageCount is one past the last page index, so PageTo ignores it and curPage
                // stays 0.
                pager.PageTo(pager.pageCount);
                Assert.Equal(0, pager.curPage);
                pager.Clear();
                Assert.Equal("", shows());
            }
        }

        [Fact]
        public void RowIsSelectedByValueAndColumnWidthsAndVisibilityAreRestored()
        {
            var dgv = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false };
            dgv.Columns.Add("Name", "Name");
            dgv.Columns.Add("Value", "Value");
            foreach (var n in new[] { "a", "b", "c" }) dgv.Rows.Add(n, n.ToUpper());
            using (Shown(dgv))
            {
                // The row whose Value cell holds B becomes current, with that cell as CurrentCell
                // and the row selected.
                DataGridViewOp.SelectRowByColumn(dgv, "Value", "B", true);
                Assert.Equal(1, dgv.CurrentCell.RowIndex);
                Assert.Equal("Value", dgv.CurrentCell.OwningColumn.Name);
                Assert.True(dgv.Rows[1].Selected);

                dgv.Columns[0].Width = 70;
                dgv.Columns[1].Width = 120;
                // Widths come back as strings in column order, and CoorColumnWidth applies them by
                // position.
                List<string> widths = DataGridViewOp.GetColumnWidth(dgv);
                dgv.Columns[0].Width = dgv.Columns[1].Width = 40;
                DataGridViewOp.CoorColumnWidth(dgv, widths);
                Assert.Equal(new[] { 70, 120 }, dgv.Columns.Cast<DataGridViewColumn>().Select(c => c.Width));

                // Visibility is given as one "True" or "False" string per column, in order.
                DataGridViewOp.CoorColumnVi(dgv, new List<string> { "True", "False" });
                Assert.True(dgv.Columns[0].Visible);
                Assert.False(dgv.Columns[1].Visible);
            }
        }

        [Fact]
        public void HiddenTabPageReturnsToItsIndexByNameTextOrPage()
        {
            var tab = new TabControl { Dock = DockStyle.Fill };
            foreach (var n in new[] { "p0", "p1", "p2", "p3" }) tab.TabPages.Add(new TabPage(n.ToUpper()) { Name = n });
            using (Shown(tab))
            {
                var man = new TabCtrlVisibleManager();
                man.AddTabCtrl(tab);
                TabPage p2 = tab.TabPages[2];

                // Hiding p2 by name removes it from TabPages; restoring it by its text P2 puts the
                // same page object back at index 2.
                man.VisiblePageFromName("p2", false);
                Assert.Equal(new[] { "p0", "p1", "p3" }, tab.TabPages.Cast<TabPage>().Select(p => p.Name));
                man.VisiblePageFromText("P2", true);
                Assert.Same(p2, tab.TabPages[2]);

                man.VisibleFromPage(tab.TabPages[0], false);
                // An unknown name is ignored; restoring p0 through the names list returns it to
                // index 0.
                man.VisiblePageFromName("nosuch", false);
                Assert.Equal(new[] { "p1", "p2", "p3" }, tab.TabPages.Cast<TabPage>().Select(p => p.Name));
                man.VisiblePageFromNames(new[] { "p0" }, true);
                Assert.Equal(new[] { "p0", "p1", "p2", "p3" }, tab.TabPages.Cast<TabPage>().Select(p => p.Name));
            }
        }

        [Fact]
        public void NamedEventReachesItsHandlersUntilRemoved()
        {
            var owner = new object();
            var calls = new List<string>();
            EventHandler first = (s, e) => calls.Add("first");
            EventHandler second = (s, e) => calls.Add("second");
            CusEventManager.AddEvent(owner, "Saved", first);
            CusEventManager.AddEvent(owner, "Saved", second);
            CusEventManager.AddEvent(owner, "Loaded", first);
            ((EventHandler)CCommonFun.GetCommonDic()[owner]["Saved"])(owner, EventArgs.Empty);
            Assert.Equal(new[] { "first", "second" }, calls);

            CusEventManager.RemoveEvent(owner, "Saved", first);
            // Removing from a name never added leaves everything as it was, and Loaded still holds
            // first alone.
            CusEventManager.RemoveEvent(owner, "Unknown", first);
            calls.Clear();
            ((EventHandler)CCommonFun.GetCommonDic()[owner]["Saved"])(owner, EventArgs.Empty);
            Assert.Equal(new[] { "second" }, calls);
            Assert.Same(first, CCommonFun.GetCommonDic()[owner]["Loaded"]);
        }
    }
}
