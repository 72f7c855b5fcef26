// STAND-IN for Explorer's taskbar and the hook that TaskbarMaster puts inside Explorer, which do
// not run off Windows. A borderless window at the bottom of the screen holds a toolbar in the
// Windows XP layout: each program group is a group button (BTNS_DROPDOWN, hidden while the group is
// not collapsed) followed by its window buttons. It answers the toolbar messages that the program
// sends, draws the hook's drop marker, turns mouse drags on its buttons into the hook's tracking
// messages, and reads commands from standard input, one a line:
//   open Program|Window title     close Window title     send MSG WPARAM LPARAM (writes the answer)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Common;
using Common.Win32.Structs;

namespace Stubs
{
	public static class Explorer
	{
		const string HookCaption = "TaskbarMasterHookNativeWindow";
		const uint WM_TRACKING = 0x1200;
		const uint WM_STARTTRACKING = 0x1201;
		const uint WM_ENDTRACKING = 0x1202;
		const uint WM_INTERESTING = 0x1211;
		const uint PM_SETREDRAW = 0x4212;
		const uint PM_DROP = 0x4243;
		const uint PM_DROPINFO = 0x4244;
		const int CollapseAt = 3;
		const int ButtonWidth = 160;

		class Button
		{
			public int Command;
			public bool IsGroup;
			public bool Hidden;
			public string Text;
		}

		static readonly object _Lock = new object();
		static readonly List<Button> _Buttons = new List<Button>();
		static readonly List<MSG> _Posted = new List<MSG>();
		static readonly Dictionary<IntPtr, KeyValuePair<IntPtr, string>> _Windows = new Dictionary<IntPtr, KeyValuePair<IntPtr, string>>();
		static int _LastCommand = 100;
		static bool _Redraw = true;
		static int _DropFirst = -1, _DropLast = -1, _DropBefore = -1, _DropTarget = -1;
		static Form _Tray;
		static Control _Toolbar;
		static Rectangle _Bounds;

		public static int ThreadId { get; private set; }

		/// <summary>
		/// Opens a window of the program: grouped, it joins the program's group; not grouped, it
		/// gets a group of its own.
		/// </summary>
		public static void Open(string program, string title)
		{
			lock (_Lock)
			{
				int group = IsGrouping ? _Buttons.FindIndex(b => b.IsGroup && b.Text == program) : -1;
				if (group < 0)
				{
					_Buttons.Add(new Button { Command = ++_LastCommand, IsGroup = true, Text = program });
					_Buttons.Add(new Button { Command = ++_LastCommand, Text = title });
				}
				else
				{
					_Buttons.Insert(GroupEnd(group), new Button { Command = ++_LastCommand, Text = title });
				}
				Collapse();
			}
			Changed();
		}

		/// <summary>
		/// Closes the first window with this title; a group left empty goes with it.
		/// </summary>
		public static void Close(string title)
		{
			lock (_Lock)
			{
				int index = _Buttons.FindIndex(b => !b.IsGroup && b.Text == title);
				if (index < 0)
				{
					return;
				}
				_Buttons.RemoveAt(index);
				int group = _Buttons.FindLastIndex(index - 1, b => b.IsGroup);
				if (GroupEnd(group) == group + 1)
				{
					_Buttons.RemoveAt(group);
				}
				Collapse();
			}
			Changed();
		}

		static bool IsGrouping
		{
			get
			{
				object value = Registry.GetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Explorer\Advanced", "TaskbarGlomming", 1);
				return Convert.ToInt32(value ?? 1) != 0;
			}
		}

		static int GroupEnd(int group)
		{
			int end = group + 1;
			while (end < _Buttons.Count && !_Buttons[end].IsGroup)
			{
				end++;
			}
			return end;
		}

		/// <summary>
		/// A group of CollapseAt windows or more shows its group button in place of its windows.
		/// </summary>
		static void Collapse()
		{
			for (int group = 0; group < _Buttons.Count; group = GroupEnd(group))
			{
				bool collapsed = GroupEnd(group) - group - 1 >= CollapseAt;
				_Buttons[group].Hidden = !collapsed;
				for (int window = group + 1; window < GroupEnd(group); window++)
				{
					_Buttons[window].Hidden = collapsed;
				}
			}
		}

		static void Changed()
		{
			Repaint();
			Post(FindHookWindow(), WM_INTERESTING, IntPtr.Zero, IntPtr.Zero);
		}

		static void Repaint()
		{
			if (_Redraw && _Toolbar != null)
			{
				_Toolbar.BeginInvoke((Action)_Toolbar.Refresh);
			}
		}

		#region Windows

