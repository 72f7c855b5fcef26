using System;
using System.Collections.Generic;
using System.Drawing;
using Common;
using Common.Win32.NativeMethods;
using Common.Win32.SafeHandles;
using Common.Win32.Structs;

namespace TaskbarMaster
{
	/// <summary>
	/// The buttons of Explorer's taskbar, read from its toolbar through messages and Explorer's
	/// memory, and the moves to make on them.
	/// </summary>
	internal sealed class Taskbar : IDisposable
	{
		SafeProcessHandle _Process;
		RemoteBuffer _Buffer;
		readonly List<KeyValuePair<int, int>> _Moves = new List<KeyValuePair<int, int>>();

		Taskbar()
		{
			Tree = NodeTree<DataBase>.NewTree();
		}

		/// <summary>
		/// Root > program groups (DataProcess) > their windows (DataWindow), in toolbar order.
		/// </summary>
		public ITree<DataBase> Tree { get; private set; }

		/// <summary>
		/// Reads the taskbar: the buttons, unless IndicesAndCommandIdsOnly their texts, unless
		/// cacheOnly their rectangles. Null when the taskbar cannot be read.
		/// </summary>
		public static Taskbar Load(bool cacheOnly, TaskbarLoad load = TaskbarLoad.All)
		{
			Taskbar tb = new Taskbar();
			try
			{
				tb._Process = ExplorerProcess.OpenProcess();
				tb._Buffer = ExplorerProcess.GetRemoteBuffer(tb._Process);
				tb.Read(cacheOnly, (load & TaskbarLoad.IndicesAndCommandIdsOnly) == 0);
				return tb;
			}
			catch (ApplicationException)
			{
				tb.Dispose();
				return null;
			}
		}

		void Read(bool cacheOnly, bool readText)
		{
			int count = SendMessage(User32.TB_BUTTONCOUNT, 0, 0).ToInt32();
			INode<DataBase> group = null;
			for (int index = 0; index < count; index++)
			{
				if (SendMessage(User32.TB_GETBUTTON, (IntPtr)index) == IntPtr.Zero)
				{
					throw new ApplicationException("Failed to read button " + index + ".");
				}
				TBBUTTON button = _Buffer.Read<TBBUTTON>();
				DataBase data = ((button.fsStyle & User32.BTNS_DROPDOWN) != 0) ? (DataBase)new DataProcess() : new DataWindow();
				data.Index = index;
				data.TBButton = button;
				if (readText)
				{
					SendMessage(User32.TB_GETBUTTONTEXTW, (IntPtr)button.idCommand);
					data.ButtonText = _Buffer.ReadString();
				}
				if (!cacheOnly && SendMessage(User32.TB_GETITEMRECT, (IntPtr)index) != IntPtr.Zero)
				{
					RECT rect = _Buffer.Read<RECT>();
					data.Rectangle = Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
				}

				if (data.DataType == TraybuttonType.Master)
				{
					group = Tree.AddChild(data);
				}
				else
				{
					group.AddChild(data);
				}
			}
		}

		IntPtr SendMessage(uint msg, IntPtr wParam)
		{
			return User32.SendMessage(Glob.ToolbarHandle, msg, wParam, _Buffer.Address);
		}

		public INode<DataBase> FindNodeByCommand(int command)
		{
			return Tree.All.Find(d => d.TBButton.idCommand == command);
		}

		public INode<DataBase> FindNodeByIndex(int index)
		{
			return Tree.All.Find(d => d.Index == index);
		}

		/// <summary>
		/// The nearest button before the node, in toolbar order, that is not hidden.
		/// </summary>
		public INode<DataBase> FindPrevVisible(INode<DataBase> node)
		{
			return FindVisible(node, -1);
		}

		public INode<DataBase> FindNextVisible(INode<DataBase> node)
		{
			return FindVisible(node, 1);
		}

