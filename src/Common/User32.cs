namespace Common
{
	/// <summary>
	/// The user32 messages and flags that the program uses. The calls themselves are in
	/// Win32/NativeMethods.cs.
	/// </summary>
	public static partial class User32
	{
		public const uint WM_SETREDRAW = 0x000B;

		public const uint PM_NOREMOVE = 0x0000;
		public const uint PM_REMOVE = 0x0001;

		public const uint TB_GETBUTTON = 0x0417;
		public const uint TB_BUTTONCOUNT = 0x0418;
		public const uint TB_COMMANDTOINDEX = 0x0419;
		public const uint TB_GETITEMRECT = 0x041D;
		public const uint TB_GETBUTTONTEXTW = 0x044B;
		public const uint TB_MOVEBUTTON = 0x0452;

		public const byte TBSTATE_HIDDEN = 0x08;
		public const byte BTNS_DROPDOWN = 0x08;
	}
}
