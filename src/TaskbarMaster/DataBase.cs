using System;
using System.Drawing;
using Common.Win32.Structs;

namespace TaskbarMaster
{
	public enum TraybuttonType
	{
		Master,
		Slave
	}

	/// <summary>
	/// One taskbar button as read from the toolbar: a program group (Master) or a window (Slave).
	/// </summary>
	[Serializable]
	public abstract class DataBase : Common.IDeepCopy
	{
		public int Index { get; set; }

		public TBBUTTON TBButton { get; set; }

		public string ButtonText { get; set; } = string.Empty;

		/// <summary>
		/// The button's place in the toolbar's client area; empty when it was not read or the
		/// button is hidden.
		/// </summary>
		public Rectangle Rectangle { get; set; }

		public bool IsHidden
		{
			get { return (TBButton.fsState & Common.User32.TBSTATE_HIDDEN) != 0; }
		}

		public abstract TraybuttonType DataType { get; }

		public object CreateDeepCopy()
		{
			return MemberwiseClone();
		}

		public override string ToString()
		{
			return ButtonText;
		}
	}

	[Serializable]
	public class DataProcess : DataBase
	{
		public override TraybuttonType DataType
		{
			get { return TraybuttonType.Master; }
		}
	}

	[Serializable]
	public class DataWindow : DataBase
	{
		public override TraybuttonType DataType
		{
			get { return TraybuttonType.Slave; }
		}
	}
}
