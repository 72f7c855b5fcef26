using System;
using System.Linq;
using Xunit;

namespace TaskbarMaster.Tests
{
    public class AutoMoveTests : StandIn
    {
        const uint WM_STARTTRACKING = 0x1201, WM_TRACKING = 0x1200, WM_ENDTRACKING = 0x1202;
        /// <summary>
        /// Flag bits ORed above a button index in lParam. Indices count every button from 0, group
        /// buttons included, so with grouping on A=0, a1=1, a2=2, B=3, b1=4, C=5, c1=6.
        /// </summary>
        const int Placed = 0x40000000, After = 0x20000000;

        static readonly RulePair WordFirstSorted = new RulePair(true, Program(RuleCriteria.Equals, "Word"),
            Window(RuleCriteria.All, "", RuleOrder.Ascending), RulePosition.First);
        static readonly RulePair NotepadFirst = new RulePair(true, Program(RuleCriteria.Equals, "Notepad"), new Rule(RuleTarget.Window), RulePosition.First);
        static readonly RulePair CalcLast = new RulePair(true, Program(RuleCriteria.Contains, "alc"), new Rule(RuleTarget.Window), RulePosition.Last);

        [Theory]
        [InlineData(true, "Word(w-a,w-b) Notepad(n1) Paint(p1) Mail(m1) Calc(c1)")]
        [InlineData(false, "Word(w-a) Word(w-b) Notepad(n1) Paint(p1) Mail(m1) Calc(c1)")]
        public void RunRulesPlacesMatchedGroupsFirstAndLastInRuleOrder(bool grouping, string expected)
        {
            Grouping = grouping;
            Open("Calc|c1", "Word|w-b", "Notepad|n1", "Word|w-a", "Paint|p1", "Mail|m1");
            Glob.ActiveRuleset = new Ruleset("Test", new[] { WordFirstSorted, NotepadFirst, CalcLast });

            // Word, then Notepad, take the front in rule order, with Word's windows sorted. Calc
            // goes last, and unmatched Paint and Mail keep their order. Without grouping, each
            // Word window is its own group.
            AutoMove.RunRules(true);

            Assert.Equal(expected, Layout());
        }

        [Fact]
        public void RulesOffDisabledPairsAndBadRegexesMoveNothing()
        {
            Open("Calc|c1", "Word|w1");
            // Nothing here may move Calc: two pairs are disabled, and "(Calc" is not a valid
            // regex, so it matches nothing.
            Glob.ActiveRuleset = new Ruleset("Test", new[]
            {
                new RulePair(false, new RulePair(RulePosition.Last, NotepadFirst)),
                new RulePair(true, Program(RuleCriteria.RegEx, "(Calc"), new Rule(RuleTarget.Window), RulePosition.Last),
                new RulePair(false, CalcLast),
            });
            AutoMove.RunRules(true);
            Assert.Equal("Calc(c1) Word(w1)", Layout());

            Glob.ActiveRuleset = new Ruleset("Test", new[] { CalcLast });
            AutoMove.IsOn = false;
            AutoMove.RunRules();
            Assert.Equal("Calc(c1) Word(w1)", Layout());

            // Turning AutoMove back on applies the active rules by itself; the check follows with
            // no RunRules call.
            AutoMove.IsOn = true;
            Assert.Equal("Word(w1) Calc(c1)", Layout());
        }

        [Fact]
        public void GetMatchesListGivesEnabledPairsTheirMatchesAndTestMoveAcceptsAMove()
        {
            Open("Calc|c1", "Word|w-b", "Word|w-a");
            RulePair wordA = new RulePair(true, Program(RuleCriteria.Equals, "Word"), Window(RuleCriteria.Contains, "a"), RulePosition.First);

            // The disabled pair is dropped, and Word's tree keeps only the window whose title
            // contains "a".
            var matches = AutoMove.GetMatchesList(new[] { wordA, new RulePair(false, CalcLast) }).Single();

            Assert.Same(wordA, matches.RulePair);
            Assert.Equal("Word(w-a)", Layout(matches.Tree));
            using (Taskbar tb = Taskbar.Load(true))
            {
                Assert.True(AutoMove.TestMove(tb.Tree, Command(tb, "Word"), Command(tb, "Calc")));
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void DraggingMovesAWindowWithinItsGroupAndAGroupAcrossAnother(bool liveMoving)
        {
            Set("LiveMoving", liveMoving);
            Open("A|a1", "A|a2", "B|b1", "C|c1");
            using (Taskbar tb = Taskbar.Load(true))
            {
                SendToHook(WM_STARTTRACKING, Command(tb, "a2"), 2 | Placed);
                SendToHook(WM_TRACKING, Command(tb, "a2"), 1 | Placed);
                // After one step from 2 to 1, only live moving has reordered A; either way, the
                // drop leaves a2 first.
                Assert.Equal(liveMoving ? "A(a2,a1) B(b1) C(c1)" : "A(a1,a2) B(b1) C(c1)", Layout());
                SendToHook(WM_ENDTRACKING, Command(tb, "a2"), (liveMoving ? 0 : 1) | Placed | After);
                Assert.Equal("A(a2,a1) B(b1) C(c1)", Layout());

                // c1 is C's only window, so dragging it to A's front moves group C ahead of A
                // instead of into it.
                SendToHook(WM_STARTTRACKING, Command(tb, "c1"), 6 | Placed);
                SendToHook(WM_TRACKING, Command(tb, "c1"), 2 | Placed | After);
                SendToHook(WM_TRACKING, Command(tb, "c1"), 1 | Placed);
                SendToHook(WM_ENDTRACKING, Command(tb, "c1"), 1 | Placed);
                Assert.Equal("C(c1) A(a2,a1) B(b1)", Layout());
            }
        }

        [Fact]
        public void HookQuestionsAreAnswered()
        {
            HotKeyEventArgs hotKey = null;
            Hook.HotKey += (s, e) => hotKey = e;

            Set("MoveInTray", false);
            // 0x1231 is answered from MoveInTray as it stands at each send: 0 while off, 1 while
            // on.
            Assert.Equal(0, SendToHook(0x1231, 0, 0));
            Set("MoveInTray", true);
            Assert.Equal(1, SendToHook(0x1231, 0, 0));
            Assert.Equal(1, SendToHook(0x1234, 0, 0));
            Assert.Equal(0, SendToHook(0x1221, 0, 5));
            // 0x0312 is WM_HOTKEY: the handler gets wParam 3 as Index and lParam's low word, 2, as
            // MOD.CONTROL.
            SendToHook(0x0312, 3, 0x00310002);

            Assert.Equal(Common.MOD.CONTROL, hotKey.Modifiers);
            Assert.Equal(3, hotKey.Index);
        }

        [Fact]
        public void WorkerWaitsWhileRedrawIsOffAndRunsOnceItIsOn()
        {
            Glob.ActiveRuleset = new Ruleset("Test", new[] { CalcLast });
            // 0x1210 with wParam 0 holds the worker back, so CalcLast leaves the new windows alone
            // through a second of pumping.
            SendToHook(0x1210, 0, 0);
            Open("Calc|c1", "Word|w1");

            Pump(1000);
            Assert.Equal("Calc(c1) Word(w1)", Layout());

            // With wParam 1 the worker runs; Pump stops as soon as Calc is last, or after three
            // seconds.
            SendToHook(0x1210, 1, 0);
            Pump(3000, () => Layout() == "Word(w1) Calc(c1)");
            Assert.Equal("Word(w1) Calc(c1)", Layout());
        }
    }
}
