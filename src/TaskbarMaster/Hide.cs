using System;

namespace TaskbarMaster
{
	/// <summary>
	/// Buttons kept off the taskbar. Nothing hides a button yet, so every insert goes ahead.
	/// </summary>
	internal static class Hide
	{
		/// <summary>
		/// The hook asks before Explorer inserts a button; IntPtr.Zero lets the insert go ahead.
		/// </summary>
		public static IntPtr BlockInsert(IntPtr button)
		{
			return IntPtr.Zero;
		}
	}
}
