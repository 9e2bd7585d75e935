/*
 * Checks custom WinForms controls as a user would see them. Each test puts the controls on a real,
 * shown form. Mouse and click input is fed by calling their protected `On…` handlers through
 * reflection. Drawing is checked by copying single pixels from the screen, and images by reading
 * bitmap pixels. Other tests cover language switching by message, tree node hiding, tool strip
 * floating and a two-target numeric up-down. Private fields are read by reflection where a control
 * keeps its tooltip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using CommManager.UCs;
using VelriFen;
using VelriFen.UCs;
using VelriFen.UCs.DragToolStrip;
using VelriFen.UCs.Inherit;
using VelriFen.UCs.Inteface;
using VelriFen.WorkFlow;
using Xunit;

namespace CommManager.Tests
{
    public class ControlsTests
    {
        /// <summary>
        /// A fixed size and position on screen let `CopyFromScreen` read the controls. `DoEvents`
        /// handles the pending messages so handles exist and first paints have run before the test
        /// continues.
        /// </summary>
        static Form Shown(params Control[] controls)
        {
            var form = new Form { Size = new Size(400, 300), StartPosition = FormStartPosition.Manual, Location = new Point(50, 50) };
            form.Controls.AddRange(controls);
            form.Show();
            Application.DoEvents();
            return form;
        }

        // What a user's mouse or click hands to the control: its protected On… handler.
        static void Raise(object target, string handler, EventArgs e) =>
            target.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null)
                .Invoke(target, new object[] { e });

        /// <summary>
        /// Repaints first and lets the paint run, then copies the single screen pixel under client
        /// point (x, y). The result is only right while nothing covers the form.
        /// </summary>
        static Color ScreenPixel(Control c, int x, int y)
        {
            c.Refresh();
            Application.DoEvents();
            using (var bmp = new Bitmap(1, 1))
            {
                using (var g = Graphics.FromImage(bmp)) g.CopyFromScreen(c.PointToScreen(new Point(x, y)), Point.Empty, new Size(1, 1));
                return bmp.GetPixel(0, 0);
            }
        }

        /// <summary>
        /// A 4×4 bitmap of one colour, so pixel (1,1) lies well inside it.
        /// </summary>
        static Bitmap Filled(Color clr)
        {
            var bmp = new Bitmap(4, 4);
            using (var g = Graphics.FromImage(bmp)) g.Clear(clr);
            return bmp;
        }

        /// <summary>
        /// The language travels under `MSG_KEY_LOADROBOT`; the main-stream test shows a non-string
        /// value there changes nothing.
        /// </summary>
        static CMsg LanguageMsg(string language)
        {
            var msg = new CMsg();
            msg.msgData[CMsg.MSG_KEY_LOADROBOT] = language;
            return msg;
        }

        [Fact]
        public void UserControlMessageLocalisesItsFormNeighboursAndClipsRoundCorners()
        {
            // `sender` has no language dictionary; `local` maps `lblName` to `Name` for `ENG`.
            var sender = new UCBase { Name = "ucSender", Location = new Point(0, 0), Size = new Size(80, 60), Radius = 10 };
            var local = new UCBaseLocal { Name = "ucLocal", Location = new Point(100, 0), Size = new Size(80, 60) };
            var label = new Label { Name = "lblName", Text = "名称" };
            local.Controls.Add(label);
            local.internationalDic = new Hashtable { { "ENG", new Hashtable { { "lblName", "Name" } } } };
            using (Shown(sender, local))
            {
                // A broadcast from one user control reaches its neighbour on the same form. It
                // relabels the neighbour's child and marks the neighbour loaded, while the sender,
                // with nothing to translate, stays unloaded.
                sender.BroadcastMsg(LanguageMsg("ENG"));
                Assert.Equal("Name", label.Text);
                Assert.True(local.bLoadFinished);
                Assert.False(sender.bLoadFinished);

                sender.Refresh();
                Application.DoEvents();
                using (var g = sender.CreateGraphics())
                {
                    // With radius 10 the region cuts the corners, so (1,1) lies outside it and the
                    // centre (40,30) lies inside.
                    Assert.False(sender.Region.IsVisible(1, 1, g));
                    Assert.True(sender.Region.IsVisible(40, 30, g));
                }
            }
        }

        [Fact]
        public void UserControlStaysPaintedAfterARepaint()
        {
            var square = new UCBase { Location = new Point(0, 0), Size = new Size(80, 60), BackColor = Color.Blue };
            var round = new UCBase { Location = new Point(100, 0), Size = new Size(80, 60), BackColor = Color.Blue, Radius = 10 };
            using (Shown(square, round))
            {
                // The second pass reads again after another `Refresh`, so a control that painted
                // only once would fail here.
                for (int i = 0; i < 2; i++)
                {
                    Assert.Equal(Color.Blue.ToArgb(), ScreenPixel(square, 40, 30).ToArgb());
                    Assert.Equal(Color.Blue.ToArgb(), ScreenPixel(round, 40, 30).ToArgb());
                }
            }
        }

        [Fact]
        public void MainStreamReachesHandlersOfEveryOpenFormButNotWithoutALanguageString()
        {
            var uc = new UCBase { internationalDic = new Hashtable { { "ENG", new Hashtable { { "ucTarget", "Target" } } } }, Name = "ucTarget" };
            using (Shown(uc))
            {
                var wrong = new CMsg();
                // An integer under the language key is not treated as a language, so nothing is
                // translated or marked loaded.
                wrong.msgData[CMsg.MSG_KEY_LOADROBOT] = 1;
                VelriFen.Globals.MainStream.Instance.BroadcastMsg(wrong);
                Assert.False(uc.bLoadFinished);
                // The main stream reaches controls on every open form; with `ENG` the control's
                // own text is looked up by its `Name`.
                VelriFen.Globals.MainStream.Instance.BroadcastMsg(LanguageMsg("ENG"));
                Assert.Equal("Target", uc.Text);
                Assert.True(uc.bLoadFinished);
            }
        }

        class Swatch : ColorSwitcher
        {
            /// <summary>
            /// Index 1 maps to lime; the swatch shows its `BackColor` until `ColorIndex` picks an
            /// entry.
            /// </summary>
            public Swatch() { colorDic[1] = Color.Lime; }
        }

        [Fact]
        public void PanelsDrawBorderGradientAndSwatchAndMarkTheLayoutTarget()
        {
            var border = new UCBorderClrPannel { Location = new Point(0, 0), Size = new Size(100, 80), BorderColor = Color.Red, BorderWidth = 1,
                FromColor = Color.Blue, ToColor = Color.Blue };
            var swatch = new Swatch { Location = new Point(120, 0), Size = new Size(40, 40), BackColor = Color.Yellow };
            var gradient = new GradientPannel { Location = new Point(200, 0), Size = new Size(40, 40) };
            using (Shown(border, swatch, gradient))
            {
                // The 1-pixel border sits at x = 0 in red, and inside it the blue-to-blue gradient
                // is plain blue.
                Assert.Equal(Color.Red.ToArgb(), ScreenPixel(border, 0, 40).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), ScreenPixel(border, 50, 40).ToArgb());
                Color corner = ScreenPixel(gradient, 0, 0);
                // The corner colour is compared with a fixed RGB, allowing a summed difference
                // under 12 for rendering differences.
                Assert.True(Math.Abs(corner.R - 16) + Math.Abs(corner.G - 76) + Math.Abs(corner.B - 95) < 12, corner.ToString());

                Assert.Equal(Color.Yellow.ToArgb(), ScreenPixel(swatch, 20, 20).ToArgb());
                swatch.ColorIndex = 1;
                Assert.Equal(Color.Lime.ToArgb(), ScreenPixel(swatch, 20, 20).ToArgb());
            }

            // A panel placed on a `FormLayoutCons` becomes that form's `targetOBJ` when clicked.
            var onLayout = new UCBorderClrPannel();
            using (var form = new FormLayoutCons())
            {
                form.Controls.Add(onLayout);
                Raise(onLayout, "OnClick", EventArgs.Empty);
                Assert.Same(onLayout, form.targetOBJ);
            }
        }

        [Fact]
        public void ButtonsKeyOutTheImageColourAndClickOnlyWhenNotSuppressed()
        {
            var button = new CusButton { ImageTransColor = Color.Magenta, BackgroundImage = Filled(Color.Magenta) };
            var strip = new ToolStrip();
            var tsb = new CusToolStripButton();
            strip.Items.Add(tsb);
            using (Shown(button, strip))
            {
                // After showing, pixels of the transparency colour have alpha 0 in the background
                // image.
                Assert.Equal(0, ((Bitmap)button.BackgroundImage).GetPixel(1, 1).A);
                int clicks = 0, tsbClicks = 0;
                button.Click += (s, e) => clicks++;
                tsb.Click += (s, e) => tsbClicks++;
                // The first mimic click raises `Click`; once `SuppressClickEvents` is set the
                // second raises nothing, so the count stays 1.
                button.MimicClick();
                button.SuppressClickEvents = true;
                button.MimicClick();
                Assert.Equal(1, clicks);
                ((IMimicClick)tsb).MimicClick();
                Assert.Equal(1, tsbClicks);
            }
        }

        [Fact]
        public void PictureBoxTogglesImagesAndGreysOutWhenDisabled()
        {
            var box = new UCPictureBox { ImgNormal = Filled(Color.Red), ImgSpecial = Filled(Color.Blue) };
            using (Shown(box))
            {
                // `Image` starts as `ImgNormal`; `Toggle` switches to `ImgSpecial`.
                Assert.Equal(Color.Red.ToArgb(), ((Bitmap)box.Image).GetPixel(1, 1).ToArgb());
                box.Toggle();
                Assert.Equal(Color.Blue.ToArgb(), ((Bitmap)box.Image).GetPixel(1, 1).ToArgb());
                // Disabling swaps in an image whose pixel has equal R, G and B; enabling brings
                // the special image back, not the normal one.
                box.Enabled = false;
                Color grey = ((Bitmap)box.Image).GetPixel(1, 1);
                Assert.True(grey.R == grey.G && grey.G == grey.B, grey.ToString());
                box.Enabled = true;
                Assert.Equal(Color.Blue.ToArgb(), ((Bitmap)box.Image).GetPixel(1, 1).ToArgb());
            }
        }

        [Fact]
        public void PicturesStepOnClickAndRefuseAnIndexPastTheEnd()
        {
            var images = new List<Image> { Filled(Color.Red), Filled(Color.Blue) };
            var scroller = new picsScroller { Images = images };
            using (Shown(scroller))
            {
                // Each click steps to the next image and wraps: index 1 from 0, then back to 0
                // with two images.
                Raise(scroller, "OnClick", EventArgs.Empty);
                Assert.Same(images[1], scroller.Image);
                Raise(scroller, "OnClick", EventArgs.Empty);
                Assert.Same(images[0], scroller.Image);
                // Index 2 is past the end of a two-image list, so the setter throws and leaves the
                // index and image as they were.
                Assert.Throws<ArgumentOutOfRangeException>(() => scroller.CurImageIndex = 2);
                Assert.Equal(0, scroller.CurImageIndex);
                Assert.Same(images[0], scroller.Image);
            }
        }

        [Fact]
        public void ListBoxTipFollowsTheHoveredItemBesideIt()
        {
            var list = new ListBoxItemTip { Location = new Point(60, 40), Size = new Size(120, 100) };
            list.Items.AddRange(new object[] { "a", "b" });
            int moves = 0, counts = 0;
            list.MouseMove += (s, e) => moves++;
            list.ItemsCountChanged += (s, e) => counts++;
            using (Shown(list))
            {
                Rectangle item = list.GetItemRectangle(1);
                // A point two pixels below the top of item 1 hovers that item; the subclass still
                // raises `MouseMove`.
                Raise(list, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 5, item.Top + 2, 0));
                var tip = (ToolTip)typeof(ListBoxItemTip).GetField("t", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(list);
                // The tip title is the item index, two spaces, then the item text.
                Assert.Equal("1  b", tip.ToolTipTitle);
                Assert.Equal(1, moves);
                // Reads the tooltip's window by reflection to check the tip appears 2 pixels right
                // of the item, level with its top, in screen coordinates.
                var window = (Control)typeof(ToolTip).GetField("tooltip_window", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tip);
                Assert.Equal(list.PointToScreen(new Point(item.Right + 2, item.Top)), window.Location);

                list.Items.Add("c");
                // `OnItemsCountChanged` is public here and raises `ItemsCountChanged` when called.
                list.OnItemsCountChanged(EventArgs.Empty);
                Assert.Equal(1, counts);
            }
        }

        static TreeViewNodeToUC Node(string name, params TreeViewNodeToUC[] children)
        {
            var node = new TreeViewNodeToUC { Name = name, Text = name };
            node.Nodes.AddRange(children);
            return node;
        }

        [Fact]
        public void TreeHidesAndRestoresNodesInPlaceAndSwitchesUserControls()
        {
            var tree = new TreeViewSwitch { Size = new Size(150, 200) };
            // Five nodes in all: `sys`, `a`, `a1`, `b` and `c`.
            tree.Nodes.Add(Node("sys", Node("a", Node("a1")), Node("b"), Node("c")));
            var host = new Panel { Location = new Point(160, 0), Size = new Size(100, 100) };
            var ucA = new UserControl { Dock = DockStyle.Fill };
            var ucB = new UserControl { Dock = DockStyle.Fill };
            host.Controls.AddRange(new Control[] { ucA, ucB });
            using (Shown(tree, host))
            {
                // Records each node's parent and siblings after the nodes are added; the hide and
                // show calls below rely on it.
                tree.InitilizeParentChildenRelation();
                TreeViewNodeToUC sys = tree.FindChild("sys");
                // Hiding removes the named nodes from their parent's collection, leaving only `c`.
                tree.VisibleChildFromName(false, "b", "a");
                Assert.Equal(new[] { "c" }, Names(sys.Nodes));
                tree.VisibleChildFromName(true, "b");
                // Shown in the other order, `b` then `a`, they return to their first places,
                // giving `a`, `b`, `c`.
                tree.VisibleChildFromName(true, "a");
                Assert.Equal(new[] { "a", "b", "c" }, Names(sys.Nodes));
                Assert.Equal(5, tree.GetAllNodes().Count);
                // `GetAllNodes` walks every level; the `text` filter finds the nested `a1`.
                Assert.Single(tree.GetAllNodes(text: "a1"));

                // An unknown name finds no node, and hiding it leaves the tree as it was.
                Assert.Null(tree.FindChild("nope"));
                tree.VisibleChildFromName(false, "nope");
                Assert.Equal(5, tree.GetAllNodes().Count);

                TreeViewNodeToUC a1 = tree.FindChild("a1");
                tree.SelectedNode = a1;
                Assert.Same(a1, Assert.Single(tree.SelectedNodes));
                // `SelIsPosterityOf` is true for an ancestor of the selected node, and false for
                // an unrelated node and for the node itself.
                Assert.True(tree.SelIsPosterityOf("sys"));
                Assert.False(tree.SelIsPosterityOf("b"));
                Assert.False(tree.SelIsPosterityOf("a1"));

                a1.UC = ucB;
                // A left click on a node whose `UC` is set brings that user control to child index
                // 0, the front of its parent.
                Raise(tree, "OnNodeMouseClick", new TreeNodeMouseClickEventArgs(a1, MouseButtons.Left, 1, 0, 0));
                Assert.Equal(0, host.Controls.GetChildIndex(ucB));
            }
        }

        static string[] Names(TreeNodeCollection nodes)
        {
            var names = new string[nodes.Count];
            for (int i = 0; i < nodes.Count; i++) names[i] = nodes[i].Name;
            return names;
        }

        [Fact]
        public void ToolStripFloatsWhenItsGripIsDroppedOutsideAndDocksBackOnClose()
        {
            var panel = new ToolStripPanel { Dock = DockStyle.Top };
            var strip = new CusToolStrip { GripStyle = ToolStripGripStyle.Visible };
            strip.Items.Add("x");
            panel.Controls.Add(strip);
            using (var form = Shown(panel))
            {
                // A point 1 and 2 pixels inside the grip, so the press lands on the grip.
                Point grip = new Point(strip.GripRectangle.X + 1, strip.GripRectangle.Y + 2);
                Raise(strip, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, grip.X, grip.Y, 0));
                // Releasing 5 pixels away is still over the panel, so the strip stays docked.
                Raise(strip, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, grip.X + 5, grip.Y + 2, 0));
                Assert.Same(panel, strip.Parent);

                Raise(strip, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, grip.X, grip.Y, 0));
                // Releasing 150 pixels below is outside the top-docked panel, so the strip moves
                // into a `ToolStripFloatWindow`.
                Raise(strip, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, grip.X, grip.Y + 150, 0));
                var window = Assert.IsType<ToolStripFloatWindow>(strip.Parent);
                Application.DoEvents();
                Assert.True(window.HasCreated);
                // Closing the float window returns the strip to the panel it came from.
                window.Close();
                Assert.Same(panel, strip.Parent);
            }
        }

        static T Inner<T>(Control parent) where T : Control
        {
            // Returns the first direct child of type `T`, or null when there is none;
            // grandchildren are not searched.
            foreach (Control c in parent.Controls) if (c is T t) return t;
            return null;
        }

        [Fact]
        public void NumericUpDownEditsTheChosenTargetFormattedWithinItsLimits()
        {
            // The row must exist before the control is built. With it, `Maximum0` becomes 2,
            // against 11 for the plain control built after the rows are cleared.
            SealData.DT_TCSZ.Rows.Add("物料计算公式", "w@1-3；4-9");
            try
            {
                // `BTarget0` makes the arrows edit `Value0`, and `FmtStr` "00" pads to two digits.
                var updown = new CusNumericUpdown { BTarget0 = true, FmtStr = "00", Value0 = 1 };
                int changed0 = 0, changed1 = 0;
                updown.Value0Changed += (s, e) => changed0++;
                updown.Value1Changed += (s, e) => changed1++;
                using (Shown(updown))
                {
                    Assert.Equal(2, updown.Maximum0);
                    var arrows = Inner<CusNumericUpDownWithEvent>(updown);
                    var text = Inner<TextBox>(updown);
                    // From 1 the first up gives 2; the second would give 3, past the maximum 2, so
                    // the text stays "02".
                    arrows.UpButton();
                    arrows.UpButton();
                    Assert.Equal("02", text.Text);
                    Assert.Equal(2, updown.Value0);
                    arrows.DownButton();
                    Assert.Equal(1, updown.Value0);
                    // Non-numeric text is rejected and the field shows the current value again,
                    // "01".
                    text.Text = "x";
                    Assert.Equal("01", text.Text);
                    Assert.True(changed0 > 0);
                    // Only `Value0` was the target, so `Value1Changed` never fires.
                    Assert.Equal(0, changed1);
                }
            }
            finally
            {
                // Clears every row of the shared table, not just the one added, so later controls
                // see the table empty.
                SealData.DT_TCSZ.Rows.Clear();
            }
            var plain = new CusNumericUpdown();
            using (Shown(plain))
            {
                Assert.Equal(11, plain.Maximum0);
            }
        }
    }
}
