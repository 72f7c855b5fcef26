using System;
using System.Collections.Generic;

namespace Common
{
	public interface IDeepCopy
	{
		object CreateDeepCopy();
	}

	public interface INode<T>
	{
		T Data { get; }
		INode<T> Parent { get; }
		INode<T> Child { get; }
		INode<T> LastChild { get; }
		INode<T> Next { get; }
		INode<T> Previous { get; }
		NodeCollection<T> DirectChildren { get; }
		int DirectChildCount { get; }
		int BranchIndex { get; }
		INode<T> AddChild(T data);
		INode<T> InsertChild(T data);
		INode<T> InsertNext(T data);
		ITree<T> Copy();
		ITree<T> DeepCopy();
	}

	public interface ITree<T>
	{
		INode<T> Root { get; }
		NodeCollection<T> DirectChildren { get; }
		NodeCollection<T> All { get; }
		INode<T> AddChild(T data);
		void AddChild(ITree<T> tree);
		INode<T> InsertChild(T data);
		void InsertChild(ITree<T> tree);
	}

	/// <summary>
	/// A snapshot of nodes, searched with the comparer of the tree that they belong to.
	/// </summary>
	public class NodeCollection<T>
	{
		readonly List<INode<T>> _Nodes;
		readonly IEqualityComparer<T> _Comparer;

		internal NodeCollection(List<INode<T>> nodes, IEqualityComparer<T> comparer)
		{
			_Nodes = nodes;
			_Comparer = comparer;
		}

		public IEnumerable<INode<T>> Nodes
		{
			get { return _Nodes; }
		}

		public IEnumerable<T> Values
		{
			get { return _Nodes.ConvertAll(n => n.Data); }
		}

		public INode<T> Find(T data)
		{
			return Find(d => _Comparer.Equals(d, data));
		}

		public INode<T> Find(Predicate<T> match)
		{
			return _Nodes.Find(n => match(n.Data));
		}
	}

	/// <summary>
	/// An ordered tree. The tree is its own root node, whose Data is left unset; the root holds the
	/// comparer that every node of the tree searches with.
	/// </summary>
	public class NodeTree<T> : ITree<T>, INode<T>
	{
		readonly List<NodeTree<T>> _Children = new List<NodeTree<T>>();
		readonly IEqualityComparer<T> _Comparer;
		NodeTree<T> _Parent;

		NodeTree(T data, IEqualityComparer<T> comparer)
		{
			Data = data;
			_Comparer = comparer;
		}

		public static ITree<T> NewTree()
		{
			return NewTree(EqualityComparer<T>.Default);
		}

		public static ITree<T> NewTree(IEqualityComparer<T> comparer)
		{
			return new NodeTree<T>(default(T), comparer);
		}

		public T Data { get; private set; }

		public INode<T> Root
		{
			get { return this; }
		}

		public INode<T> Parent
		{
			get { return _Parent; }
		}

		public INode<T> Child
		{
			get { return _Children.Count == 0 ? null : _Children[0]; }
		}

		public INode<T> LastChild
		{
			get { return _Children.Count == 0 ? null : _Children[_Children.Count - 1]; }
		}

		public INode<T> Next
		{
			get { return Sibling(1); }
		}

		public INode<T> Previous
		{
			get { return Sibling(-1); }
		}

		public int DirectChildCount
		{
			get { return _Children.Count; }
		}

		public int BranchIndex
		{
			get { return _Parent == null ? 0 : _Parent._Children.IndexOf(this); }
		}

		public NodeCollection<T> DirectChildren
		{
			get { return new NodeCollection<T>(_Children.ConvertAll(n => (INode<T>)n), Top._Comparer); }
		}

		/// <summary>
		/// Every node under this one in order, parents before their children; this one left out.
		/// </summary>
		public NodeCollection<T> All
		{
			get
			{
				var nodes = new List<INode<T>>();
				AddAll(nodes);
				return new NodeCollection<T>(nodes, Top._Comparer);
			}
		}

		public INode<T> AddChild(T data)
		{
			return Insert(_Children.Count, new NodeTree<T>(data, null));
		}

		public INode<T> InsertChild(T data)
		{
			return Insert(0, new NodeTree<T>(data, null));
		}

		public INode<T> InsertNext(T data)
		{
			return _Parent.Insert(BranchIndex + 1, new NodeTree<T>(data, null));
		}

		/// <summary>
		/// Moves the children of the other tree's root here, after the existing children.
		/// </summary>
		public void AddChild(ITree<T> tree)
		{
			foreach (NodeTree<T> child in ((NodeTree<T>)tree)._Children.ToArray())
			{
				Insert(_Children.Count, child);
			}
		}

		/// <summary>
		/// Moves the children of the other tree's root here, before the existing children.
		/// </summary>
		public void InsertChild(ITree<T> tree)
		{
			int index = 0;
			foreach (NodeTree<T> child in ((NodeTree<T>)tree)._Children.ToArray())
			{
				Insert(index++, child);
			}
		}

		public ITree<T> Copy()
		{
			return CopyInto(d => d);
		}

		public ITree<T> DeepCopy()
		{
			return CopyInto(d => (d is IDeepCopy) ? (T)((IDeepCopy)d).CreateDeepCopy() : d);
		}

		NodeTree<T> Top
		{
			get { return _Parent == null ? this : _Parent.Top; }
		}

		INode<T> Sibling(int offset)
		{
			if (_Parent == null)
			{
				return null;
			}
			int index = BranchIndex + offset;
			return (index < 0 || index >= _Parent._Children.Count) ? null : _Parent._Children[index];
		}

		/// <summary>
		/// Takes the node from where it is, then puts it at index among the children, as TB_MOVEBUTTON
		/// does with a button.
		/// </summary>
		internal NodeTree<T> Insert(int index, NodeTree<T> node)
		{
			if (node._Parent != null)
			{
				node._Parent._Children.Remove(node);
			}
			node._Parent = this;
			_Children.Insert(index, node);
			return node;
		}

		void AddAll(List<INode<T>> nodes)
		{
			foreach (NodeTree<T> child in _Children)
			{
				nodes.Add(child);
				child.AddAll(nodes);
			}
		}

		ITree<T> CopyInto(Func<T, T> copyData)
		{
			var tree = new NodeTree<T>(default(T), Top._Comparer);
			CopyTo(tree, copyData);
			return tree;
		}

		void CopyTo(NodeTree<T> parent, Func<T, T> copyData)
		{
			var copy = (NodeTree<T>)parent.AddChild(copyData(Data));
			foreach (NodeTree<T> child in _Children)
			{
				child.CopyTo(copy, copyData);
			}
		}
	}
}
