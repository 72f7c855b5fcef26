/*
 * Runs the active ruleset against the live taskbar. A single instance owns a worker thread that
 * wakes when the hook window reports activity. It waits until 250 ms pass with no further pulses
 * while redraw is on. It then loads the taskbar, builds a tree of wanted positions from the
 * enabled rules, stores button moves and executes them. A run that does not complete is queued
 * again up to Retries times, and a completed one raises Completed. Init must be called once before
 * the worker runs. RunRules can also be called directly; it runs on the caller's thread without
 * recording history.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.Serialization;

namespace TaskbarMaster
{
	public class AutoMove
	{
		/// <summary>
		/// Result entry for GetMatchesList: one enabled rule plus a flat tree of the live buttons
		/// it claims, with process buttons at the top level and their matched window buttons
		/// beneath.
		/// </summary>
		public class Matches
		{
			public RulePair RulePair { get; protected set; }

			public Common.ITree<DataBase> Tree { get; protected set; }

			public Matches(RulePair rulePair)
			{
				this.RulePair = rulePair;
				this.Tree = Common.NodeTree<DataBase>.NewTree();
			}
		}

		/////////////////////////////////////////////////////////////////////////////
		// Used for Serialization/Deserialization

		[Serializable]
		public class MoveData : ISerializable
		{
			/// <summary>
			/// Command ids of the button to move and of the target button; -1 means not set.
			/// </summary>
			public int FromCommand = -1;
			public int DestCommand = -1;

			public MoveData(int fromCommand, int destCommand)
			{
				this.FromCommand = fromCommand;
				this.DestCommand = destCommand;
			}

			// Serialization
			
			public void GetObjectData(SerializationInfo info, StreamingContext context)
			{
				// Written alongside the two ids; the deserializing constructor reads it back by
				// the same key before reading the ids.
				info.AddValue("MoveData.version", 1);

				info.AddValue("FromCommand", this.FromCommand);
				info.AddValue("DestCommand", this.DestCommand);
			}

			// Deserialization

			public MoveData(SerializationInfo info, StreamingContext context)
			{
				int version = info.GetInt32("MoveData.version");

				this.FromCommand = info.GetInt32("FromCommand");
				this.DestCommand = info.GetInt32("DestCommand");
			}
		}

		/// <summary>
		/// Node payload for rule and wanted trees: a display name, the live taskbar node it stands
		/// for, whether it matched, and the rule that claimed it. The live node is null for
		/// grouping nodes such as "All" or a process-name top node.
		/// </summary>
		[Serializable]
		public class RulesData : Common.IDeepCopy, ISerializable
		{
			public string Name { get; set; }
			public Common.INode<DataBase> TBNode { get; set; }
			public DataBase DataBase
			{
				get
				{
					// Grouping nodes built from a name alone, and deserialized instances, have no
					// TBNode, so DataBase is null for them.
					if (this.TBNode == null)
					{
						return null;
					}
					else
					{
						return this.TBNode.Data;
					}
				}
			}
			public bool Matched { get; set; }
			public RulePair RulePair { get; set; }
			// Only set by deserialization:
			DataBase _DeserializationDataBase;

			protected RulesData(Common.INode<DataBase> tbNode, bool matched, RulePair rulePair)
			{
				this.TBNode = tbNode;
				this.Matched = matched;
				this.RulePair = rulePair;
			}

			public RulesData(string name, Common.INode<DataBase> tbNode, bool matched, RulePair rulePair)
				: this(tbNode, matched, rulePair)
			{
				this.Name = name;
			}

			public RulesData(string name)
				: this(null, false, null)
			{
				this.Name = name;
			}

			public object CreateDeepCopy()
			{
				Common.INode<DataBase> tbNode = null;
				if (this.TBNode != null)
				{
					// DeepCopy copies the node's subtree into a new tree, and Root.Child is the
					// copy of this node, so the copied data keeps its live windows beneath it.
					tbNode = this.TBNode.DeepCopy().Root.Child;
				}
				RulePair newRulePair = null;
				if (this.RulePair != null)
				{
					newRulePair = this.RulePair.CreateDeepCopy();
				}
				return new RulesData(this.Name, tbNode, this.Matched, newRulePair);
			}

			public override string ToString()
			{
				// Prefers the live button's text form, then the DataBase restored by
				// deserialization, then the plain name.
				if (this.TBNode != null)
				{
					return this.TBNode.Data.ToString();
				}
				else
				{
					if (this._DeserializationDataBase != null)
					{
						// For deserialization
						return _DeserializationDataBase.ToString();
					}
					else
					{
						return this.Name;
					}
				}
			}

			private class CComparer : System.Collections.Generic.IEqualityComparer<RulesData>
			{
				/// <summary>
				/// Two entries are equal when their buttons have the same idCommand, so a process
				/// or window matched twice merges into one node. Both entries must have a TBNode,
				/// since DataBase is dereferenced directly.
				/// </summary>
				public bool Equals(RulesData x, RulesData y)
				{
					return (x.DataBase.TBButton.idCommand == y.DataBase.TBButton.idCommand);
				}

				public int GetHashCode(RulesData o)
				{
					return (o.DataBase.TBButton.idCommand);
				}
			}

			private static CComparer _Comparer = new CComparer();
			public static System.Collections.Generic.IEqualityComparer<RulesData> Comparer { get { return (_Comparer); } }

			// Serialization

			public void GetObjectData(SerializationInfo info, StreamingContext context)
			{
				info.AddValue("RulesData.version", 1);

				info.AddValue("Name", this.Name);
				// Only the DataBase is stored, not the live node. After deserialization TBNode is
				// null and ToString falls back to the stored copy.
				info.AddValue("DataBase", this.DataBase);
				info.AddValue("Matched", this.Matched);
				info.AddValue("RulePair", this.RulePair);
			}

			// Deserialization

			public RulesData(SerializationInfo info, StreamingContext context)
			{
				int version = info.GetInt32("RulesData.version");

				this.Name = info.GetString("Name");
				_DeserializationDataBase = (DataBase)info.GetValue("DataBase", typeof(DataBase));
				this.Matched = info.GetBoolean("Matched");
				this.RulePair = (RulePair)info.GetValue("RulePair", typeof(RulePair));
			}
		}

		/////////////////////////////////////////////////////////////////////////////

		const int Retries = 42;
		/// <summary>
		/// With 0, RunRulesRepeat raises Completed right after the first completed run.
		/// </summary>
		const int Repeats = 0; // Number of times RunRulesCore is called with no significant new information, after the first

		static AutoMove Instance = new AutoMove();

		/// <summary>
		/// Volatile because the worker thread reads IsOn in RunRulesCore while other threads may
		/// set it.
		/// </summary>
		static volatile bool _IsOn = Glob.StartWithRulesOn;
		public static bool IsOn
		{
			get { return (_IsOn); }
			// Changing the value runs the rules at once on the setter's thread; when turning off
			// this does nothing, since RunRulesCore checks IsOn. IsOnChanged fires on every set,
			// even when the value is unchanged.
			set
			{
				if (_IsOn != value)
				{
					_IsOn = value;
					RunRules();
				}
				_IsOnChanged(null, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Starts with an empty handler so it can be raised without a null check. The synchronized
		/// accessors lock on the AutoMove type, so concurrent adds and removes do not lose
		/// handlers.
		/// </summary>
		static event EventHandler _Completed = new EventHandler(delegate(object a, EventArgs b) { });
		public static event EventHandler Completed
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { _Completed += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { _Completed -= value; }
		}

		static event EventHandler _IsOnChanged = new EventHandler(delegate(object a, EventArgs b) { });
		public static event EventHandler IsOnChanged
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { _IsOnChanged += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { _IsOnChanged -= value; }
		}

		/// <summary>
		/// Guards the worker's wake-up flags and is the monitor the worker waits on. Every producer
		/// sets its flag under this lock and pulses, so a waiting worker rechecks at once.
		/// </summary>
		private readonly object _Key = new object();
		/// <summary>
		/// Wait is the quiet period required after the last pulse before rules run. CheckTimeout
		/// bounds each monitor wait, so elapsed time is rechecked every 100 ms even without pulses.
		/// </summary>
		static readonly TimeSpan Wait = TimeSpan.FromMilliseconds(250D);
		static readonly TimeSpan CheckTimeout = TimeSpan.FromMilliseconds(100D);

		private HookNativeWindow _HookNativeWindow;
		private readonly Thread _Worker;
		private volatile bool _ExitThread = false;
		/// <summary>
		/// Starts true. While the hook reports redraw off, the worker holds back even with pending
		/// messages.
		/// </summary>
		private volatile bool _RedrawIsOn = true;
		private volatile bool _InterestingMessage = false;
		/// <summary>
		/// _RetryCount counts failed runs requeued since the last fresh request, capped by Retries.
		/// _RepeatCount counts extra runs after completion, capped by Repeats.
		/// </summary>
		private volatile int _RetryCount = 0;
		private volatile int _RepeatCount = 0;

		private AutoMove()
		{
			// Created here but started only by Init, so no rules run before the hook window is
			// attached.
			_Worker = new Thread(WorkerMain);
			_Worker.Name = "AutoMove Worker";
		}

		/// <summary>
		/// Must be called once: it subscribes to the hook's events and starts the worker. A second
		/// call would fail, because Thread.Start throws on an already started thread.
		/// </summary>
		internal static void Init(HookNativeWindow hookNativeWindow)
		{
			Instance._HookNativeWindow = hookNativeWindow;
			Instance._HookNativeWindow.InterestingMessage += Instance.HookNativeWindow_InterestingMessage;
			Instance._HookNativeWindow.SetRedraw += Instance.HookNativeWindow_SetRedraw;
			Instance.Init();
		}

		private void Init()
		{
			// Startup worker thread.
			_Worker.Start();
		}

		/// <summary>
		/// Sets the exit flag under the lock and pulses so a waiting worker leaves at once. A run
		/// already in progress finishes first, since the flag is only checked in WorkerWait and
		/// WorkerMain.
		/// </summary>
		public static void Exit()
		{
			lock (Instance._Key)
			{
				Instance._ExitThread = true;
				System.Threading.Monitor.Pulse(Instance._Key);
			}
		}

		private void HookNativeWindow_InterestingMessage(object sender, EventArgs e)
		{
			StartQueueRunRules();
		}

		/// <summary>
		/// Records the redraw state and pulses, then queues a run. That run waits in WorkerWait
		/// until redraw is on again.
		/// </summary>
		private void HookNativeWindow_SetRedraw(object sender, HookNativeWindow.SetRedrawEventArgs e)
		{
			lock (_Key)
			{
				_RedrawIsOn = e.IsOn;
				System.Threading.Monitor.Pulse(_Key);
			}
			StartQueueRunRules();
		}

		/// <summary>
		/// The loop returns only after Exit. Each wake-up runs the rules with history recorded and
		/// IsOn respected.
		/// </summary>
		void WorkerMain()
		{
			while (true)
			{
				this.WorkerWait();
				if (this._ExitThread)
				{
					// Exiting = true, so the wait was ended by Exit().
					return;
				}

				this.RunRulesCore(false, true);
			}
		}

		/// <summary>
		/// Blocks under _Key until exit is requested, or until a message is pending, redraw is on,
		/// and Wait has passed since the clock started with no pulse in between. Trace: a message
		/// at t=0 starts the clock; checks at 100 and 200 ms fall short, and at about 300 ms the
		/// loop breaks. A pulse at 150 ms clears isFirstCheck, so the clock restarts at 150.
		/// </summary>
		void WorkerWait()
		{
			lock (_Key)
			{
				DateTime started = DateTime.MaxValue;
				bool isFirstCheck = false;
				while (true)
				{
					if (_ExitThread)
					{
						return;
					}

					if (_InterestingMessage && _RedrawIsOn)
					{
						// Only run the rules when there has been no activity for a period (Wait).
						if (isFirstCheck)
						{
							// A clock that stepped back gives a zero span, so the wait simply
							// continues.
							TimeSpan wait = (DateTime.Now > started) ? DateTime.Now - started : TimeSpan.Zero;
							if (wait >= Wait)
							{
								break;
							}
						}
						else
						{
							started = DateTime.Now;
							isFirstCheck = true;
						}
					}
					else
					{
						started = DateTime.MaxValue;
						isFirstCheck = false;
					}

					if (System.Threading.Monitor.Wait(_Key, CheckTimeout))
					{
						// Pulsed: A new message arrived, so restart the clock.
						isFirstCheck = false;
					}
				}
				// Cleared while still holding the lock, so a message arriving during the coming
				// run sets it again and triggers another run.
				_InterestingMessage = false;
			}
		}

		/// <summary>
		/// A fresh request from the hook: both counters reset, so retries and repeats start over.
		/// </summary>
		private void StartQueueRunRules()
		{
			this._RepeatCount = 0;
			this.QueueRunRulesCore();
		}

		/// <summary>
		/// Shared by fresh requests and repeats. It resets only the retry count, so a repeat keeps
		/// its repeat count.
		/// </summary>
		private void QueueRunRulesCore()
		{
			this._RetryCount = 0;
			lock (this._Key)
			{
				this._InterestingMessage = true;
				System.Threading.Monitor.Pulse(this._Key);
			}
		}

		/// <summary>
		/// Queues another run after a failed load or an incomplete execution. Once _RetryCount
		/// reaches Retries (42), further failures are dropped until a fresh request resets the
		/// count.
		/// </summary>
		private void RunRulesRetry()
		{
			if (this._RetryCount >= Retries)
			{
				return;
			}

			this._RetryCount++;
			lock (this._Key)
			{
				this._InterestingMessage = true;
				System.Threading.Monitor.Pulse(this._Key);
			}
		}

		/// <summary>
		/// Called after a completed execution. With Repeats at 0 the check is true at once, so
		/// Completed is raised and nothing is queued.
		/// </summary>
		private void RunRulesRepeat()
		{
			if (this._RepeatCount >= Repeats)
			{
				_Completed(this, EventArgs.Empty);
				return;
			}

			this._RepeatCount++;
			QueueRunRulesCore();
		}

		/// <summary>
		/// Previews what each enabled rule would claim on the live taskbar, in priority order,
		/// without moving anything. Returns null when rules is null, the taskbar fails to load, or
		/// any rule yields no match tree. BuildMatchTrees shares one list of claimed ids, so a
		/// window claimed by a higher-priority rule does not appear under a lower one.
		/// </summary>
		public static System.Collections.Generic.IEnumerable<Matches> GetMatchesList(System.Collections.Generic.IEnumerable<RulePair> rules)
		{
			if (rules == null)
			{
				return null;
			}

			using (var tb = Taskbar.Load(false))
			{
				if (tb == null)
				{
					return null;
				}

				var ruleDic = Instance.BuildMatchTrees(rules, tb.Tree);
				if (ruleDic == null)
				{
					return null;
				}

				var matchesList = new List<Matches>();
				Common.ITree<RulesData> match;
				Matches matches;
				Common.INode<DataBase> dbProcessNode;
				foreach (RulePair rule in Instance.SortRulesByPriority(rules))
				{
					if (rule.Enabled)
					{
						match = ruleDic[rule];

						matches = new Matches(rule);

						// Flattens the rule tree: top nodes (the "All" node or per-name nodes) are
						// dropped, and their process and window entries become a two-level
						// DataBase tree.
						foreach (var top in match.DirectChildren.Nodes)
						{
							foreach (var process in top.DirectChildren.Nodes)
							{
								dbProcessNode = matches.Tree.AddChild(process.Data.DataBase);

								foreach (var window in process.DirectChildren.Nodes)
								{
									dbProcessNode.AddChild(window.Data.DataBase);
								}
							}
						}

						matchesList.Add(matches);
					}
				}

				return matchesList;
			}
		}

		public static void RunRules()
		{
			RunRules(false);
		}

		/// <summary>
		/// Runs synchronously on the caller's thread with history off; overrideIsOn allows a run
		/// while IsOn is false. The counters are reset so any retry or repeat it queues starts from
		/// zero.
		/// </summary>
		public static void RunRules(bool overrideIsOn)
		{
			Instance._RetryCount = 0;
			Instance._RepeatCount = 0;
			Instance.RunRulesCore(overrideIsOn, false);
		}

		/// <summary>
		/// Needs IsOn (unless overridden) and an active ruleset, and a null taskbar load queues a
		/// retry. Otherwise the finally block executes the stored moves and chooses retry or repeat
		/// from the result. It does so even when BuildWanted returned null or Move threw, in which
		/// case history receives a null wanted tree or move list.
		/// </summary>
		private void RunRulesCore(bool overrideIsOn, bool saveHistory)
		{
			if (!overrideIsOn && !IsOn)
			{
				return;
			}

			Ruleset ruleset = Glob.ActiveRuleset;
			if (ruleset == null)
			{
				return;
			}

			using (Taskbar tb = Taskbar.Load(true))
			{
				if (tb == null)
				{
					RunRulesRetry();
					return;
				}

				Common.ITree<RulesData> wanted = null;
				List<MoveData> moveDataList = null;
				try
				{
					wanted = BuildWanted(ruleset.RulePairs, tb.Tree);
					if (wanted == null)
					{
						return;
					}

					// With move true, each move is stored in tb; nothing reaches the taskbar until
					// ExecuteMove.
					moveDataList = Move(wanted, tb, true);
				}
				finally
				{
					bool isCompleted = tb.ExecuteMove();
					if (isCompleted)
					{
						this.RunRulesRepeat();
					}
					else
					{
						this.RunRulesRetry();
					}

					if (saveHistory)
					{
						History.Add(ruleset, tb.Tree, wanted, moveDataList, isCompleted);
					}
				}
			}
		}

		/// <summary>
		/// Applies the move to a deep copy, leaving the given tree unchanged. Returns true whenever
		/// TreeDataBase.Move returns without throwing.
		/// </summary>
		private bool TestMoveCore(Common.ITree<DataBase> live, int fromCommand, int destCommand)
		{
			Common.ITree<DataBase> testTree = TreeDataBase.DeepCopy(live);
			TreeDataBase.Move(testTree, fromCommand, destCommand);
			return (true);
		}

		public static bool TestMove(Common.ITree<DataBase> tree, int fromCommand, int toCommand)
		{
			return (Instance.TestMoveCore(tree, fromCommand, toCommand));
		}

		// 
		// Build wanted
		// 

		private Common.ITree<RulesData> BuildWanted(System.Collections.Generic.IEnumerable<RulePair> rules, Common.ITree<DataBase> live)
		{
			// Which rule claims a button is decided by priority in BuildMatchTrees, but the wanted
			// tree is filled in the ruleset's given order. Processes with no matched windows are
			// skipped. The tree uses RulesData.Comparer, so a process matched by two rules becomes
			// one node. That node keeps the first rule's entry and Position, with both rules'
			// windows beneath it.
			var ruleTrees = this.BuildMatchTrees(rules, live);
			if (ruleTrees == null)
			{
				return (null);
			}

			var wanted = Common.NodeTree<RulesData>.NewTree(RulesData.Comparer);

			Common.INode<RulesData> wnProcess;
			foreach (RulePair rule in rules)
			{
				if (rule.Enabled)
				{
					Common.ITree<RulesData> match = ruleTrees[rule];

					foreach (Common.INode<RulesData> topNode in match.DirectChildren.Nodes)
					{
						foreach (Common.INode<RulesData> processNode in topNode.DirectChildren.Nodes)
						{
							if (processNode.DirectChildCount == 0)
							{
								continue;
							}

							wnProcess = wanted.DirectChildren.Find(processNode.Data);
							if (wnProcess == null)
							{
								wnProcess = wanted.AddChild(processNode.Data);
							}

							foreach (Common.INode<RulesData> windowNode in processNode.DirectChildren.Nodes)
							{
								wnProcess.AddChild(windowNode.Data);
							}
						}
					}
				}
			}

			return (wanted);
		}

		/// <summary>
		/// Builds one match tree per enabled rule in priority order, sharing matchedCommandIds so
		/// each window is claimed by at most one rule: the highest-priority one that matches it.
		/// Any null match tree makes the whole result null. Dictionary.Add throws if the same
		/// RulePair appears twice.
		/// </summary>
		private System.Collections.Generic.Dictionary<RulePair, Common.ITree<RulesData>> BuildMatchTrees(System.Collections.Generic.IEnumerable<RulePair> rules, Common.ITree<DataBase> live)
		{
			bool isGlomming = Glob.IsGlomming;

			var ruleDic = new System.Collections.Generic.Dictionary<RulePair, Common.ITree<RulesData>>();
			var matchedCommandIds = new List<int>();

			foreach (RulePair rule in SortRulesByPriority(rules))
			{
				if (rule.Enabled)
				{
					Common.ITree<RulesData> match = this.BuildMatchTree(isGlomming, live, matchedCommandIds, rule);
					if (match == null)
					{
						// Can occur with malformed rules.
						return (null);
					}

					ruleDic.Add(rule, match);
				}
			}

			return (ruleDic);
		}

		// Sorts by descending priority; rules of equal priority keep their given order.
		private System.Collections.Generic.IEnumerable<RulePair> SortRulesByPriority(System.Collections.Generic.IEnumerable<RulePair> rules)
		{
			var list = new List<RulePair>();
			if (rules == null)
			{
				return (list);
			}

			int newPriority;
			int ix;
			// Insertion sort: each rule goes before the first listed rule of strictly lower
			// priority. Example with priorities 2, 5, 2: first [2a]; then 5 goes to index 0,
			// giving [5, 2a]; then 2b passes both and lands at the end, giving [5, 2a, 2b].
			foreach (RulePair rule in rules)
			{
				newPriority = rule.Priority;
				ix = 0;
				foreach (var existingRule in list)
				{
					if (newPriority > existingRule.Priority)
					{
						break;
					}
					ix++;
				}
				list.Insert(ix, rule);
			}

			return (list);
		}

		/// <summary>
		/// Builds root, top node, process, window for one rule. Only top-level live buttons whose
		/// ButtonText matches the process pattern are considered. A null from either helper
		/// discards the whole tree.
		/// </summary>
		private Common.ITree<RulesData> BuildMatchTree(bool isGlomming, Common.ITree<DataBase> live, System.Collections.Generic.IList<int> matchedCommandIds, RulePair rule)
		{
			var ruleTree = Common.NodeTree<RulesData>.NewTree(RulesData.Comparer);

			string sProcess;
			Common.INode<RulesData> insertAfterNode;
			bool success;

			foreach (var liveProcessNode in live.DirectChildren.Nodes)
			{
				sProcess = liveProcessNode.Data.ButtonText;
				if (rule.Process.IsMatch(sProcess))
				{
                    insertAfterNode = this.GetCreateTreeTop(ruleTree, rule, sProcess);
                    if (insertAfterNode == null)
                    {
                        return (null);
                    }

					success = this.InsertProcessesAndWindows(isGlomming, matchedCommandIds, rule, liveProcessNode, sProcess, insertAfterNode);
					if (!success)
					{
						return (null);
					}
				}
			}

			return (ruleTree);
		}

		private Common.INode<RulesData> GetCreateTreeTop(Common.ITree<RulesData> tree, RulePair rule, string sProcess)
		{
			RulesData dataTop = null;
			Common.INode<RulesData> nodeTop = null;

			// With None, all processes share a single "All" top node, which keeps insertion
			// order.
			if (rule.Process.Order == RuleOrder.None)
			{
				nodeTop = tree.Root.Child;
				if (nodeTop == null)
				{
					nodeTop = tree.AddChild(new RulesData("All"));
				}
				dataTop = nodeTop.Data;
			}
			else
			{
				dataTop = new RulesData(sProcess);
				// With an order there is one top node per process text, found case-insensitively.
				// A new one goes after the last sibling that sorts before it. Example, Ascending
				// with [a, c] and new b: a does not end the scan but c does, so b goes after a,
				// giving [a, b, c]. With no such sibling it goes first.
				nodeTop = tree.DirectChildren.Find(delegate(RulesData n) { return (String.Compare(n.Name, sProcess, StringComparison.CurrentCultureIgnoreCase) == 0); });
				if (nodeTop == null)
				{
					Common.INode<RulesData> lastNode = null;
					bool endScan = false;
					foreach (var n in tree.DirectChildren.Nodes)
					{
						switch (rule.Process.Order)
						{
							case RuleOrder.Ascending:
								endScan = (String.Compare(n.Data.Name, sProcess, StringComparison.CurrentCultureIgnoreCase) > 0);
								break;
							case RuleOrder.Descending:
								endScan = (String.Compare(n.Data.Name, sProcess, StringComparison.CurrentCultureIgnoreCase) < 0);
								break;
							default:
								throw (new ApplicationException("Unknown Order"));
						}

						if (endScan)
						{
							break;
						}

						lastNode = n;
					}

					if (lastNode == null)
					{
						nodeTop = tree.InsertChild(dataTop);
					}
					else
					{
						nodeTop = lastNode.InsertNext(dataTop);
					}
				}
			}

			return (nodeTop);
		}

		/// <summary>
		/// Adds process p and its matching windows under nodeTop. Returns false, which discards the
		/// rule's tree, when p is already under nodeTop or when, without glomming, p does not have
		/// exactly one window. The process node is created lazily, so a process with no newly
		/// claimed window is left out.
		/// </summary>
		private bool InsertProcessesAndWindows(bool isGlomming, System.Collections.Generic.IList<int> matchedCommandIds, RulePair rule, Common.INode<DataBase> p, string sProcess, Common.INode<RulesData> nodeTop)
		{
			Common.INode<RulesData> nodeProcess;
			string sWindow;
			RulesData dataWindow;
			int idCommand;

			var dataProcess = new RulesData(sProcess, p, true, rule);
			nodeProcess = nodeTop.DirectChildren.Find(dataProcess);
			if (nodeProcess != null)
			{
				// This process has already been inserted.
				return (false);
			}

			// Can occur where multiple processes are connected to a single grouping.
			if (!isGlomming && (p.DirectChildCount != 1))
			{
				return (false);
			}

			foreach (var w in p.DirectChildren.Nodes)
			{
				sWindow = w.Data.ButtonText;
				if (rule.Window.IsMatch(sWindow))
				{
					dataWindow = new RulesData(sWindow, w, true, rule);
					idCommand = dataWindow.DataBase.TBButton.idCommand;
					// The list is shared by all rules in one BuildMatchTrees call, so a window
					// already claimed by this rule or a higher-priority one is skipped.
					if (!matchedCommandIds.Contains(idCommand))
					{
						matchedCommandIds.Add(idCommand); // Avoid duplicates due to regexs overlapping buttons

						if (rule.Window.Order == RuleOrder.None)
						{
							if (nodeProcess == null)
							{
								nodeProcess = nodeTop.AddChild(dataProcess);
							}
							nodeProcess.AddChild(dataWindow);
						}
						else
						{
							// With glomming, windows are sorted within their process. Without it
							// each process has one window, so the processes themselves are sorted
							// by that window's text.
							if (isGlomming)
							{
								this.InsertWithGlomming(rule, nodeTop, dataProcess, ref nodeProcess, sWindow, dataWindow);
							}
							else
							{
								this.InsertNotGlomming(rule, nodeTop, dataProcess, ref nodeProcess, sWindow, dataWindow);
							}
						}
					}
				}
			}

			return (true);
		}

		/// <summary>
		/// Inserts the window after the last sibling that sorts before it, as GetCreateTreeTop does
		/// for top nodes; with Descending the scan ends at the first sibling that sorts before
		/// sWindow.
		/// </summary>
		private void InsertWithGlomming(RulePair rule, Common.INode<RulesData> nodeTop, RulesData dataProcess, ref Common.INode<RulesData> nodeProcess, string sWindow, RulesData dataWindow)
		{
			if (nodeProcess == null)
			{
				nodeProcess = nodeTop.AddChild(dataProcess);
			}

			Common.INode<RulesData> last = null;
			bool endScan = false;
			foreach (var d in nodeProcess.DirectChildren.Nodes)
			{
				switch (rule.Window.Order)
				{
					case RuleOrder.Ascending:
						endScan = (String.Compare(d.Data.Name, sWindow, StringComparison.CurrentCultureIgnoreCase) > 0);
						break;
					case RuleOrder.Descending:
						endScan = (String.Compare(d.Data.Name, sWindow, StringComparison.CurrentCultureIgnoreCase) < 0);
						break;
					default:
						throw (new ApplicationException("Unknown Order"));
				}

				if (endScan)
				{
					break;
				}

				last = d;
			}

			if (last == null)
			{
				nodeProcess.InsertChild(dataWindow);
			}
			else
			{
				last.InsertNext(dataWindow);
			}
		}

		/// <summary>
		/// p has one window and nodeProcess starts null, so this runs at most once per process; an
		/// already set nodeProcess throws. The new process goes after the last process whose
		/// windows all come before sWindow in the order, scanning each process's windows until one
		/// ends the scan.
		/// </summary>
		private void InsertNotGlomming(RulePair rule, Common.INode<RulesData> nodeTop, RulesData dataProcess, ref Common.INode<RulesData> nodeProcess, string sWindow, RulesData dataWindow)
		{
			if (nodeProcess != null)
			{
				throw (new ApplicationException("NodeProcess is set"));
			}

			Common.INode<RulesData> lastProcess = null;
			bool endScan = false;
			foreach (var d in nodeTop.DirectChildren.Nodes)
			{
				foreach (var w in d.DirectChildren.Nodes)
				{
					switch (rule.Window.Order)
					{
						case RuleOrder.Ascending:
							endScan = (String.Compare(w.Data.Name, sWindow, StringComparison.CurrentCultureIgnoreCase) > 0);
							break;
						case RuleOrder.Descending:
							endScan = (String.Compare(w.Data.Name, sWindow, StringComparison.CurrentCultureIgnoreCase) < 0);
							break;
						default:
							throw (new ApplicationException("Unknown Order"));
					}

					if (endScan)
					{
						break;
					}
				}

				if (endScan)
				{
					break;
				}

				lastProcess = d;
			}

			if (lastProcess == null)
			{
				nodeProcess = nodeTop.InsertChild(dataProcess);
			}
			else
			{
				nodeProcess = lastProcess.InsertNext(dataProcess);
			}

			nodeProcess.AddChild(dataWindow);
		}

		//
		// Move
		//

		private System.Collections.Generic.List<MoveData> Move(Common.ITree<RulesData> wanted, Taskbar tb, bool move)
		{
			// Walks the wanted processes with two cursors on the live top level: First entries
			// target the first button not yet moved, Last entries the last one. If the target is
			// the button itself, it is already in place and the cursor steps past it and any moved
			// buttons. Otherwise a move is recorded and the cursor stays, so the next First entry
			// targets the same live button. Example: live [A, B, C] with First entries C then B
			// records C→A, then B→A. With move false only the list is built.
			var moveDataList = new List<MoveData>();
			// Last processes come out reversed, because they are placed working back from the end.
			Common.ITree<RulesData> wnReversedLastTree = this.ReverseLasts(wanted);

			Common.INode<DataBase> first = tb.Tree.Root.Child;
			Common.INode<DataBase> last = tb.Tree.Root.LastChild;

			var movedData = new List<DataBase>();

			int fromCommand;
			int destCommand;
			Common.INode<DataBase> liveProcess;
			foreach (Common.INode<RulesData> wnProcessNode in wnReversedLastTree.DirectChildren.Nodes)
			{
				switch (wnProcessNode.Data.RulePair.Position)
				{
					case RulePosition.First:
						while ((first != null) && (movedData.Contains(first.Data)))
						{
							// Nodes could have been moved.
							first = first.Next;
						}

						fromCommand = wnProcessNode.Data.DataBase.TBButton.idCommand;
						destCommand = first.Data.TBButton.idCommand;
						if (fromCommand == destCommand)
						{
							do
							{
								// Button appears to already be in top level desired position.
								first = first.Next;
								if (first == null)
								{
									break;
								}
							}
							while (movedData.Contains(first.Data));
						}
						else
						{
							if (move)
							{
								tb.StoreMoveButtonOrGroup(fromCommand, destCommand);
							}
							moveDataList.Add(new MoveData(fromCommand, destCommand));
							movedData.Add(wnProcessNode.Data.DataBase);
						}
						break;

					case RulePosition.Last:
						while ((last != null) && (movedData.Contains(last.Data)))
						{
							last = last.Previous;
						}

						fromCommand = wnProcessNode.Data.DataBase.TBButton.idCommand;
						destCommand = last.Data.TBButton.idCommand;
						if (fromCommand == destCommand)
						{
							do
							{
								// Button appears to already be in top level desired position.
								last = last.Previous;
								if (last == null)
								{
									break;
								}
							}
							while (movedData.Contains(last.Data));
						}
						else
						{
							if (move)
							{
								tb.StoreMoveButtonOrGroup(fromCommand, destCommand);
							}
							moveDataList.Add(new MoveData(fromCommand, destCommand));
							movedData.Add(wnProcessNode.Data.DataBase);
						}
						break;

					default:
						throw (new ApplicationException("Unknown Position"));
				}

				liveProcess = wnProcessNode.Data.TBNode;
				// Windows are arranged only inside groups that have more than one button, with
				// cursors of their own, so the group cursors stay on the top-level buttons.
				if (liveProcess.DirectChildCount > 1)
				{
					Common.INode<DataBase> firstWindow = liveProcess.Child;
					Common.INode<DataBase> lastWindow = liveProcess.LastChild;
					var liveProcessChildren = new System.Collections.Generic.List<DataBase>();

					foreach (Common.INode<RulesData> wnWindowNode in wnProcessNode.DirectChildren.Nodes)
					{
						// Each window uses its own rule's Position, which can differ from the
						// process node's rule when BuildWanted merged two rules into one process.
						switch (wnWindowNode.Data.RulePair.Position)
						{
							case RulePosition.First:
								while ((firstWindow != null) && (liveProcessChildren.Contains(firstWindow.Data)))
								{
									firstWindow = firstWindow.Next;
								}

								fromCommand = wnWindowNode.Data.DataBase.TBButton.idCommand;
								destCommand = firstWindow.Data.TBButton.idCommand;
								if (fromCommand == destCommand)
								{
									do
									{
										firstWindow = firstWindow.Next;
										if (firstWindow == null)
										{
											break;
										}
									} while (liveProcessChildren.Contains(firstWindow.Data));
								}
								else
								{
									if (move)
									{
										tb.StoreMoveButtonOrGroup(fromCommand, destCommand);
									}
									moveDataList.Add(new MoveData(fromCommand, destCommand));
									liveProcessChildren.Add(wnWindowNode.Data.DataBase);
								}
								break;

							case RulePosition.Last:
								while ((lastWindow != null) && (liveProcessChildren.Contains(lastWindow.Data)))
								{
									lastWindow = lastWindow.Previous;
								}

								fromCommand = wnWindowNode.Data.DataBase.TBButton.idCommand;
								destCommand = lastWindow.Data.TBButton.idCommand;
                                if (fromCommand == destCommand)
								{
									do
									{
										lastWindow = lastWindow.Previous;
										if (lastWindow == null)
										{
											break;
										}
									} while (liveProcessChildren.Contains(lastWindow.Data));
								}
								else
								{
									if (move)
									{
										tb.StoreMoveButtonOrGroup(fromCommand, destCommand);
									}
									moveDataList.Add(new MoveData(fromCommand, destCommand));
									liveProcessChildren.Add(wnWindowNode.Data.DataBase);
								}
								break;

							default:
								throw (new ApplicationException("Unknown Position"));
						}
					}
				}
			}

			return (moveDataList);
		}

		private Common.ITree<RulesData> ReverseLasts(Common.ITree<RulesData> wanted)
		{
			// Copies First processes with their windows in order, and inserts Last processes and
			// their windows at the front of a second tree, reversing both. The combined tree holds
			// the First entries, then the reversed Last entries.
			Common.ITree<RulesData> wnFirstTree = Common.NodeTree<RulesData>.NewTree();
			Common.ITree<RulesData> wnLastTree = Common.NodeTree<RulesData>.NewTree();

			Common.INode<RulesData> node;
			foreach (Common.INode<RulesData> wnProcessNode in wanted.DirectChildren.Nodes)
			{
				switch (wnProcessNode.Data.RulePair.Position)
				{
					case RulePosition.First:
						wnFirstTree.AddChild(wnProcessNode.Copy());
						break;

					case RulePosition.Last:
						node = wnLastTree.InsertChild(wnProcessNode.Data);
						foreach (Common.INode<RulesData> windowNode in wnProcessNode.DirectChildren.Nodes)
						{
							node.InsertChild(windowNode.Data);
						}
						break;

					default:
						throw (new ApplicationException("Unknown Position"));
				}
			}

			Common.ITree<RulesData> wnCombinedTree = Common.NodeTree<RulesData>.NewTree();
			wnCombinedTree.InsertChild(wnFirstTree);
			wnCombinedTree.AddChild(wnLastTree);

			return (wnCombinedTree);
		}
	}
}
