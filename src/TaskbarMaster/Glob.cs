using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Microsoft.Win32;
using Common;
using Common.Win32.Structs;

namespace TaskbarMaster
{
	/// <summary>
	/// Where the taskbar is, and the user's settings and rules.
	/// </summary>
	internal static class Glob
	{
		const string SettingsKey = @"Software\TaskbarMaster";
		const string ExplorerKey = @"Software\Microsoft\Windows\CurrentVersion\Explorer\Advanced";

		static readonly object _RulesLock = new object();

		public static IntPtr ToolbarHandle { get; private set; }

		public static int ExplorerProcessId { get; private set; }

		/// <summary>
		/// The taskbar's toolbar on the screen.
		/// </summary>
		public static Rectangle ToolbarRectangle { get; private set; }

		/// <summary>
		/// Finds the taskbar's toolbar again: Shell_TrayWnd > ReBarWindow32 > MSTaskSwWClass >
		/// ToolbarWindow32. Everything is zero or empty when it is not there.
		/// </summary>
		public static void Reset()
		{
			IntPtr handle = User32.FindWindow("Shell_TrayWnd", null);
			foreach (string className in new[] { "ReBarWindow32", "MSTaskSwWClass", "ToolbarWindow32" })
			{
				if (handle != IntPtr.Zero)
				{
					handle = User32.FindWindowEx(handle, IntPtr.Zero, className, null);
				}
			}

			int processId = 0;
			RECT rect = new RECT();
			if (handle != IntPtr.Zero)
			{
				User32.GetWindowThreadProcessId(handle, out processId);
				User32.GetWindowRect(handle, out rect);
			}

			ToolbarHandle = handle;
			ExplorerProcessId = processId;
			ToolbarRectangle = Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
		}

		/// <summary>
		/// Whether Explorer groups the windows of a program under one button (the default).
		/// </summary>
		public static bool IsGlomming
		{
			get { return ReadFlag(ExplorerKey, "TaskbarGlomming"); }
		}

		public static bool StartWithRulesOn
		{
			get { return ReadFlag(SettingsKey, "StartWithRulesOn"); }
		}

		public static bool LiveMoving
		{
			get { return ReadFlag(SettingsKey, "LiveMoving"); }
		}

		public static bool MoveInTray
		{
			get { return ReadFlag(SettingsKey, "MoveInTray"); }
		}

		/// <summary>
		/// A registry value under HKCU, true when it is absent.
		/// </summary>
		static bool ReadFlag(string keyName, string valueName)
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyName))
			{
				object value = (key == null) ? null : key.GetValue(valueName);
				return (value == null) || (Convert.ToInt32(value) != 0);
			}
		}

		static string RulesPath
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TaskbarMaster", "Rules.dat"); }
		}

		/// <summary>
		/// The saved ruleset, or an empty one when none has been saved.
		/// </summary>
		public static Ruleset ActiveRuleset
		{
			get
			{
				lock (_RulesLock)
				{
					if (!File.Exists(RulesPath))
					{
						return new Ruleset();
					}
					using (FileStream stream = File.OpenRead(RulesPath))
					{
						return (Ruleset)new BinaryFormatter().Deserialize(stream);
					}
				}
			}
			set
			{
				lock (_RulesLock)
				{
					Directory.CreateDirectory(Path.GetDirectoryName(RulesPath));
					using (FileStream stream = File.Create(RulesPath))
					{
						new BinaryFormatter().Serialize(stream, value);
					}
				}
			}
		}
	}
}
