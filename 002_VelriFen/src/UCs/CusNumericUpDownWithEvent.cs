/*
 * An up-down box whose arrow buttons raise events instead of stepping through items. UpButton and
 * DownButton invoke ArrowUpClick or ArrowDownClick with null EventArgs and never call the base
 * versions, so the selected item changes only if a handler changes it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace VelriFen.UCs
{
    public class CusNumericUpDownWithEvent : DomainUpDown
    {
        #region Component Designer generated code
        private System.ComponentModel.IContainer components = null;
        #endregion

        /// <summary>
        /// Handlers are kept in these private delegates through the custom event accessors.
        /// </summary>
        private EventHandler arrowUpClick;
        private EventHandler arrowDownClick;

        #region 自定义构造
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CusNumericUpDownWithEvent()
        {
            this.InitializeComponent();
        }
        #endregion

        public event EventHandler ArrowUpClick
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                arrowUpClick += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
                arrowUpClick -= value;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void UpButton()
        {
            // With no subscriber the arrow does nothing. Handlers receive null as e and must not
            // read it.
            if (arrowUpClick != null)
                arrowUpClick(this, null);
        }

        public event EventHandler ArrowDownClick
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                arrowDownClick += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
                arrowDownClick -= value;
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void DownButton()
        {
            // With no subscriber the arrow does nothing. Handlers receive null as e and must not
            // read it.
            if (arrowDownClick != null)
                arrowDownClick(this, null);
        }
    }
}
