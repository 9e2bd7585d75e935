/*
 * P/Invoke declarations for user32 and kernel32 calls covering window hooks, window parent and
 * placement, message posting, key state and cursor position. It also has helpers that split a
 * 32-bit value into its low and high 16-bit words, either sign-extended or unsigned. The nint
 * overloads first keep only the low 32 bits, then reuse the int versions.
 */
#region Imported Types


using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

#endregion

namespace VelriFen.Win32
{
	public class HookNativeApi
	{
		public static int SignedLOWORD(int n)
		{
			// The cast to short sign-extends, so 0x0000FFFF gives -1 and 0x00007FFF gives 32767.
			return (short)(n & 0xFFFF);
		}

		public static int SignedHIWORD(nint n)
		{
			// The unchecked cast drops the upper 32 bits of a 64-bit value instead of throwing.
			return SignedHIWORD(unchecked((int)(long)n));
		}

		public static int SignedLOWORD(nint n)
		{
			return SignedLOWORD(unchecked((int)(long)n));
		}

		public static int SignedHIWORD(int n)
		{
			// For example, n = 0xFFFE0010 as an int gives a high word of 0xFFFE, which becomes -2.
			return (short)((n >> 16) & 0xFFFF);
		}

		public static int LOWORD(nint n)
		{
			return LOWORD(unchecked((int)(long)n));
		}

		public static int LOWORD(int n)
		{
			// For example, 0x1234FFFF gives 65535.
			return n & 0xFFFF;
		}

		public static int HIWORD(nint n)
		{
			return HIWORD(unchecked((int)(long)n));
		}

		public static int HIWORD(int n)
		{
			// The mask clears the sign bits that the arithmetic shift brings in, so -1 gives
			// 65535, not -1.
			return (n >> 16) & 0xFFFF;
		}

		/// <summary>
		/// Never assigned here, so it stays the default HandleRef with a null wrapper and a zero
		/// handle.
		/// </summary>
		public static System.Runtime.InteropServices.HandleRef NullHandleRef;
		/// <summary>
		/// SetLastError lets Marshal.GetLastWin32Error report why a zero handle came back.
		/// </summary>
		[DllImport("user32", CharSet=CharSet.Auto, SetLastError=true, CallingConvention=CallingConvention.StdCall)]
		public static extern nint SetWindowsHookEx(HookType hook, HookProc callback, nint hMod, int dwThreadId);

		[DllImport("user32", CharSet=CharSet.Auto, CallingConvention=CallingConvention.StdCall)]
		public static extern bool UnhookWindowsHookEx(nint hhk);

		[DllImport("user32.dll", ExactSpelling=true, CharSet=CharSet.Auto)]
		public static extern nint GetWindow(nint hWnd, int uCmd);

		[DllImport("user32.dll", ExactSpelling=true, CharSet=CharSet.Auto)]
		public static extern int MapWindowPoints(System.Runtime.InteropServices.HandleRef hWndFrom, System.Runtime.InteropServices.HandleRef hWndTo, [In, Out] POINT pt, int cPoints);

		[DllImport("user32", CharSet=CharSet.Auto, CallingConvention=CallingConvention.StdCall)]
		public static extern int CallNextHookEx(nint hhk, int nCode, nint wParam, nint lParam);

		[DllImport("Kernel32.dll", CharSet=CharSet.Auto)]
		public static extern int GetCurrentThreadId();

		[DllImport("Kernel32.dll", CharSet=CharSet.Auto)]
		public static extern long GetThreadId(nint hWnd);

		[DllImport("user32", CharSet=CharSet.Auto)]
		public static extern nint GetParent(nint hWnd);

		[DllImport("user32", CharSet=CharSet.Auto)]
		public static extern bool MoveWindow(nint hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);

		[DllImport("user32", CharSet=CharSet.Auto)]
		public static extern nint SetParent(nint hWndChild, nint hWndNewParent);

		[DllImport("user32", CharSet=CharSet.Auto)]
		public static extern bool SetWindowPos(nint hWnd, int hWndInsertAfter, int X, int Y, int cx, int cy, int uFlags);

		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		public static extern nint PostMessage(int hWnd, int msg, int wParam, int lParam);

		/// <summary>
		/// The result is negative while the key is down, and its low bit shows the toggle state.
		/// The next overload takes the key as a VirtualKeys value instead of an int.
		/// </summary>
		[DllImport("user32.dll", ExactSpelling=true, CharSet=CharSet.Auto)]
		public static extern short GetKeyState(int keyCode);

		[DllImport("user32", CharSet=CharSet.Auto, CallingConvention=CallingConvention.StdCall)]
		public static extern short GetKeyState(VirtualKeys nVirtKey);

		[DllImport("user32")]
		public static extern int GetCursorPos(ref POINT lpPoint);
	}
}
