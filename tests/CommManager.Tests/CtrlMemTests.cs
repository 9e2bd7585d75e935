/*
 * Checks that a memory-fed form loads its controls from HOLDTREG registers, writes an edited value
 * back, refreshes the controls whose expressions read that register, and shows or hides controls
 * and tab pages by their visibility codes. Each case installs its own UI definition lines through
 * WithForm. It fills registers and adds controls in setUp, before the form is shown. Then it
 * drives CtrlMemOp and checks control text, visibility and register values.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using VelriFen.ControllerFrame;
using VelriFen.Frms;
using VelriFen.Real_Mem_Ctrl;
using Xunit;

namespace CommManager.Tests
{
    // UICntDicRef.Dic is process-wide, as in the binding tests.
    [Collection("ControllerFrame")]
    public class CtrlMemTests
    {
        // A memory-fed form over HOLDTREG whose controls take their configuration from UI definition lines.
        internal static void WithForm(string[] lines, Action<FrmBaseMemCtrl, MemsManager> setUp, Action<FrmBaseMemCtrl, MemsManager> act)
        {
            UICntDic old = UICntDicRef.Dic;
            // The previous dictionary is kept so the finally block can put it back even when setUp
            // or act throws.
            UICntDicRef.Dic = BindingTests.Load(lines);
            var mems = BindingTests.Regs();
            var form = new FrmBaseMemCtrl { Mems = mems };
            try
            {
                // setUp runs before Show so the registers and controls are already in place when
                // the shown form loads; DoEvents lets it finish its pending messages before act
                // asserts.
                setUp(form, mems);
                form.Show();
                Application.DoEvents();
                act(form, mems);
            }
            finally
            {
                form.Dispose();
                UICntDicRef.Dic = old;
            }
        }

        static ushort Reg(MemsManager mems, int addr)
        {
            // v starts at 0 and is passed by ref, so the result stays 0 if the read leaves it
            // untouched.
            ushort v = 0;
            mems.GetUshortValue("HOLDTREG", addr, ref v);
            return v;
        }

        [Fact]
        public void FormLoadsFromMemorySavesAnEditAndRefreshesTheDependentControl()
        {
            // Worked numbers: with HOLDTREG 2 at 5, lblDouble shows 5*2+0x10 = 26; after the edit
            // writes 21 it shows 21*2+16 = 58. lblOther reads only HOLDTREG 3, so its 44 stays.
            var txt = new TextBox { Name = "txtSpeed" };
            var lbl = new Label { Name = "lblDouble" };
            WithForm(new[] {
                "txtSpeed=$(WriteAddr|HOLDTREGR2:R)$(ParaExps|HOLDTREGR2:R)",
                "lblDouble=$(ReadAddr|HOLDTREGR2:R)$(ParaExps|HOLDTREGR2:R*2+0x10)",
                "lblOther=$(ReadAddr|HOLDTREGR3:R)$(ParaExps|p0*10+HOLDTREGR3:R)" },
                (form, mems) =>
                {
                    mems.SetUshortValue("HOLDTREG", 2, 5);
                    mems.SetUshortValue("HOLDTREG", 3, 4);
                    form.Controls.AddRange(new Control[] { txt, lbl, new Label { Name = "lblOther" } });
                },
                (form, mems) =>
                {
                    Assert.Equal("5", txt.Text);
                    Assert.Equal("26", lbl.Text);
                    Assert.Equal("44", form.Controls["lblOther"].Text);

                    txt.Text = "21";
                    // Saving writes 21 to HOLDTREG 2 through the write address, and the next
                    // asserts show lblDouble refreshed without any further call.
                    form.CtrlMemOp.TrySaveCtrlDataToMemEach(txt, mems);
                    Assert.Equal(21, Reg(mems, 2));
                    Assert.Equal("58", lbl.Text);
                    Assert.Equal("44", form.Controls["lblOther"].Text);   // HOLDTREG 3 did not change

                    // a read-only control (no write address) writes nothing and has no write range
                    lbl.Text = "99";
                    form.CtrlMemOp.TrySaveCtrlDataToMemEach(lbl, mems);
                    Assert.Equal(21, Reg(mems, 2));
                    // The read-only label yields one memory range, while the text box, with both
                    // an expression and a write address, yields two.
                    Assert.Single(form.CtrlMemOp.ConsMmRangeFromCtrl(lbl, mems));
                    Assert.Equal(2, form.CtrlMemOp.ConsMmRangeFromCtrl(txt, mems).Count);
                });
        }

        [Fact]
        public void ControlsInsidePanelsAndTabPagesLoadAndRefreshAndAHiddenControlShowsAgain()
        {
            // The controls sit inside a Panel, a TabPage and a GroupBox, so loading and refreshing
            // must reach nested controls, not only the form's direct children.
            var txt = new TextBox { Name = "txtSpeed" };
            var lbl = new Label { Name = "lblDouble" };
            var lblV = new Label { Name = "lblV" };
            WithForm(new[] {
                "txtSpeed=$(WriteAddr|HOLDTREGR2:R)$(ParaExps|HOLDTREGR2:R)",
                "lblDouble=$(ReadAddr|HOLDTREGR2:R)$(ParaExps|HOLDTREGR2:R*2)",
                "lblV=$(ReadAddr|HOLDTREGR4:R)$(ParaExps|HOLDTREGR4:R)$(viCode|(_lblV==1))" },
                (form, mems) =>
                {
                    mems.SetUshortValue("HOLDTREG", 2, 5);
                    var panel = new Panel();
                    panel.Controls.Add(txt);
                    var tab = new TabControl();
                    tab.TabPages.Add(new TabPage { Name = "tabPage1" });
                    tab.TabPages[0].Controls.Add(lbl);
                    var grp = new GroupBox();
                    grp.Controls.Add(lblV);
                    form.Controls.AddRange(new Control[] { panel, tab, grp });
                },
                (form, mems) =>
                {
                    Assert.Equal(new[] { "5", "10" }, new[] { txt.Text, lbl.Text });
                    txt.Text = "21";
                    form.CtrlMemOp.TrySaveCtrlDataToMemEach(txt, mems);
                    Assert.Equal("42", lbl.Text);
                    // lblV's code compares its own value with 1, so HOLDTREG 4 at 0 hides it and
                    // at 1 shows it again after each ShowControlEachControledByMem.
                    foreach (var (v, shown) in new[] { (0, false), (1, true) })
                    {
                        mems.SetUshortValue("HOLDTREG", 4, (ushort)v);
                        form.CtrlMemOp.ShowControlEachControledByMem(lblV, mems);
                        Assert.Equal(shown, lblV.Visible);
                    }
                });
        }

        [Fact]
        public void TabPageFollowsItsVisibilityCode()
        {
            var tab = new TabControl { Name = "tabMain" };
            var page1 = new TabPage { Name = "tabPage1" };
            var page2 = new TabPage { Name = "tabPage2" };
            // tabPage2 shows when its own value is 1 or HOLDTREG 7 is above 2; with both registers
            // at 0 it starts out of the TabPages collection.
            WithForm(new[] { "tabPage2=$(ReadAddr|HOLDTREGR6:R)$(viCode|(_tabPage2==1)|(HOLDTREGR7:R>2))" },
                (form, mems) =>
                {
                    tab.TabPages.AddRange(new[] { page1, page2 });
                    form.Controls.Add(tab);
                },
                (form, mems) =>
                {
                    Assert.Equal(new[] { page1 }, tab.TabPages.Cast<TabPage>());
                    mems.SetUshortValue("HOLDTREG", 6, 1);
                    // The update comes through a change message for the one-register range 6 to 6
                    // rather than a direct call.
                    form.CtrlMemOp.SendMemChangeMsg(form.CtrlMemOp.ConsMmRange("HOLDTREG", 6, 6), form);
                    Assert.Equal(new[] { page1, page2 }, tab.TabPages.Cast<TabPage>());
                    mems.SetUshortValue("HOLDTREG", 6, 0);
                    // Register 6 returns to 0 but 7 becomes 3, so the second condition keeps the
                    // page; setting 7 to 0 then removes it.
                    mems.SetUshortValue("HOLDTREG", 7, 3);   // the other operand of the code
                    form.CtrlMemOp.SendMemChangeMsg(form.CtrlMemOp.ConsMmRange("HOLDTREG", 7, 7), form);
                    Assert.Equal(2, tab.TabPages.Count);
                    mems.SetUshortValue("HOLDTREG", 7, 0);
                    form.CtrlMemOp.SendMemChangeMsg(form.CtrlMemOp.ConsMmRange("HOLDTREG", 7, 7), form);
                    Assert.Single(tab.TabPages);
                });
        }

        [Fact]
        public void InteractionLabelListsOneNodePerTag()
        {
            // with PsBc an expression that cannot be calculated stands as -1
            var lbl = new Label { Name = "lblNodes" };
            // Five expressions, one of them NA that cannot be calculated, are expected to give
            // five comma-separated entries.
            WithForm(new[] { "lblNodes=$(PsBc|1)$(ParaExps|HOLDTREGR1:R+1|2|3|4|NA)" }, (form, mems) => { },
                (form, mems) =>
                {
                    form.CtrlMemOp.TryLoadInterationCtrlDataEach(lbl, mems);
                    Assert.Equal("1,2,3,4,11", lbl.Text);
                });
        }

        [Fact]
        public void AControlOnHiddenTabPagesIsBroughtIntoView()
        {
            // The label is on the second page of an inner TabControl that is itself on the second
            // page of an outer one, so VisiableTabPage must select index 1 at both levels.
            var outer = new TabControl();
            var inner = new TabControl();
            outer.TabPages.AddRange(new[] { new TabPage(), new TabPage() });
            inner.TabPages.AddRange(new[] { new TabPage(), new TabPage() });
            outer.TabPages[1].Controls.Add(inner);
            var lbl = new Label();
            inner.TabPages[1].Controls.Add(lbl);
            using (var form = new Form())
            {
                form.Controls.Add(outer);
                form.Show();
                new CtrlAndMemOp().VisiableTabPage(lbl);
                Assert.Equal(new[] { 1, 1 }, new[] { outer.SelectedIndex, inner.SelectedIndex });
            }
        }

        [Fact]
        public void AnExpressionNamingAnUnknownRegisterFails()
        {
            var lbl = new Label { Name = "lblLost", Text = "old" };
            WithForm(new[] { "lblLost=$(ReadAddr|HOLDTREGR1:R)$(ParaExps|NOSUCHR1:R+1)" }, (form, mems) => { },
                (form, mems) =>
                {
                    // NOSUCHR1 names a register area the MemsManager does not hold; the load
                    // throws an ArgumentException naming it, and the label keeps its old text.
                    var e = Assert.Throws<ArgumentException>(() => form.CtrlMemOp.TryLoadAllViewStyleControlDataEach(lbl, mems));
                    Assert.Contains("NOSUCHR1:R", e.Message);
                    Assert.Equal("old", lbl.Text);
                });
        }
    }
}
