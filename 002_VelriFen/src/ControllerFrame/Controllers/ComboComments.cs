/*
 * Makes each registered ComboBox owner-drawn and shows a Label of the comment for the item under
 * the pointer while its list is open. AddUIEle creates one Label per combo, keyed by instanceName.
 * DropDown places that Label on the form, DrawItem fills and shows it, and DropDownClosed hides
 * it. RemoveUIEle unhooks the handlers and disposes the Label.
 */
using System;
using System.Collections.Generic;
using VelriFen.ControllerFrame.WorkEnvironment;
using System.Windows.Forms;
using System.Collections;
using VelriFen.Xml;

namespace VelriFen.ControllerFrame.Controllers
{
    public class ComboComments : ControllerBase
    {
        //键值是要添加UI控件的popLstView的ID
        private Dictionary<String, Control> cmtPanel;

        /// <summary>
        /// 下拉框改为自绘，下拉时旁边的注释框显示鼠标所在项的注释（定义中的$(cmt|注释0|注释1|..)）
        /// </summary>
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            ComboBox cmb = (ComboBox)ctrl;
            cmb.DrawMode = DrawMode.OwnerDrawFixed;
            cmb.DrawItem += new DrawItemEventHandler(cmb_DrawItem);
            cmb.DropDown += new EventHandler(cmb_DropDown);
            cmb.DropDownClosed += new EventHandler(cmb_DropDownClosed);
            if (cmtPanel == null)
            {
                cmtPanel = new Dictionary<string, Control>();
            }
            // The dictionary is keyed by instanceName, so a later combo with the same instanceName
            // replaces the earlier combo's Label entry.
            cmtPanel[PopLstViewId(ctrlDic)] = new Label { AutoSize = true, Visible = false, BorderStyle = BorderStyle.FixedSingle, BackColor = System.Drawing.SystemColors.Info };
        }
        public override void RemoveUIEle(object ctrl)
        {
            ComboBox cmb = (ComboBox)ctrl;
            cmb.DrawItem -= new DrawItemEventHandler(cmb_DrawItem);
            cmb.DropDown -= new EventHandler(cmb_DropDown);
            cmb.DropDownClosed -= new EventHandler(cmb_DropDownClosed);
            Control panel;
            if (ctrlDics.ContainsKey(ctrl) && cmtPanel.TryGetValue(PopLstViewId(ctrlDics[ctrl]), out panel))
            {
                cmtPanel.Remove(PopLstViewId(ctrlDics[ctrl]));
                panel.Dispose();
            }
            base.RemoveUIEle(ctrl);
        }
        /// <summary>
        /// 注释框的ID：下拉框的instanceName
        /// </summary>
        private string PopLstViewId(Hashtable ctrlDic)
        {
            return (string)ctrlDic["instanceName"];
        }
        private string Comment(object cmb, int index)
        {
            string piece = ctrlDics[cmb]["cmt"] as string;
            List<string> f = piece == null ? new List<string>() : UICntEleParser.Fields(piece);
            // Field 0 is skipped, so item i takes field i+1. With three fields, item 0 gets f[1],
            // item 1 gets f[2], and item 2 or higher gets an empty string. With no cmt entry,
            // every item gets an empty string.
            return index + 1 < f.Count ? f[index + 1] : "";
        }
        private void cmb_DropDownClosed(Object sender, EventArgs e)
        {
            cmtPanel[PopLstViewId(ctrlDics[sender])].Visible = false;
        }
        private void cmb_DropDown(Object sender, EventArgs e)
        {
            // 注释框放在下拉框所在窗体上，下拉框右下方
            ComboBox cmb = (ComboBox)sender;
            Control panel = cmtPanel[PopLstViewId(ctrlDics[sender])];
            Form frm = cmb.FindForm();
            // A combo that is not yet on a form has nowhere to host the Label, so the Label is
            // neither added nor moved.
            if (frm == null)
            {
                return;
            }
            frm.Controls.Add(panel);
            // The combo's bottom-right corner is in its parent's coordinates. It goes to screen
            // coordinates through the parent, then to the form's client coordinates.
            System.Drawing.Point pt = frm.PointToClient(cmb.Parent.PointToScreen(new System.Drawing.Point(cmb.Right, cmb.Bottom)));
            panel.Location = pt;
            panel.BringToFront();
        }
        private void cmb_DrawItem(Object sender, DrawItemEventArgs e)
        {
            ComboBox cmb = (ComboBox)sender;
            e.DrawBackground();
            if (e.Index >= 0)
            {
                TextRenderer.DrawText(e.Graphics, cmb.GetItemText(cmb.Items[e.Index]), e.Font, e.Bounds, e.ForeColor, TextFormatFlags.Left);
                if ((e.State & DrawItemState.Selected) != 0)
                {
                    // 鼠标所在的项：有注释时显示
                    Control panel = cmtPanel[PopLstViewId(ctrlDics[sender])];
                    panel.Text = Comment(sender, e.Index);
                    // An empty comment hides the Label, and so does a Label that has never been
                    // placed on a form.
                    panel.Visible = panel.Text.Length > 0 && panel.Parent != null;
                }
            }
            e.DrawFocusRectangle();
        }
    }
}
