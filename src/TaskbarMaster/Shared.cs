/*
 * Declares a delegate type for callbacks with no arguments and no result.
 */
#region Using Directives

using System;
using System.Xml.XPath;
using System.Xml.Serialization;

#endregion

namespace TaskbarMaster
{
	#region Delegates

	/// <summary>
	/// Inside this namespace, this type takes precedence over System.Action from the using
	/// directive.
	/// </summary>
	internal delegate void Action();

	#endregion
}
