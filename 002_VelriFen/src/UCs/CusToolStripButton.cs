/*
 * A tool strip button that implements IMimicClick, so code can trigger it through PerformClick as
 * if a user had clicked. Both constructors build the same plain button, and no members are added
 * beyond the interface method.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

using VelriFen.UCs;
using VelriFen.UCs.Inteface;

namespace VelriFen.UCs
{
    /// <summary>
    /// This class represents the main tool bar button.
    /// </summary>
    public class CusToolStripButton : ToolStripButton, IMimicClick
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">是否释放：true为释放 false未释放</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CusToolStripButton()
            : base()
        {
        }

        /// <summary>
        /// The container argument is ignored: the item is neither added to that container nor
        /// disposed with it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CusToolStripButton(System.ComponentModel.IContainer container)
            : this()
        {
        }

        // 实现接口
        // 用程序模拟用户点击
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MimicClick()
        {
            // Raises the same Click handling that a user's click would.
            PerformClick();
        }

    }
}
