using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.ComponentModel;

namespace VelriFen.Frms
{
    public class FrmProgress : FrmBaseController
    {
        #region Public Propeties (2) 

        public List<KeyValuePair<int, int>> barField = new List<KeyValuePair<int, int>>();
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
        }

        // Protected Methods (1)


        /// <summary>
        /// 初始化组件．
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
        }

        #endregion Methods 

        #region Fields (5) 

        private IContainer components = null;
        public ProgressBar proBar;
        public Button btnCancel;
        public Label lblHeader;
        private System.Windows.Forms.Timer timer1;
        protected int curField = 0;

        #endregion Fields 
        #region Constructors (2) 

        /// <summary>
        /// 使用默认参数初始化FrmProgress.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FrmProgress()
        {
        }
        #endregion Constructors 
        #region Methods (6) 
        // Private Methods (2) 

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void timer1_Tick(object sender, EventArgs e)
        {
        }
        // Public Methods (1) 
        
        #region Input Event 处理

        //增加进度
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void PerformField(int fieldNum)
        {
        }

        #endregion

        // Protected Methods (2) 

        /// <summary>
        ///  窗体关闭事件处理.
        /// </summary>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnClosing(CancelEventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btnCancel_Click(object sender, EventArgs e)
        {
        }
        #endregion Methods 
    }
}
