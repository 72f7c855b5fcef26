#region Using Directives

using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using ComTypes = System.Runtime.InteropServices.ComTypes;

using Common;

#endregion

namespace Common
{
	#region Win32 Interop

	#region Functions

	// general routines
	#region General

	// kernel32
	public enum ECreationDisposition: uint
	{
		New							= 1,
		CreateAlways				= 2,
		OpenExisting				= 3,
		OpenAlways					= 4,
		TruncateExisting			= 5
	}

	// message beep types
	enum MB: uint
	{
		/// <summary>
		/// This is the all-ones 32-bit value, which fits only because the enum's underlying type is
		/// uint.
		/// </summary>
		SimpleBeep					= 0xFFFFFFFF,
		IconAsterisk				= 0x40,
		IconWarning					= 0x30,
		IconError					= 0x10,
		IconQuestion				= 0x20,
		OK							= 0x0
	}

	// hotkey modifiers
	[ Flags ] public enum MOD: int
	{
		NONE						= 0,
		ALT							= 1,
		CONTROL						= 2,
		SHIFT						= 4,
		WIN							= 8
	}

	// a queued window message
	[StructLayout(LayoutKind.Sequential)]
	public struct MSG
	{
		public IntPtr hwnd;
		public uint message;
		public IntPtr wParam;
		public IntPtr lParam;
		public uint time;
		public System.Drawing.Point pt;
	}

	#endregion

	#endregion

	#endregion

	#region Os Helpers

	// os info
	#region OsInfo

	// os version numbers
	public enum OSBuildNumber: int
	{
		None		 = 0,
		Win2000SP4   = 2195,
		WinXPSP2	 = 2600,
		Win2003SP1	 = 3790
	}

	// platform id
	public enum OSPlatformId: int
	{
		Win32s		  = 0,
		Win32Windows  = 1,
		Win32NT		  = 2,
		WinCE		  = 3
	}

	// os product type
	public enum OSProductType: int
	{
		Invalid				 = 0,
		Workstation	 		 = 1,
		DomainController	 = 2,
		Server				 = 3
	}

	// os suites
	[ Flags ] public enum OSSuites: int
	{
		/// <summary>
		/// Each value is a distinct power of two, so suites can be combined with bitwise OR and
		/// tested with AND.
		/// </summary>
		None						= 0,
		SmallBusiness				= 1,
		Enterprise					= 2,
		BackOffice					= 4,
		Communications				= 8,
		Terminal					= 16,
		SmallBusinessRestricted		= 32,
		EmbeddedNT					= 64,
		Datacenter					= 128,
		SingleUserTS				= 256,
		Personal					= 512,
		Blade						= 1024,
		EmbeddedRestricted			= 2048,
	}

	// os versions
	public enum OSVersion: int
	{
		Win32s		= 0,
		Win95		= 1,
		Win98		= 2,
		WinME		= 3,
		WinNT351	= 4,
		WinNT4		= 5,
		Win2000		= 6,
		WinXP		= 7,
		Win2003		= 8,
		WinCE		= 9,
		Vista		= 10
	}

	/// <summary>
	/// The three fields overlay the same four bytes. wProcessorArchitecture is the low two bytes of
	/// dwOemId, and wReserved is the high two bytes.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	internal struct _PROCESSOR_INFO_UNION
	{
		[FieldOffset(0)]
		public uint dwOemId;
		[FieldOffset(0)]
		public ushort wProcessorArchitecture;
		[FieldOffset(2)]
		public ushort wReserved;
	
	}
	// Use interop to initialize the _SYSTEM_INFO
	[StructLayout(LayoutKind.Sequential)]
	internal struct SYSTEM_INFO 
	{
		/// <summary>
		/// Sequential layout maps fields by position, so their order and sizes must match the native
		/// ones (pointers are IntPtr, level and revision are words) or every later field reads the
		/// wrong bytes.
		/// </summary>
		public _PROCESSOR_INFO_UNION uProcessorInfo;
		public uint dwPageSize;
		public IntPtr lpMinimumApplicationAddress;
		public IntPtr lpMaximumApplicationAddress;
		public IntPtr dwActiveProcessorMask;
		public uint dwNumberOfProcessors;
		public uint dwProcessorType;
		public uint dwAllocationGranularity;
		public ushort dwProcessorLevel;
		public ushort dwProcessorRevision;
	}

	#endregion

	#endregion

	#region Registry Helpers

	// registry
	#region Registry

	enum Hive
	{
		/// <summary>
		/// HKCU is zero, so it is the value of a default-initialized Hive.
		/// </summary>
		HKCU,
		HKLM,
	}

	#endregion

	#endregion
}
