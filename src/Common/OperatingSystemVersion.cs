/*
 * Reads the running Windows version with GetVersionEx and compares versions by major and minor.
 * Current wraps the filled OSVERSIONINFO, ToString prints it, and the explicit cast keeps only
 * major and minor. The cast result is what < and > compare against values such as WinXP.
 */
using System;
using System.Runtime.InteropServices;
using Common.Win32.NativeMethods;
using Common.Win32.Structs;

namespace Common
{
	/// <summary>
	/// The running Windows version, as GetVersionEx tells it.
	/// </summary>
	public class OperatingSystemVersion
	{
		readonly OSVERSIONINFO _Info;

		OperatingSystemVersion(OSVERSIONINFO info)
		{
			_Info = info;
		}

		public static OperatingSystemVersion Current
		{
			get
			{
				OSVERSIONINFO info = new OSVERSIONINFO();
				// GetVersionEx needs the structure's size filled in first, and Marshal.SizeOf
				// counts the 128 inline service-pack characters.
				info.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFO));
				if (!Kernel32.GetVersionEx(ref info))
				{
					throw new InvalidOperationException("GetVersionEx failed with error " + Marshal.GetLastWin32Error() + ".");
				}
				return new OperatingSystemVersion(info);
			}
		}

		public OSPlatformId OSPlatformId
		{
			get { return (OSPlatformId)_Info.dwPlatformId; }
		}

		public override string ToString()
		{
			// Trim drops the trailing space when szCSDVersion is empty, so 6, 1 and build 7601 end
			// in "6.1.7601".
			return (OSPlatformId + " " + _Info.dwMajorVersion + "." + _Info.dwMinorVersion + "." + _Info.dwBuildNumber + " " + _Info.szCSDVersion).Trim();
		}

		public static explicit operator OSVersionInfo(OperatingSystemVersion version)
		{
			return new OSVersionInfo(version._Info.dwMajorVersion, version._Info.dwMinorVersion);
		}
	}

	/// <summary>
	/// A Windows version number, major.minor.
	/// </summary>
	public class OSVersionInfo
	{
		public static readonly OSVersionInfo WinXP = new OSVersionInfo(5, 1);
		public static readonly OSVersionInfo Vista = new OSVersionInfo(6, 0);

		public OSVersionInfo(int major, int minor)
		{
			Major = major;
			Minor = minor;
		}

		public int Major { get; private set; }

		public int Minor { get; private set; }

		public static bool operator <(OSVersionInfo a, OSVersionInfo b)
		{
			// Major decides and minor only breaks a tie: 5.2 < 6.0 holds and 6.1 < 6.0 does not.
			// Neither operand may be null.
			return (a.Major < b.Major) || (a.Major == b.Major && a.Minor < b.Minor);
		}

		public static bool operator >(OSVersionInfo a, OSVersionInfo b)
		{
			return b < a;
		}
	}
}
