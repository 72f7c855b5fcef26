/*
 * Exercises the rule editors on this process's own Windows Forms windows. It covers RulesList with
 * its First and Last sections and separators, FormRule, FormMain's OK and Cancel against
 * Glob.ActiveRuleset, the modal display, and RulesListView's double-click event. Where a dialog
 * runs its own message loop, a Forms timer started beforehand acts from inside that loop and
 * closes the dialog, which lets the blocking call return.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TaskbarMaster.Tests
{
    public class RulesWindowTests : StandIn
    {
        static readonly RulePair First1 = new RulePair(true, Program(RuleCriteria.Equals, "One"), new Rule(RuleTarget.Window), RulePosition.First);
        static readonly RulePair First2 = new RulePair(true, Program(RuleCriteria.Contains, "Two"), Window(RuleCriteria.RegEx, "^t", RuleOrder.Descending), RulePosition.First);
        static readonly RulePair Last1 = new RulePair(false, Program(RuleCriteria.Equals, "Three"), new Rule(RuleTarget.Window), RulePosition.Last);

        static string Describe(System.Collections.Generic.IEnumerable<RulePair> pairs)
        {
            // Position, then "off" for a disabled pair, then the pair's text, so lists compare
            // field by field.
            return string.Join(" / ", pairs.Select(p => p.Position + (p.Enabled ? " " : " off ") + p));
        }

        [Fact]
        public void RulesListEditsThePairsAndKeepsItsSeparators()
        {
            RulesList list = new RulesList { Size = new System.Drawing.Size(420, 438) };
            list.LoadRules(new[] { Last1, First1, First2 });
            // Loaded out of order, the list still gives every First pair before every Last pair,
            // with the Firsts keeping their order.
            Assert.Equal(Describe(new[] { First1, First2, Last1 }), Describe(list.RulePairs));

            list.NewRule();
            RulePair created = list.RulePairs.First();
            // NewRule puts a disabled "all programs, all windows" First pair at the top and
            // selects it.
            Assert.Equal("First off all programs, all windows", Describe(new[] { created }));

            list.MoveSelectedDown();
            list.MoveSelectedDown();
            list.MoveSelectedDown();
            // The third step down crosses the separator, which turns the rule into a Last pair at
            // the top of that section; one step up makes it First again, below First2.
            Assert.Equal(Describe(new[] { First1, First2, new RulePair(RulePosition.Last, created), Last1 }), Describe(list.RulePairs));
            list.MoveSelectedUp();
            Assert.Equal(Describe(new[] { First1, First2, created, Last1 }), Describe(list.RulePairs));

            list.DeleteSelected();
            Assert.Equal(Describe(new[] { First1, First2, Last1 }), Describe(list.RulePairs));

            int boxes = list.Controls.Count;
            Common.User32.SendMessage(list.Handle, 0x0100, (IntPtr)Keys.Down, IntPtr.Zero);
            Assert.Equal(First1.ToString(), list.Controls.OfType<RuleBox>().Single(b => b.IsSelected).RulePair.ToString());
            Common.User32.SendMessage(list.Handle, 0x0100, (IntPtr)Keys.Up, IntPtr.Zero);
            // 0x0100 is WM_KEYDOWN: Down selects First1, and Up from there lands on a separator,
            // which DeleteSelected leaves in place, so no box goes.
            Assert.True(list.Controls.OfType<RuleBox>().Single(b => b.IsSelected).IsSeparator);
            list.DeleteSelected();
            Assert.Equal(boxes, list.Controls.Count);
        }

        [Fact]
        public void RuleEditedToLastMovesBelowEveryFirstRule()
        {
            RulesList list = new RulesList { Size = new System.Drawing.Size(420, 438) };
            list.LoadRules(new[] { First1, First2, Last1 });
            RuleBox box = list.Controls.OfType<RuleBox>().Single(b => !b.IsSeparator && b.RulePair.ToString() == First1.ToString());
            // A Forms timer, so its Tick runs on this thread inside the rule dialog's message
            // loop; it stops first so it cannot fire again.
            using (Timer timer = new Timer { Interval = 300 })
            {
                timer.Tick += (sender, e) =>
                {
                    timer.Stop();
                    Form form = Application.OpenForms.OfType<FormRule>().Single();
                    ((RadioButton)form.Controls.Find("_PositionLast", true).Single()).Checked = true;
                    ((Button)form.Controls.Find("btnOk", true).Single()).PerformClick();
                };
                timer.Start();

                // A left double click and button release on the box; the dialog this opens is
                // answered by the timer before SendMessage returns.
                Common.User32.SendMessage(box.Handle, 0x0203, IntPtr.Zero, IntPtr.Zero);
                Common.User32.SendMessage(box.Handle, 0x0202, IntPtr.Zero, IntPtr.Zero);
            }

            // Edited to Last, First1 leaves the First section and lands above Last1, at the top of
            // the Last section.
            Assert.Equal(Describe(new[] { First2, new RulePair(RulePosition.Last, First1), Last1 }), Describe(list.RulePairs));
        }

        [Fact]
        public void FormRuleConfirmedGivesAnEqualPair()
        {
            using (FormRule form = new FormRule(First2))
            {
                form.Show();
                Assert.Equal(First2.ToString(), form.Controls.Find("_Name", true).Single().Text);

                ((Button)form.Controls.Find("btnOk", true).Single()).PerformClick();

                Assert.NotSame(First2, form.RulePair);
                // OK builds a new pair equal to First2 in every described field, not the same
                // object.
                Assert.Equal(Describe(new[] { First2 }), Describe(new[] { form.RulePair }));
            }
        }

        [Fact]
        public void FormMainOkSavesTheEditedRulesAndCancelDropsEdits()
        {
            Glob.ActiveRuleset = new Ruleset("Mine", new[] { First1, Last1 });
            FormMain.Display();
            Form form = Application.OpenForms.OfType<FormMain>().Single();
            Func<string, Button> button = name => (Button)form.Controls.Find(name, true).Single();
            RulesList list = (RulesList)form.Controls.Find("rulesList", true).Single();

            button("btnNew").PerformClick();
            button("btnOk").PerformClick();
            button("btnNew").PerformClick();
            button("btnCancel").PerformClick();
            form.Hide();

            Ruleset saved = Glob.ActiveRuleset;
            Assert.Equal("Mine", saved.Name);
            // OK saved the first New as a disabled default pair on top, and Cancel dropped the
            // second, so the list shows the saved rules again.
            Assert.Equal(Describe(new[] { new RulePair(false, new RulePair()), First1, Last1 }), Describe(saved.RulePairs));
            Assert.Equal(Describe(saved.RulePairs), Describe(list.RulePairs));
        }

        [Fact]
        public void DisplayModalShowsAFormOfItsOwnUntilItIsClosed()
        {
            using (Timer timer = new Timer { Interval = 300 })
            {
                timer.Tick += (sender, e) =>
                {
                    timer.Stop();
                    // A FormMain shown by Display may also be open, so only the modal one is
                    // closed.
                    Application.OpenForms.OfType<FormMain>().Single(f => f.Modal).Close();
                };
                timer.Start();

                Assert.Equal(DialogResult.Cancel, FormMain.DisplayModal());
            }
            Assert.DoesNotContain(Application.OpenForms.OfType<FormMain>(), f => f.Modal);
        }

        [Fact]
        public void RulesListViewRaisesInterceptedDoubleClick()
        {
            using (RulesListView view = new RulesListView())
            {
                int raised = 0;
                view.InterceptedDoubleClick += (sender, e) => raised++;

                // One WM_LBUTTONDBLCLK raises the event exactly once.
                Common.User32.SendMessage(view.Handle, 0x0203, IntPtr.Zero, IntPtr.Zero);

                Assert.Equal(1, raised);
            }
        }
    }
}
