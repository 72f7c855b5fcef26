// STAND-IN for user32.dll, compiled off Windows in place of src/Common/Win32/NativeMethods.cs.
// Messages to the stand-in Explorer's windows are answered by Stubs.Explorer; others go to this
// process's own windows through Mono's System.Windows.Forms.
using System;
using System.Diagnostics;
using Common.Win32.Structs;
using Stubs;

namespace Common
{
	public static partial class User32
	{
		public static IntPtr FindWindow(string lpClassName, string lpWindowName)
		{
			return Explorer.FindWindow(lpClassName);
		}

		public static IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow)
		{
			return Explorer.FindWindowEx(hwndParent, lpszClass);
		}

		public static bool GetWindowRect(IntPtr hWnd, out RECT lpRect)
		{
			return Explorer.GetWindowRect(hWnd, out lpRect);
		}

		/// <summary>
		/// Every window here belongs to this process.
		/// </summary>
		public static int GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId)
		{
			lpdwProcessId = (hWnd == IntPtr.Zero) ? 0 : Process.GetCurrentProcess().Id;
			return (hWnd == IntPtr.Zero) ? 0 : Explorer.ThreadId;
		}

		public static IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam)
		{
			return Explorer.Send(hWnd, Msg, wParam, lParam);
		}

		public static bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam)
		{
			return Explorer.Post(hWnd, Msg, wParam, lParam);
		}

		public static bool PeekMessage(out MSG lpMsg, IntPtr hWnd, uint wMsgFilterMin, uint wMsgFilterMax, uint wRemoveMsg)
		{
			return Explorer.Peek(out lpMsg, hWnd, wMsgFilterMin, wMsgFilterMax, (wRemoveMsg & PM_REMOVE) != 0);
		}
	}
}
