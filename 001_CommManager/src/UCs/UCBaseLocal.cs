/*
 * Base user control that paints itself with a transparent background.
 */
using System;

using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Imaging;

using VelriFen.UCs;

namespace CommManager.UCs
{
	public class UCBaseLocal : UCBase
	{
		#region 组件设计器生成的代码
		/// <summary> 
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.Panel panel1;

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
		}
		#endregion

		public UCBaseLocal()
		{
			InitializeComponent();

			// SupportsTransparentBackColor must be set before BackColor becomes Transparent.
			// Otherwise that assignment throws an ArgumentException, so these styles precede it.
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.Opaque, false);//方便下面的背景透明
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);//使得控件支持透明背景颜色
			this.BackColor = Color.Transparent;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
		}

	}
}
