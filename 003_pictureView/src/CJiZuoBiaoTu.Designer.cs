using System.ComponentModel;
using System.Windows.Forms;


namespace pictureView
{
    public partial class CJiZuoBiaoTu
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components;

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

        /// <summary> 
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            // 
            // CJiZuoBiaoTu
            // 
            this.Name = "CJiZuoBiaoTu";
            this.Size = new System.Drawing.Size(336, 336);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.CJiZuoBiaoTu_MouseClick);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CJiZuoBiaoTu_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.CJiZuoBiaoTu_MouseMove);

            this.KeyDown += new KeyEventHandler(this.CJiZuoBiaoTu_KeyDown);
        }
    }
}
