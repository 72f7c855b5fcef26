/*
 * Decides whether the running Windows version is supported, telling the user by message box why
 * not.
 */
using System;
using System.Windows.Forms;

namespace TaskbarMaster
{
	internal static class OSCheck
	{
		public static bool IsSupported
		{
			get
			{
				try
				{
					Common.OperatingSystemVersion current = Common.OperatingSystemVersion.Current;
					string currentText = current.ToString();

					// Platform ids at or below Win32Windows, and WinCE, are rejected outright.
					if ((current.OSPlatformId <= Common.OSPlatformId.Win32Windows) || (current.OSPlatformId == Common.OSPlatformId.WinCE))
					{
						MessageBox.Show("You must be joking :)", "Unsupported OS", MessageBoxButtons.OK, MessageBoxIcon.Hand);
						return (false);
					}

					// Versions are compared through the OSVersionInfo cast: anything before XP or
					// after Vista is refused, and the detected version text is shown.
					if (((Common.OSVersionInfo)current < Common.OSVersionInfo.WinXP) || ((Common.OSVersionInfo)current > Common.OSVersionInfo.Vista))
					{
						MessageBox.Show(
							"This program only works on Windows XP, 2003 and Vista"
							+ Environment.NewLine + Environment.NewLine
							+ "You are running:" + Environment.NewLine
							+ currentText,
							"Unsupported OS", MessageBoxButtons.OK, MessageBoxIcon.Hand);
						return (false);
					}

					return (true);
				}
				catch (InvalidOperationException ex)
				{
					// Only InvalidOperationException from version detection is caught; it counts
					// as unsupported.
					MessageBox.Show(
						"Could not determine Operating System."
						+ Environment.NewLine + Environment.NewLine
						+ "Error:" + Environment.NewLine
						+ ex.Message,
						"Unknown OS", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return (false);
				}
			}
		}
	}
}