		INode<DataBase> FindVisible(INode<DataBase> node, int step)
		{
			List<INode<DataBase>> nodes = new List<INode<DataBase>>(Tree.All.Nodes);
			for (int i = nodes.IndexOf(node) + step; i >= 0 && i < nodes.Count; i += step)
			{
				if (!nodes[i].Data.IsHidden)
				{
					return nodes[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Queues a move for ExecuteMove. False when either button is not on the taskbar as loaded.
		/// </summary>
		public bool StoreMoveButtonOrGroup(int fromCommand, int destCommand)
		{
			if (FindNodeByCommand(fromCommand) == null || FindNodeByCommand(destCommand) == null)
			{
				return false;
			}
			_Moves.Add(new KeyValuePair<int, int>(fromCommand, destCommand));
			return true;
		}

		/// <summary>
		/// Makes the queued moves on the toolbar and empties the queue. True when every move was
		/// made.
		/// </summary>
		public bool ExecuteMove()
		{
			bool done = true;
			foreach (KeyValuePair<int, int> move in _Moves)
			{
				done = ExecuteMove(move.Key, move.Value) && done;
			}
			_Moves.Clear();
			return done;
		}

		/// <summary>
		/// Within one group the button moves; across groups its whole group moves. It takes the
		/// destination's place: before it when coming from the right, after it when coming from
		/// the left. Indices are found by command at this moment, as earlier moves shift them.
		/// </summary>
		bool ExecuteMove(int fromCommand, int destCommand)
		{
			INode<DataBase> from = FindNodeByCommand(fromCommand);
			INode<DataBase> dest = FindNodeByCommand(destCommand);
			List<int> moving = new List<int> { fromCommand };
			List<int> target = new List<int> { destCommand };
			if (TreeDataBase.Group(from) != TreeDataBase.Group(dest))
			{
				moving = GroupCommands(TreeDataBase.Group(from));
				target = GroupCommands(TreeDataBase.Group(dest));
			}
			if (moving.Exists(c => CommandToIndex(c) < 0) || target.Exists(c => CommandToIndex(c) < 0))
			{
				return false;
			}
			moving.Sort((a, b) => CommandToIndex(a).CompareTo(CommandToIndex(b)));
			target.Sort((a, b) => CommandToIndex(a).CompareTo(CommandToIndex(b)));

			if (CommandToIndex(moving[0]) > CommandToIndex(target[target.Count - 1]))
			{
				foreach (int command in moving)
				{
					if (SendMessage(User32.TB_MOVEBUTTON, CommandToIndex(command), CommandToIndex(target[0])) == IntPtr.Zero)
					{
						return false;
					}
				}
			}
			else if (CommandToIndex(moving[moving.Count - 1]) < CommandToIndex(target[0]))
			{
				int anchor = target[target.Count - 1];
				foreach (int command in moving)
				{
					if (SendMessage(User32.TB_MOVEBUTTON, CommandToIndex(command), CommandToIndex(anchor)) == IntPtr.Zero)
					{
						return false;
					}
					anchor = command;
				}
			}
			return true;
		}

		static List<int> GroupCommands(INode<DataBase> group)
		{
			List<int> commands = new List<int> { group.Data.TBButton.idCommand };
			foreach (DataBase window in group.DirectChildren.Values)
			{
				commands.Add(window.TBButton.idCommand);
			}
			return commands;
		}

		static int CommandToIndex(int command)
		{
			return SendMessage(User32.TB_COMMANDTOINDEX, command, 0).ToInt32();
		}

		public static IntPtr SendMessage(uint msg, int wParam, int lParam)
		{
			return User32.SendMessage(Glob.ToolbarHandle, msg, (IntPtr)wParam, (IntPtr)lParam);
		}

		public static bool PostMessage(uint msg, int wParam, int lParam)
		{
			return User32.PostMessage(Glob.ToolbarHandle, msg, (IntPtr)wParam, (IntPtr)lParam);
		}

		/// <summary>
		/// Turns the toolbar's redraw off until the result is disposed.
		/// </summary>
		public static IDisposable SuspendRedraw
		{
			get { return new RedrawSuspension(); }
		}

		sealed class RedrawSuspension : IDisposable
		{
			public RedrawSuspension()
			{
				SendMessage(User32.WM_SETREDRAW, 0, 0);
			}

			public void Dispose()
			{
				SendMessage(User32.WM_SETREDRAW, 1, 0);
			}
		}

		/// <summary>
		/// A screen capture of the toolbar; null when the toolbar was not found.
		/// </summary>
		public static Bitmap GetBitmap()
		{
			Rectangle rect = Glob.ToolbarRectangle;
			if (rect.Width <= 0 || rect.Height <= 0)
			{
				return null;
			}
			Bitmap bitmap = new Bitmap(rect.Width, rect.Height);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				graphics.CopyFromScreen(rect.Location, Point.Empty, rect.Size);
			}
			return bitmap;
		}

		public void Dispose()
		{
			if (_Buffer != null)
			{
				_Buffer.Dispose();
			}
			if (_Process != null)
			{
				_Process.Dispose();
			}
		}
	}
}
