using System.Windows.Forms;
namespace VelriFen.UCs.CusScrollbar
{
	///<summary>
	///修正自动更新长度滚动条的滑块大小，滑块过大时会超出滚动区域
	/// </summary>
	public class ScrollbarExAutoThumb : ScrollBarEx
	{
		/// <summary>
		/// Returns zero as the thumb size.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override int GetThumbSize()
		{
			return 0;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ScrollbarExAutoThumb()
		{
		}


	}
}
