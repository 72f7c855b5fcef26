using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using TaskbarMaster;
using Xunit;

namespace TaskbarMaster.Tests
{
    public class RuleTests
    {
        [Theory]
        [InlineData(RuleCriteria.All, "", "anything", true)]
        [InlineData(RuleCriteria.Equals, "Notepad", "Notepad", true)]
        [InlineData(RuleCriteria.Equals, "Notepad", "notepad", false)]
        [InlineData(RuleCriteria.Contains, "pad", "Notepad", true)]
        [InlineData(RuleCriteria.RegEx, "^No.*d$", "Notepad", true)]
        public void IsMatchFollowsTheCriteria(RuleCriteria criteria, string value, string text, bool expected)
        {
            // Equals is case-sensitive ("notepad" fails), and All matches even with an empty
            // value.
            Assert.Equal(expected, new Rule(RuleTarget.Process, criteria, RuleOrder.None, value).IsMatch(text));
        }

        [Fact]
        public void BadRegexMatchesNothingAndReportsItsError()
        {
            var rule = new Rule(RuleTarget.Window, RuleCriteria.RegEx, RuleOrder.None, "(unclosed");

            // Even the pattern's own text fails: the pattern cannot compile, so IsMatch gives
            // false and RegexException holds an ArgumentException.
            Assert.False(rule.IsMatch("(unclosed"));
            Assert.IsAssignableFrom<ArgumentException>(rule.RegexException);
        }

        [Theory]
        [InlineData(RuleTarget.Process, RuleCriteria.All, RuleOrder.None, "x", "all programs")]
        [InlineData(RuleTarget.Window, RuleCriteria.Contains, RuleOrder.Ascending, "abc", "window contains 'abc' ( sorted )")]
        [InlineData(RuleTarget.Process, RuleCriteria.RegEx, RuleOrder.Descending, "a.c", "program matches 'a.c' ( sorted in reverse )")]
        [InlineData(RuleTarget.Process, RuleCriteria.Equals, RuleOrder.None, "Notepad", "program is 'Notepad'")]
        public void ToStringDescribesTheRule(RuleTarget target, RuleCriteria criteria, RuleOrder order, string value, string expected)
        {
            // The target gives "program" or "window", and the criteria gives "is", "contains" or
            // "matches", before the quoted value. All ignores the value ("x" never shows), and an
            // order adds " ( sorted )" or " ( sorted in reverse )".
            Assert.Equal(expected, new Rule(target, criteria, order, value).ToString());
        }

        [Theory]
        [InlineData(RuleCriteria.All, RuleCriteria.All, 0)]
        [InlineData(RuleCriteria.All, RuleCriteria.Contains, 1)]
        [InlineData(RuleCriteria.Equals, RuleCriteria.All, 2)]
        [InlineData(RuleCriteria.RegEx, RuleCriteria.Equals, 3)]
        public void PriorityRanksProgramOverWindowOverAll(RuleCriteria process, RuleCriteria window, int expected)
        {
            var pair = new RulePair(true, new Rule(RuleTarget.Process, process, RuleOrder.None, "a"),
                new Rule(RuleTarget.Window, window, RuleOrder.None, "b"), RulePosition.First);

            // Worked from the cases: a program rule other than All counts 2 and a window rule
            // other than All counts 1, so Equals with All gives 2 and RegEx with Equals gives 3.
            Assert.Equal(expected, pair.Priority);
            Assert.Equal(pair.Process + ", " + pair.Window, pair.ToString());
        }

        [Fact]
        public void RulesetSurvivesBinaryFormatterRoundTrip()
        {
            var pairs = new[]
            {
                new RulePair(true, new Rule(RuleTarget.Process, RuleCriteria.Equals, RuleOrder.Ascending, "Notepad"),
                    new Rule(RuleTarget.Window, RuleCriteria.Contains, RuleOrder.Descending, "txt"), RulePosition.First),
                new RulePair(false, new Rule(RuleTarget.Process, RuleCriteria.RegEx, RuleOrder.None, "^Calc"),
                    new Rule(RuleTarget.Window), RulePosition.Last),
            };

            // Every Rule field is compared through Describe's text rather than by object equality.
            var copy = (Ruleset)RoundTrip(new Ruleset("Work", pairs));

            Assert.Equal("Work", copy.Name);
            Assert.Equal(pairs.Select(Describe), copy.RulePairs.Select(Describe));
        }

        [Fact]
        public void VersionOneRulesetWithoutNameReadsAsDefault()
        {
            // The stream names Ruleset but carries only a version and the pairs, so the missing
            // name reads as "Default" while the pair keeps its Last position.
            var copy = (Ruleset)RoundTrip(new VersionOneRuleset());

            Assert.Equal("Default", copy.Name);
            Assert.Equal(RulePosition.Last, copy.RulePairs.Single().Position);
        }

        static string Describe(RulePair p)
        {
            return string.Join("|", p.Enabled, p.Position, p.Process.Target, p.Process.Criteria, p.Process.Order, p.Process.Value,
                p.Window.Target, p.Window.Criteria, p.Window.Order, p.Window.Value);
        }

        static object RoundTrip(object graph)
        {
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, graph);
                // Rewinds past what Serialize wrote, so Deserialize reads from the start.
                stream.Position = 0;
                return formatter.Deserialize(stream);
            }
        }

        /// <summary>Writes a ruleset as version 1 did: no name.</summary>
        [Serializable]
        class VersionOneRuleset : ISerializable
        {
            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                // SetType records the stream as a Ruleset, so Deserialize builds a Ruleset from
                // these two entries.
                info.SetType(typeof(Ruleset));
                info.AddValue("version", 1);
                info.AddValue("RulePairs", new System.Collections.Generic.List<RulePair> { new RulePair(RulePosition.Last, new RulePair()) });
            }
        }
    }
}
