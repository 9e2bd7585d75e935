using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VelriFen.CtrlRelCls;
using VelriFen.Globals;
using Xunit;

namespace CommManager.Tests
{
    public class GridTests
    {
        static Form Shown(Control control)
        {
            var form = new Form { Size = new Size(500, 400), StartPosition = FormStartPosition.Manual, Location = new Point(50, 50) };
            form.Controls.Add(control);
            form.Show();
            Application.DoEvents();
            return form;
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
                DataGridViewOp.SelectRowByColumn(dgv, "Value", "B", true);
                Assert.Equal(1, dgv.CurrentCell.RowIndex);
                Assert.Equal("Value", dgv.CurrentCell.OwningColumn.Name);
                Assert.True(dgv.Rows[1].Selected);

                dgv.Columns[0].Width = 70;
                dgv.Columns[1].Width = 120;
                List<string> widths = DataGridViewOp.GetColumnWidth(dgv);
                dgv.Columns[0].Width = dgv.Columns[1].Width = 40;
                DataGridViewOp.CoorColumnWidth(dgv, widths);
                Assert.Equal(new[] { 70, 120 }, dgv.Columns.Cast<DataGridViewColumn>().Select(c => c.Width));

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

                man.VisiblePageFromName("p2", false);
                Assert.Equal(new[] { "p0", "p1", "p3" }, tab.TabPages.Cast<TabPage>().Select(p => p.Name));
                man.VisiblePageFromText("P2", true);
                Assert.Same(p2, tab.TabPages[2]);

                man.VisibleFromPage(tab.TabPages[0], false);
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
            CusEventManager.RemoveEvent(owner, "Unknown", first);
            calls.Clear();
            ((EventHandler)CCommonFun.GetCommonDic()[owner]["Saved"])(owner, EventArgs.Empty);
            Assert.Equal(new[] { "second" }, calls);
            Assert.Same(first, CCommonFun.GetCommonDic()[owner]["Loaded"]);
        }
    }
}
