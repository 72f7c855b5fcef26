using System;
using Common;

namespace TaskbarMaster
{
	/// <summary>
	/// Taskbar trees (root > program groups > windows) away from the live taskbar.
	/// </summary>
	internal static class TreeDataBase
	{
		public static ITree<DataBase> DeepCopy(ITree<DataBase> tree)
		{
			ITree<DataBase> copy = NodeTree<DataBase>.NewTree();
			foreach (INode<DataBase> node in tree.DirectChildren.Nodes)
			{
				copy.AddChild(node.DeepCopy());
			}
			return copy;
		}

		/// <summary>
		/// Makes the move that Taskbar.ExecuteMove makes on the toolbar: within one group the
		/// button moves, across groups its whole group moves to the place of the destination's
		/// group; before it when coming from the right, after it when coming from the left.
		/// </summary>
		public static void Move(ITree<DataBase> tree, int fromCommand, int destCommand)
		{
			INode<DataBase> from = Find(tree, fromCommand);
			INode<DataBase> dest = Find(tree, destCommand);
			if (Group(from) != Group(dest))
			{
				from = Group(from);
				dest = Group(dest);
			}
			((NodeTree<DataBase>)dest.Parent).Insert(dest.BranchIndex, (NodeTree<DataBase>)from);
		}

		static INode<DataBase> Find(ITree<DataBase> tree, int command)
		{
			INode<DataBase> node = tree.All.Find(d => d.TBButton.idCommand == command);
			if (node == null)
			{
				throw new ApplicationException("Command " + command + " is not in the tree.");
			}
			return node;
		}

		public static INode<DataBase> Group(INode<DataBase> node)
		{
			return (node.Data.DataType == TraybuttonType.Master) ? node : node.Parent;
		}
	}
}
