using System;

namespace TaskbarMaster
{
	/// <summary>
	/// A hot key pressed on a taskbar button: the modifier keys held and the button's index.
	/// </summary>
	public class HotKeyEventArgs : EventArgs
	{
		public HotKeyEventArgs(Common.MOD modifiers, int index)
		{
			Modifiers = modifiers;
			Index = index;
		}

		public Common.MOD Modifiers { get; private set; }

		public int Index { get; private set; }
	}
}