		/// <summary>
		/// Asking for Shell_TrayWnd the first time creates the taskbar window on this thread.
		/// </summary>
		internal static IntPtr FindWindow(string className)
		{
			if (className != "Shell_TrayWnd")
			{
				return IntPtr.Zero;
			}
			lock (_Lock)
			{
				if (_Tray == null)
				{
					CreateWindows();
				}
				return _Tray.Handle;
			}
		}

		static void CreateWindows()
		{
			Rectangle screen = Screen.PrimaryScreen.Bounds;
			_Bounds = new Rectangle(screen.Left, screen.Bottom - 32, screen.Width, 32);
			_Tray = new Form { FormBorderStyle = FormBorderStyle.None, ShowInTaskbar = false, StartPosition = FormStartPosition.Manual, Bounds = _Bounds, TopMost = true };
			Control rebar = new Control { Dock = DockStyle.Fill };
			Control taskSwitch = new Control { Dock = DockStyle.Fill };
			_Toolbar = new ToolbarControl { Dock = DockStyle.Fill };
			_Tray.Controls.Add(rebar);
			rebar.Controls.Add(taskSwitch);
			taskSwitch.Controls.Add(_Toolbar);
			_Tray.Show();
			ThreadId = Thread.CurrentThread.ManagedThreadId;

			_Windows[rebar.Handle] = new KeyValuePair<IntPtr, string>(_Tray.Handle, "ReBarWindow32");
			_Windows[taskSwitch.Handle] = new KeyValuePair<IntPtr, string>(rebar.Handle, "MSTaskSwWClass");
			_Windows[_Toolbar.Handle] = new KeyValuePair<IntPtr, string>(taskSwitch.Handle, "ToolbarWindow32");

			new Thread(ReadCommands) { IsBackground = true, Name = "Stand-in taskbar input" }.Start();
		}

		internal static IntPtr FindWindowEx(IntPtr parent, string className)
		{
			lock (_Lock)
			{
				foreach (KeyValuePair<IntPtr, KeyValuePair<IntPtr, string>> window in _Windows)
				{
					if (window.Value.Key == parent && window.Value.Value == className)
					{
						return window.Key;
					}
				}
				return IntPtr.Zero;
			}
		}

		/// <summary>
		/// The taskbar's windows all fill the taskbar.
		/// </summary>
		internal static bool GetWindowRect(IntPtr hWnd, out RECT rect)
		{
			bool known = (_Tray != null) && (hWnd == _Tray.Handle || _Windows.ContainsKey(hWnd));
			rect = new RECT();
			if (known)
			{
				rect = new RECT { Left = _Bounds.Left, Top = _Bounds.Top, Right = _Bounds.Right, Bottom = _Bounds.Bottom };
			}
			return known;
		}

		static bool IsToolbar(IntPtr hWnd)
		{
			return (_Toolbar != null) && (hWnd != IntPtr.Zero) && (hWnd == _Toolbar.Handle);
		}

		#endregion
		#region Messages

