/*
 * Drives PrintBase's page handler directly and checks which text lines land on which page. A form
 * of labels, bound to print controllers through MemBaseTests.Setup, is filled with memory values,
 * then printed with margins that hold four lines, so the output splits across pages. Print calls
 * the handler until no more pages remain, checks that the page count matches printPages, and
 * returns each page's StringPrint texts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.MemBaseEx.Print;
using VelriFen.ControllerFrame.Print;
using VelriFen.ControllerFrame.Printing;
using VelriFen.LittleDB;
using VelriFen.LittleDB.MemDB;
using VelriFen.Xml;
using Xunit;

namespace CommManager.Tests
{
    /// <summary>
    /// xUnit never runs test classes of one collection in parallel, and this test swaps the global
    /// ConfigFileManager.Current.
    /// </summary>
    [Collection("ControllerFrame")]
    public class PrintTests
    {
        // PrintDocument's page loop: Mono's PrintDocument.Print needs an installed printer even for a preview,
        // so the pages are drawn on a bitmap; gives the lines of each page built.
        static List<string[]> Print(PrintBase p, Rectangle margins)
        {
            // The handler is private; it is invoked with a null sender and a fresh args object for
            // each page.
            var handler = typeof(PrintBase).GetMethod("printdoc_PrintPage", BindingFlags.NonPublic | BindingFlags.Instance);
            int printed = 0;
            using (var bmp = new Bitmap(margins.Right, margins.Bottom))
            using (var g = Graphics.FromImage(bmp))
            {
                PrintPageEventArgs e;
                do
                {
                    e = new PrintPageEventArgs(g, margins, margins, new PageSettings());
                    handler.Invoke(p, new object[] { null, e });
                    // A cancelled call yields no page and ends the loop.
                    printed += e.Cancel ? 0 : 1;
                } while (e.HasMorePages && !e.Cancel);
            }
            var pages = (LinkedList<object>)typeof(PrintBase).GetField("printPages", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(p);
            Assert.Equal(pages.Count, printed);
            // Every item on a page is expected to be a StringPrint; any other item type makes the
            // cast throw.
            return pages.Select(pg => ((List<ItemPrintBase>)pg).Cast<StringPrint>().Select(x => x.str).ToArray()).ToList();
        }

        [Fact]
        public void FormFieldsPrintAsNameValueLinesOverTwoPages()
        {
            var cons = new ControllerBase[] { new LabelViewSignPrint { ID = "sign" }, new PrintPercentAndValue { ID = "pv" }, new PrintBits2Strs { ID = "bits" },
                new PrintCheckBox { ID = "chk" }, new PrintComboBox { ID = "cmb" }, new PrintIfFmt { ID = "if" }, new PrintTextBox { ID = "txt" } };
            // The first four controllers share register 3, holding 505, so the same value is
            // printed four ways.
            int[] addrs = { 3, 3, 3, 3, 20, 21, 22 };
            ulong[] values = { 505, 505, 505, 505, 2, 1, 7 };
            var lbls = cons.Select((c, i) => new Label { Name = "lbl" + i, Top = i * 30 }).ToArray();
            var combo = new ComboBox();
            combo.Items.Add(new ListItem { data = new EnumComboItem { EnumVal = 1, EnumValDescribe = "手动" } });
            combo.Items.Add(new ListItem { data = new EnumComboItem { EnumVal = 2, EnumValDescribe = "自动" } });
            ((PrintComboBox)cons[4]).attachedComboBoxCon.mbCombo = combo;
            var oldCfg = ConfigFileManager.Current;
            // The memory configuration defines the registers the label expressions refer to; the
            // old value is put back at the end.
            ConfigFileManager.Current = (ConfigFile)XmlSerialUnserial.DeXmlSerialization(typeof(ConfigFile), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "memory.cfg"));
            // Each label's definition reads register addrs[i] and names its controller by ID.
            using (var s = new MemBaseTests.Setup(cons.Select((c, i) => "lbl" + i + "=$(v|p0|HOLDTREGR" + addrs[i] + ":R)$(con|" + c.ID + ")").ToArray(), cons))
            {
                s.Def("lbl2")[ColKeyComposes.colBits2StrsIndex] = 3;
                s.Def("lbl2")[ColKeyComposes.colTrueValue] = "报警";
                s.Def("lbl3")["PROPERTY_JUDGE"] = "Checked";
                s.Def("lbl3")["MEM_TYPE"] = "VALUE";
                s.Def("lbl5")["if"] = "$(if|p0>0|开|关)";
                s.Bind(lbls);
                // Register 21 holds 1, so lbl5's condition p0>0 is true.
                s.mems.SetUshortValue("HOLDTREG", 21, 1);
                for (int i = 0; i < cons.Length; i++)
                {
                    s.Addr(lbls[i]).ValueT.Value = values[i];
                    cons[i].SendMemChangeMsg(s.Addr(lbls[i]));
                }
                float h;
                using (var bmp = new Bitmap(1, 1))
                using (var g = Graphics.FromImage(bmp))
                    h = lbls[0].Font.GetHeight(g);
                // The page height fits four lines of label font plus one pixel, so the seven
                // labels print as four lines, then three.
                var margins = new Rectangle(20, 20, 300, (int)(4 * h) + 1);
                var pages = Print(new PrintBase { ParentFlow = new ControllerFlow { CtrlRoot = s.frm } }, margins);
                Assert.Equal(new[] { "Ubat = 505", "Ubat = 84% (50.5V)", "Ubat = 报警", "Ubat = 选中" }, pages[0]);
                Assert.Equal(new[] { "lbl4 = 自动", "lbl5 = 开", "lbl6 = 参数: 7" }, pages[1]);
                Assert.Equal(2, pages.Count);

                // an empty form prints nothing; a configured page prints its items
                Assert.Empty(Print(new PrintBase { ParentFlow = new ControllerFlow { CtrlRoot = new Form() } }, margins));
                // A configured print item is printed even though the form's labels are ignored
                // here.
                var cfg = new PrintCfgImplement { ParentFlow = new ControllerFlow { CtrlRoot = s.frm }, printItems = new List<PrintItemInfo> { new PrintItemInfo { text = "LXC7xxx", pos = new PointF(20, 20) } } };
                Assert.Equal(new[] { new[] { "LXC7xxx" } }, Print(cfg, margins));
            }
            ConfigFileManager.Current = oldCfg;
        }
    }
}
