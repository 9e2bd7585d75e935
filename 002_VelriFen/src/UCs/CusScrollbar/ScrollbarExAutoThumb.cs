/*
 * Scrollbar whose thumb length follows the share of the range that is visible.
 */
using System.Windows.Forms;
namespace VelriFen.UCs.CusScrollbar
{
	///<summary>
	///修正自动更新长度滚动条的滑块大小，滑块过大时会超出滚动区域
	/// </summary>
	public class ScrollbarExAutoThumb : ScrollBarEx
	{
		/// <summary>
		/// 滑块长度 = 滚动区 × LargeChange / (范围 + LargeChange)，不小于 MinThumbSize，不超过滚动区
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override int GetThumbSize()
		{
			// Worked: track 200, LargeChange 10, range 0 to 90 gives 200*10/100 = 20. Max(1, …)
			// avoids division by zero.
			int size = TrackLength * LargeChange / System.Math.Max(1, Maximum - Minimum + LargeChange);
			// The outer Max(0, …) keeps the size from going negative when the track length is
			// negative.
			return System.Math.Max(0, System.Math.Min(TrackLength, System.Math.Max(MinThumbSize, size)));
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ScrollbarExAutoThumb()
		{
		}


	}
}