		internal static IntPtr Send(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
		{
			return IsToolbar(hWnd) ? ToolbarMessage(msg, wParam, lParam) : Deliver(hWnd, msg, wParam, lParam);
		}

		/// <summary>
		/// A posted message is noted and delivered later on the taskbar's thread; PeekMessage looks
		/// in the notes.
		/// </summary>
		internal static bool Post(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
		{
			if (hWnd == IntPtr.Zero || _Tray == null)
			{
				return false;
			}
			if (IsToolbar(hWnd))
			{
				_Tray.BeginInvoke((Action)(() => ToolbarMessage(msg, wParam, lParam)));
				return true;
			}
			MSG note = new MSG { hwnd = hWnd, message = msg, wParam = wParam, lParam = lParam };
			lock (_Posted)
			{
				_Posted.Add(note);
			}
			_Tray.BeginInvoke((Action)delegate
			{
				bool pending;
				lock (_Posted)
				{
					pending = _Posted.Remove(note);
				}
				if (pending)
				{
					Deliver(hWnd, msg, wParam, lParam);
				}
			});
			return true;
		}

		internal static bool Peek(out MSG msg, IntPtr hWnd, uint min, uint max, bool remove)
		{
			lock (_Posted)
			{
				int index = _Posted.FindIndex(m => (hWnd == IntPtr.Zero || m.hwnd == hWnd)
					&& ((min == 0 && max == 0) || (m.message >= min && m.message <= max)));
				msg = (index < 0) ? new MSG() : _Posted[index];
				if (index >= 0 && remove)
				{
					_Posted.RemoveAt(index);
				}
				return index >= 0;
			}
		}

		static readonly Type XplatUI = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUI");
		static readonly Type MsgType = typeof(Form).Assembly.GetType("System.Windows.Forms.Msg");

		/// <summary>
		/// Sends a message to one of this process's Windows Forms windows, on the calling thread.
		/// </summary>
		static IntPtr Deliver(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
		{
			MethodInfo send = XplatUI.GetMethod("SendMessage", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public, null,
				new[] { typeof(IntPtr), MsgType, typeof(IntPtr), typeof(IntPtr) }, null);
			return (IntPtr)send.Invoke(null, new object[] { hWnd, Enum.ToObject(MsgType, (int)msg), wParam, lParam });
		}

		/// <summary>
		/// Finds the program's hook window by its caption, as the hook does.
		/// </summary>
		static IntPtr FindHookWindow()
		{
			Hashtable windows = (Hashtable)typeof(NativeWindow).GetField("window_collection", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
			MethodInfo getText = XplatUI.GetMethod("GetText", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public, null,
				new[] { typeof(IntPtr), typeof(string).MakeByRefType() }, null);
			lock (windows.SyncRoot)
			{
				foreach (IntPtr handle in new ArrayList(windows.Keys))
				{
					object[] args = { handle, null };
					if ((bool)getText.Invoke(null, args) && (string)args[1] == HookCaption)
					{
						return handle;
					}
				}
			}
			return IntPtr.Zero;
		}

		static IntPtr ToolbarMessage(uint msg, IntPtr wParam, IntPtr lParam)
		{
			int w = wParam.ToInt32();
			int l = (msg == User32.TB_GETBUTTON || msg == User32.TB_GETBUTTONTEXTW || msg == User32.TB_GETITEMRECT) ? 0 : lParam.ToInt32();
			lock (_Lock)
			{
				switch (msg)
				{
					case User32.TB_BUTTONCOUNT:
						return (IntPtr)_Buttons.Count;

					case User32.TB_GETBUTTON:
						if (w < 0 || w >= _Buttons.Count)
						{
							return IntPtr.Zero;
						}
						Button button = _Buttons[w];
						Marshal.StructureToPtr(new TBBUTTON
						{
							iBitmap = -1,
							idCommand = button.Command,
							fsState = (byte)(0x04 | (button.Hidden ? User32.TBSTATE_HIDDEN : 0)),
							fsStyle = button.IsGroup ? User32.BTNS_DROPDOWN : (byte)0,
							iString = (IntPtr)(-1)
						}, lParam, false);
						return (IntPtr)1;

					case User32.TB_GETBUTTONTEXTW:
						int index = _Buttons.FindIndex(b => b.Command == w);
						if (index < 0)
						{
							return (IntPtr)(-1);
						}
						char[] text = (_Buttons[index].Text + "\0").ToCharArray();
						Marshal.Copy(text, 0, lParam, text.Length);
						return (IntPtr)(text.Length - 1);

					case User32.TB_GETITEMRECT:
						Rectangle rect = ItemRect(w);
						if (rect.IsEmpty)
						{
							return IntPtr.Zero;
						}
						Marshal.StructureToPtr(new RECT { Left = rect.Left, Top = rect.Top, Right = rect.Right, Bottom = rect.Bottom }, lParam, false);
						return (IntPtr)1;

					case User32.TB_COMMANDTOINDEX:
						return (IntPtr)_Buttons.FindIndex(b => b.Command == w);

					case User32.TB_MOVEBUTTON:
						if (w < 0 || w >= _Buttons.Count || l < 0 || l >= _Buttons.Count)
						{
							return IntPtr.Zero;
						}
						Button moving = _Buttons[w];
						_Buttons.RemoveAt(w);
						_Buttons.Insert(l, moving);
						Repaint();
						return (IntPtr)1;

					case User32.WM_SETREDRAW:
						_Redraw = (w != 0);
						Repaint();
						return IntPtr.Zero;

					// The hook holds the drawing from PM_SETREDRAW until the drop marker is set.
					case PM_SETREDRAW:
						_Redraw = (w != 0);
						return IntPtr.Zero;

					case PM_DROP:
						_DropFirst = w;
						_DropLast = l;
						Repaint();
						return IntPtr.Zero;

					case PM_DROPINFO:
						_DropBefore = w;
						_DropTarget = l;
						_Redraw = true;
						Repaint();
						return IntPtr.Zero;
				}
				return IntPtr.Zero;
			}
		}

		/// <summary>
		/// Visible buttons stand side by side, in toolbar order; a hidden one has no place.
		/// </summary>
		static Rectangle ItemRect(int index)
		{
			if (index < 0 || index >= _Buttons.Count || _Buttons[index].Hidden)
			{
				return Rectangle.Empty;
			}
			int visibleBefore = _Buttons.GetRange(0, index).FindAll(b => !b.Hidden).Count;
			int width = Math.Min(ButtonWidth, _Bounds.Width / Math.Max(1, _Buttons.FindAll(b => !b.Hidden).Count));
			return new Rectangle(visibleBefore * width + 2, 3, width - 4, _Bounds.Height - 6);
		}

		#endregion
		#region Input

		static void ReadCommands()
		{
			string line;
			while ((line = Console.In.ReadLine()) != null)
			{
				string command = line.Trim();
				_Tray.BeginInvoke((Action)(() => Execute(command)));
			}
		}

		static void Execute(string line)
		{
			string[] words = line.Split(new[] { ' ' }, 2);
			string rest = (words.Length > 1) ? words[1].Trim() : string.Empty;
			switch (words[0])
			{
				case "open":
					string[] parts = rest.Split(new[] { '|' }, 2);
					Open(parts[0].Trim(), (parts.Length > 1) ? parts[1].Trim() : parts[0].Trim());
					break;

				case "close":
					Close(rest);
					break;

				case "send":
					string[] numbers = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					if (numbers.Length == 3)
					{
						IntPtr answer = Deliver(FindHookWindow(), (uint)Number(numbers[0]), (IntPtr)Number(numbers[1]), (IntPtr)Number(numbers[2]));
						Console.WriteLine(numbers[0] + " -> " + answer);
						break;
					}
					goto default;

				case "":
					break;

				default:
					Console.Error.WriteLine("stand-in taskbar: unknown command: " + line);
					break;
			}
		}

		static int Number(string text)
		{
			return text.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
				? (int)uint.Parse(text.Substring(2), NumberStyles.HexNumber)
				: int.Parse(text, CultureInfo.InvariantCulture);
		}

		#endregion
		#region Drawing and dragging

		/// <summary>
		/// The toolbar: paints the visible buttons and the drop marker; a drag on a button becomes
		/// the hook's tracking messages. lParam is the index under the pointer | 0x40000000, plus
		/// 0x20000000 on the button's right half; -1 off the buttons.
		/// </summary>
		class ToolbarControl : Control
		{
			int _Pressed = -1;

			public ToolbarControl()
			{
				DoubleBuffered = true;
				BackColor = Color.RoyalBlue;
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				lock (_Lock)
				{
					for (int index = 0; index < _Buttons.Count; index++)
					{
						Rectangle rect = ItemRect(index);
						if (rect.IsEmpty)
						{
							continue;
						}
						bool dragged = index >= _DropFirst && index <= _DropLast && _DropFirst >= 0;
						e.Graphics.FillRectangle(dragged ? Brushes.Gold : Brushes.LightSteelBlue, rect);
						e.Graphics.DrawRectangle(Pens.Navy, rect);
						string text = _Buttons[index].IsGroup ? (GroupEnd(index) - index - 1) + " " + _Buttons[index].Text : _Buttons[index].Text;
						TextRenderer.DrawText(e.Graphics, text, Font, rect, Color.Black, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
					}
					Rectangle target = ItemRect(_DropTarget);
					if (!target.IsEmpty)
					{
						int x = (_DropBefore != 0) ? target.Left - 2 : target.Right + 2;
						e.Graphics.FillRectangle(Brushes.Red, x - 2, 0, 4, Height);
					}
				}
			}

			int Placement(Point point)
			{
				lock (_Lock)
				{
					for (int index = 0; index < _Buttons.Count; index++)
					{
						Rectangle rect = ItemRect(index);
						if (rect.Contains(point))
						{
							return index | 0x40000000 | ((point.X >= rect.Left + rect.Width / 2) ? 0x20000000 : 0);
						}
					}
					return -1;
				}
			}

			void Track(uint msg, Point point)
			{
				Post(FindHookWindow(), msg, (IntPtr)_Pressed, (IntPtr)Placement(point));
			}

			protected override void OnMouseDown(MouseEventArgs e)
			{
				base.OnMouseDown(e);
				int placement = Placement(e.Location);
				if (e.Button == MouseButtons.Left && placement >= 0)
				{
					lock (_Lock)
					{
						_Pressed = _Buttons[placement & 0x0FFFFFFF].Command;
					}
					Track(WM_STARTTRACKING, e.Location);
				}
			}

			protected override void OnMouseMove(MouseEventArgs e)
			{
				base.OnMouseMove(e);
				if (_Pressed >= 0)
				{
					Track(WM_TRACKING, e.Location);
				}
			}

			protected override void OnMouseUp(MouseEventArgs e)
			{
				base.OnMouseUp(e);
				if (_Pressed >= 0)
				{
					lock (_Lock)
					{
						_DropFirst = _DropLast = _DropTarget = -1;
					}
					Track(WM_ENDTRACKING, e.Location);
					_Pressed = -1;
					Invalidate();
				}
			}
		}

		#endregion
	}
}
