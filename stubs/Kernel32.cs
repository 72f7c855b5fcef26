// STAND-IN for kernel32.dll, compiled off Windows in place of src/Common/Win32/NativeMethods.cs.
// The stand-in Explorer (Explorer.cs) runs inside this process, so "Explorer's memory" is this
// process's memory, and the Windows it reports is Windows XP SP2.
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using Common.Win32.Structs;

namespace Common.Win32.NativeMethods
{
	/// <summary>
	/// Gives a counter, not a real handle, and only for this process; kernel32 also opens other
	/// processes.
	/// </summary>
	public static class Kernel32
	{
		static int _LastHandle;

		public static IntPtr OpenProcess(uint dwDesiredAccess, bool bInheritHandle, int dwProcessId)
		{
			return (dwProcessId == Process.GetCurrentProcess().Id) ? (IntPtr)Interlocked.Increment(ref _LastHandle) : IntPtr.Zero;
		}

		public static bool CloseHandle(IntPtr hObject)
		{
			return hObject != IntPtr.Zero;
		}

		public static IntPtr VirtualAllocEx(IntPtr hProcess, IntPtr lpAddress, int dwSize, uint flAllocationType, uint flProtect)
		{
			// Ignores process and flags and allocates here; kernel32 allocates in the given
			// process.
			return Marshal.AllocHGlobal(dwSize);
		}

		public static bool VirtualFreeEx(IntPtr hProcess, IntPtr lpAddress, int dwSize, uint dwFreeType)
		{
			Marshal.FreeHGlobal(lpAddress);
			return true;
		}

		public static bool ReadProcessMemory(IntPtr hProcess, IntPtr lpBaseAddress, IntPtr lpBuffer, int nSize, out int lpNumberOfBytesRead)
		{
			byte[] bytes = new byte[nSize];
			Marshal.Copy(lpBaseAddress, bytes, 0, nSize);
			Marshal.Copy(bytes, 0, lpBuffer, nSize);
			lpNumberOfBytesRead = nSize;
			return true;
		}

		public static bool GetVersionEx(ref OSVERSIONINFO lpVersionInformation)
		{
			if (lpVersionInformation.dwOSVersionInfoSize != Marshal.SizeOf(typeof(OSVERSIONINFO)))
			{
				return false;
			}
			lpVersionInformation.dwMajorVersion = OSVersionInfo.WinXP.Major;
			lpVersionInformation.dwMinorVersion = OSVersionInfo.WinXP.Minor;
			lpVersionInformation.dwBuildNumber = (int)OSBuildNumber.WinXPSP2;
			lpVersionInformation.dwPlatformId = (int)OSPlatformId.Win32NT;
			lpVersionInformation.szCSDVersion = "Service Pack 2";
			return true;
		}
	}
}
