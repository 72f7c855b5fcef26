/*
 * Declares the Win32 structures with fields laid out in declaration order, so they marshal to
 * native calls or read from another process's memory.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Win32.Structs
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential)]
	public struct TBBUTTON
	{
		public int iBitmap;
		public int idCommand;
		public byte fsState;
		public byte fsStyle;
		public byte bReserved0;
		public byte bReserved1;
		public IntPtr dwData;
		public IntPtr iString;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct RECT
	{
		public int Left;
		public int Top;
		public int Right;
		public int Bottom;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct OSVERSIONINFO
	{
		public int dwOSVersionInfoSize;
		public int dwMajorVersion;
		public int dwMinorVersion;
		public int dwBuildNumber;
		public int dwPlatformId;
		/// <summary>
		/// ByValTStr with the Unicode charset keeps 128 UTF-16 characters inline, as GetVersionExW
		/// expects.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
		public string szCSDVersion;
	}
}
