/*
 * ListBox that shows a balloon tooltip beside the item under the pointer, titled with the item's
 * index and text, and hides it when the pointer is over no item. It also carries an
 * ItemsCountChanged event, which fires only when OnItemsCountChanged is called.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VelriFen.UCs
{
    public class ListBoxItemTip : ListBox
    {
        /// <summary>
        /// Created in InitializeComponent inside components, so Dispose releases it together with
        /// the control.
        /// </summary>
        ToolTip t;
        private EventHandler itemsCountChanged;
        private System.ComponentModel.IContainer components;

        public ListBoxItemTip()
        {
            InitializeComponent();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // IndexFromPoint gives -1 when the pointer is over no item, such as the empty area
            // below the last one.
            int index = this.IndexFromPoint(e.Location);
            if (index > -1)
            {
                Rectangle rect = this.GetItemRectangle(index);
                t.ToolTipTitle = index.ToString() + "  " + this.Items[index];

                // The tooltip is shown two pixels right of the item rectangle.
                t.Show("值:" + index, this, rect.Right + 2, rect.Top);
            }
            else
            {
                t.Hide(this);
            }
            base.OnMouseMove(e);
        }

        /// <summary>
        /// The list does not call this itself; code that changes Items calls it to notify
        /// subscribers.
        /// </summary>
        public void OnItemsCountChanged(EventArgs e)
        {
            if (itemsCountChanged != null)
            {
                itemsCountChanged(this, e);
            }
        }

        public event EventHandler ItemsCountChanged
        {
            add {
                itemsCountChanged += value;
            }
            remove {
                itemsCountChanged -= value;
            }
        }

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.t = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // t
            // 
            this.t.IsBalloon = true;
            this.ResumeLayout(false);

        }
        #endregion
    }
}
