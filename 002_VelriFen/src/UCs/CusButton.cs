using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

using VelriFen.UCs;
using VelriFen.UCs.Inteface;

namespace VelriFen.UCs
{
    /// <summary>
    /// A customized button 
    /// </summary>
    public class CusButton : Button
    {

        /// <summary>
        /// Public coordinate arrays of ushort, so every value is in 0..65535.
        /// </summary>
        public ushort[] xAxis;
        public ushort[] yAxis;

        /// <summary>
        /// 图片透明色
        /// </summary>
        protected Color imageTransColor;

        /// <summary>
        /// Designer component container.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region 属性

        /// <summary>
        /// Transparent colour for the button image; Color is a struct, so the default is
        /// Color.Empty.
        /// </summary>
        public Color ImageTransColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
			{
				return default(Color);
			}
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
			{
			}
        }

        /// <summary>
        /// 背景图片
        /// </summary>
        public override Image BackgroundImage
        {
            // Overrides the base BackgroundImage so this class can control how the image is got
            // and set.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
			{
				return null;
			}
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
			{
			}
        }
        #endregion

        /// <summary>
        /// Calls the base Button constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CusButton()
            : base()
        {
        }


        #region 方法
        // 用程序模拟用户点击
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MimicClick()
        {
        }
        /// <summary>
        /// 清理使用的资源。
        /// </summary>
        /// <param name="disposing">是否释放：true为释放 false未释放</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// 设计器支持所需的方法，不要改变该方法的内容
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
        }
        #endregion
    }
}
