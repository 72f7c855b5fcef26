#region Using Directives

using System;

#endregion

namespace TaskbarMaster
{
	#region Enums

	// rule target
	public enum RuleTarget
	{
		Process,
		Window
	}

	// data type
	public enum DataType
	{
		Process,
		Window
	}

	// rule order
	public enum RuleOrder
	{
		/// <summary>
		/// None is zero, so it is what an unset RuleOrder holds.
		/// </summary>
		None		 = 0,
		Ascending	 = 1,
		Descending	 = 2
	}

	// rule position
	public enum RulePosition
	{
		First,
		Last
	}

	// rule criteria
	public enum RuleCriteria
	{
		Equals,
		Contains,
		RegEx,
		All
	}

	// load taskbar
	[Flags] enum TaskbarLoad
	{
		None							  = 0,
		IndicesAndCommandIdsOnly		  = 0x1,
		/// <summary>
		/// 0xFE sets bits 1 through 7 but not bit 0, so All does not include
		/// IndicesAndCommandIdsOnly.
		/// </summary>
		All								  = 0xFE
	}

	// hotkey id
	enum HotKey
	{
		/// <summary>
		/// The ids start at 1 and the rest follow implicitly as 2, 3 and 4. Inserting a member in
		/// between renumbers the ones after it.
		/// </summary>
		TurnRulesOn = 0x1,
		TurnRulesOff,
		ToggleRules,
		RunRules
	}

	// separator placement
	public enum SeparatorPlacements
	{
		None	 = 0,
		Top		 = 1,
		Middle	 = 2,
		Bottom	 = 3
	}

	#endregion
}
