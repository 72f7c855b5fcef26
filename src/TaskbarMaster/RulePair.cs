/*
 * Holds an immutable program rule and window rule with their position and enabled flag, and stores
 * them through ISerializable under fixed names with a version number. Each change makes a new pair
 * from an old one with one value replaced, and the new pair shares the old pair's Rule objects.
 * CreateDeepCopy copies the rules as well. Priority ranks pairs by which of their rules are not
 * "all".
 */
using System;
using System.Runtime.Serialization;

namespace TaskbarMaster
{
    /// <summary>
    /// A program rule and a window rule with the place that their matches go to. Immutable: a
    /// change makes a new pair.
    /// </summary>
    [Serializable]
    public class RulePair : ISerializable
    {
        public bool Enabled
        { get; private set; }

        public Rule Process
        { get; private set; }

        public Rule Window
        { get; private set; }

        public RulePosition Position
        { get; private set; }

        /// <summary>
        /// A rule that names a program outranks one that names only a window, which outranks
        /// "all".
        /// </summary>
        public int Priority
        {
            get
            {
                // A program and a window named give 3, a program only gives 2, a window only gives
                // 1, and both "all" give 0.
                return (Process.Criteria != RuleCriteria.All ? 2 : 0) + (Window.Criteria != RuleCriteria.All ? 1 : 0);
            }
        }

        /// <summary>
        /// Enabled, placed first, with a fresh rule for each target.
        /// </summary>
        public RulePair()
            : this(true, new Rule(RuleTarget.Process), new Rule(RuleTarget.Window), RulePosition.First)
        {
        }

        /// <summary>
        /// Shares the Rule objects of from rather than copying them. This holds for the position
        /// constructor too.
        /// </summary>
        public RulePair(bool enabled, RulePair from)
            : this(enabled, from.Process, from.Window, from.Position)
        {
        }

        public RulePair(RulePosition position, RulePair from)
            : this(from.Enabled, from.Process, from.Window, position)
        {
        }

        public RulePair(bool enabled, Rule process, Rule window, RulePosition position)
        {
            Enabled = enabled;
            Process = process;
            Window = window;
            Position = position;
        }

        public RulePair CreateDeepCopy()
        {
            return new RulePair(Enabled, Process.CreateDeepCopy(), Window.CreateDeepCopy(), Position);
        }

        public override string ToString()
        {
            return Process + ", " + Window;
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // These names must match the ones that the serialization constructor reads.
            info.AddValue("version", 1);
            info.AddValue("Enabled", Enabled);
            info.AddValue("Process", Process);
            info.AddValue("Window", Window);
            info.AddValue("Position", Position);
        }

        protected RulePair(SerializationInfo info, StreamingContext context)
        {
            // The version is read but not used, so every stored version loads the same way.
            info.GetInt32("version");
            Enabled = info.GetBoolean("Enabled");
            Process = (Rule)info.GetValue("Process", typeof(Rule));
            Window = (Rule)info.GetValue("Window", typeof(Rule));
            Position = (RulePosition)info.GetValue("Position", typeof(RulePosition));
        }
    }
}
