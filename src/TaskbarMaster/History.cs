/*
 * Keeps the latest rule passes in memory, each one with its ruleset, taskbar, wanted layout, moves
 * and completion flag.
 */
using System.Collections.Generic;

namespace TaskbarMaster
{
	/// <summary>
	/// The latest passes of the rules over the taskbar, kept in memory.
	/// </summary>
	internal static class History
	{
		const int Capacity = 20;

		public class Pass
		{
			public Ruleset Ruleset;
			public Common.ITree<DataBase> Taskbar;
			public Common.ITree<AutoMove.RulesData> Wanted;
			public List<AutoMove.MoveData> Moves;
			public bool Completed;
		}

		static readonly Queue<Pass> _Passes = new Queue<Pass>();

		public static void Add(Ruleset ruleset, Common.ITree<DataBase> taskbar, Common.ITree<AutoMove.RulesData> wanted, List<AutoMove.MoveData> moves, bool completed)
		{
			lock (_Passes)
			{
				_Passes.Enqueue(new Pass { Ruleset = ruleset, Taskbar = taskbar, Wanted = wanted, Moves = moves, Completed = completed });
				// The 21st pass pushes out the oldest. The lock keeps Add calls from different
				// threads from interleaving.
				if (_Passes.Count > Capacity)
				{
					_Passes.Dequeue();
				}
			}
		}
	}
}
