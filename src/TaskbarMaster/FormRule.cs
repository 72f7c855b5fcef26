/*
 * Edits one rule pair (a process rule, a window rule and a position) in a modal dialog. Either
 * constructor loads a RulePair into the controls. Every control change then rebuilds a throwaway
 * RulePair from the controls through CreateRule, only to show its text in the read-only name box.
 * The drop-down lists and the Test buttons each load a fresh taskbar snapshot and match its button
 * texts against that throwaway rule. Only the OK click replaces the RulePair property; the Enabled
 * flag has no control and is carried through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TaskbarMaster
{
    public partial class FormRule : Form
    {
        /// <summary>
        /// The dialog's result: the rule built from defaults for a new dialog, or the instance
        /// passed in for an existing one, until OK replaces it with a newly built object; the
        /// passed instance itself is never modified, so Cancel leaves it as it was.
        /// </summary>
        public RulePair RulePair
        {
            get; private set;
        }

        /// <summary>
        /// No control shows this flag; it is copied from an existing rule and written into every
        /// rule CreateRule builds, so editing keeps it, and new rules start enabled.
        /// </summary>
        bool _Enabled = true;

        public FormRule()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because CreateRule reads the radio buttons and
            // combo boxes it creates.
            InitNew();
        }

        public FormRule(RulePair rulePair)
        {
            InitializeComponent();
            InitExisting(rulePair);
        }

        void InitNew()
        {
            RulePair = CreateRule();
            UpdateName();
        }

        void InitExisting(RulePair rulePair)
        {
            RulePair = rulePair;

            // Each radio setter below raises CheckedChanged and so UpdateName while loading is
            // only partly done; those intermediate names are harmless because the final UpdateName
            // call redraws from the complete state.
            _Enabled = RulePair.Enabled;
            ProcessCriteria = RulePair.Process.Criteria;
            ProcessOrder = RulePair.Process.Order;
            tbProcessValue.Text = RulePair.Process.Value;

            WindowCriteria = RulePair.Window.Criteria;
            WindowOrder = RulePair.Window.Order;
            tbWindowValue.Text = RulePair.Window.Value;

            Position = RulePair.Position;
            UpdateName();
        }

        /// <summary>
        /// Rebuilds the rule from the current controls and shows its ToString; each value box is
        /// disabled while its criteria is "all".
        /// </summary>
        void UpdateName()
        {
            _Name.Text = CreateRule().ToString();

            tbProcessValue.Enabled = !rbProcessCriteriaAll.Checked;
            tbWindowValue.Enabled = !rbWindowCriteriaAll.Checked;
        }

        /// <summary>
        /// Maps the checked radio button to the enum and back; the designer checks "all" by
        /// default, so the getter's exception is reached only if no button in the group is checked.
        /// Checking one radio in a group unchecks its siblings, so the setter needs only one
        /// assignment, and it throws for values outside the four cases.
        /// </summary>
        RuleCriteria ProcessCriteria
        {
            get
            {
                if (rbProcessCriteriaAll.Checked) return RuleCriteria.All;
                if (rbProcessCriteriaEquals.Checked) return RuleCriteria.Equals;
                if (rbProcessCriteriaContains.Checked) return RuleCriteria.Contains;
                if (rbProcessCriteriaRegex.Checked) return RuleCriteria.RegEx;
                throw new ApplicationException("Unknown Criteria");
            }
            set
            {
                switch (value)
                {
                    case RuleCriteria.All: rbProcessCriteriaAll.Checked = true; break;
                    case RuleCriteria.Equals: rbProcessCriteriaEquals.Checked = true; break;
                    case RuleCriteria.Contains: rbProcessCriteriaContains.Checked = true; break;
                    case RuleCriteria.RegEx: rbProcessCriteriaRegex.Checked = true; break;
                    default: throw new ApplicationException("Unknown Criteria");
                }
            }
        }

        RuleCriteria WindowCriteria
        {
            get
            {
                if (rbWindowCriteriaAll.Checked) return RuleCriteria.All;
                if (rbWindowCriteriaEquals.Checked) return RuleCriteria.Equals;
                if (rbWindowCriteriaContains.Checked) return RuleCriteria.Contains;
                if (rbWindowCriteriaRegex.Checked) return RuleCriteria.RegEx;
                throw new ApplicationException("Unknown Criteria");
            }
            set
            {
                switch (value)
                {
                    case RuleCriteria.All: rbWindowCriteriaAll.Checked = true; break;
                    case RuleCriteria.Equals: rbWindowCriteriaEquals.Checked = true; break;
                    case RuleCriteria.Contains: rbWindowCriteriaContains.Checked = true; break;
                    case RuleCriteria.RegEx: rbWindowCriteriaRegex.Checked = true; break;
                    default: throw new ApplicationException("Unknown Criteria");
                }
            }
        }

        /// <summary>
        /// Same mapping as the criteria properties, over the three sort buttons; "None" is checked
        /// by default.
        /// </summary>
        RuleOrder ProcessOrder
        {
            get
            {
                if (rbProcessOrderNone.Checked) return RuleOrder.None;
                if (rbProcessOrderAscending.Checked) return RuleOrder.Ascending;
                if (rbProcessOrderDescending.Checked) return RuleOrder.Descending;
                throw new ApplicationException("Unknown Order");
            }
            set
            {
                switch (value)
                {
                    case RuleOrder.None: rbProcessOrderNone.Checked = true; break;
                    case RuleOrder.Ascending: rbProcessOrderAscending.Checked = true; break;
                    case RuleOrder.Descending: rbProcessOrderDescending.Checked = true; break;
                    default: throw new ApplicationException("Unknown Order");
                }
            }
        }

        RuleOrder WindowOrder
        {
            get
            {
                if (rbWindowOrderNone.Checked) return RuleOrder.None;
                if (rbWindowOrderAscending.Checked) return RuleOrder.Ascending;
                if (rbWindowOrderDescending.Checked) return RuleOrder.Descending;
                throw new ApplicationException("Unknown Order");
            }
            set
            {
                switch (value)
                {
                    case RuleOrder.None: rbWindowOrderNone.Checked = true; break;
                    case RuleOrder.Ascending: rbWindowOrderAscending.Checked = true; break;
                    case RuleOrder.Descending: rbWindowOrderDescending.Checked = true; break;
                    default: throw new ApplicationException("Unknown Order");
                }
            }
        }

        /// <summary>
        /// Start maps to First and End to Last; Start is checked by default.
        /// </summary>
        RulePosition Position
        {
            get
            {
                if (_PositionFirst.Checked) return RulePosition.First;
                if (_PositionLast.Checked) return RulePosition.Last;
                throw new ApplicationException("Unknown Position");
            }
            set
            {
                switch (value)
                {
                    case RulePosition.First: _PositionFirst.Checked = true; break;
                    case RulePosition.Last: _PositionLast.Checked = true; break;
                    default: throw new ApplicationException("Unknown Position");
                }
            }
        }

        /// <summary>
        /// Shared handler for every radio button plus the combo boxes' selection and typing events,
        /// so the name follows every edit.
        /// </summary>
        void UpdateName(object sender, EventArgs e)
        {
            UpdateName();
        }

        /// <summary>
        /// The list is rebuilt from the live taskbar each time it opens, so it reflects windows
        /// open at that moment.
        /// </summary>
        void tbProcessValue_DropDown(object sender, EventArgs e)
        {
            PopulateDropDown(RuleTarget.Process, tbProcessValue);
        }

        void tbWindowValue_DropDown(object sender, EventArgs e)
        {
            PopulateDropDown(RuleTarget.Window, tbWindowValue);
        }

        void btnProcessTest_Click(object sender, EventArgs e)
        {
            Test(true, false);
        }

        /// <summary>
        /// Passing both flags filters top-level buttons by the process rule and their children by
        /// the window rule.
        /// </summary>
        void btnWindowTest_Click(object sender, EventArgs e)
        {
            Test(true, true);
        }

        /// <summary>
        /// Fills a combo box with distinct button texts, sorted. For Process it takes top-level
        /// buttons; for Window it takes the children of top-level buttons that match the current
        /// process rule. For example, top-level texts B, A, B become A, B.
        /// </summary>
        void PopulateDropDown(RuleTarget ruleTarget, ComboBox comboBox)
        {
            // Clearing first means a failed taskbar load leaves the list empty instead of stale.
            comboBox.Items.Clear();
            List<String> dropDownItems = new List<String>();

            // Built before loading so the window case filters by the process settings as they
            // stand now, including unsaved edits.
            RulePair testRule = CreateRule();

            using (Taskbar tb = Taskbar.Load(false))
            {
                if (tb == null) return;

                var tree = tb.Tree;
                switch (ruleTarget)
                {
                    case RuleTarget.Process:
                        foreach (var button in tree.DirectChildren.Nodes)
                        {
                            if (!dropDownItems.Contains(button.Data.ButtonText))
                            {
                                dropDownItems.Add(button.Data.ButtonText);
                            }
                        }
                        break;
                    case RuleTarget.Window:
                        foreach (var button in tree.DirectChildren.Nodes)
                        {
                            if (testRule.Process.IsMatch(button.Data.ButtonText))
                            {
                                foreach (var childButton in button.DirectChildren.Nodes)
                                {
                                    if (!dropDownItems.Contains(childButton.Data.ButtonText))
                                    {
                                        dropDownItems.Add(childButton.Data.ButtonText);
                                    }
                                }
                            }
                        }
                        break;
                    default: throw new ApplicationException("Unknown Target");
                }
            }

            dropDownItems.Sort();
            foreach (var item in dropDownItems)
            {
                comboBox.Items.Add(item);
            }
        }

        /// <summary>
        /// Checks each requested rule's regex first, then shows matches in a message box.
        /// Process-only testing lists distinct, sorted top-level texts. Otherwise it lists one
        /// "process: window" line per matching child, in taskbar order and without removing
        /// duplicates.
        /// </summary>
        void Test(bool process, bool window)
        {
            RulePair testRule = CreateRule();

            // Stops before loading the taskbar when a regex fails, after TestRegex has already
            // shown the error.
            if (process && !TestRegex(testRule.Process)) return;
            if (window && !TestRegex(testRule.Window)) return;

            string resultsText = String.Empty;

            using (Taskbar tb = Taskbar.Load(false))
            {
                if (tb == null) return;

                var tree = tb.Tree;

                if (process && !window)
                {
                    List<String> results = new List<string>();

                    foreach (var button in tree.DirectChildren.Nodes)
                    {
                        if (testRule.Process.IsMatch(button.Data.ButtonText))
                        {
                            if (!results.Contains(button.Data.ButtonText))
                            {
                                results.Add(button.Data.ButtonText);
                            }
                        }
                    }
                    results.Sort();
                    foreach (string result in results)
                    {
                        resultsText += "\n" + result;
                    }
                }
                else
                {
                    foreach (var button in tree.DirectChildren.Nodes)
                    {
                        // A false flag skips that level's filter, so every button at that level
                        // passes.
                        if (!process || testRule.Process.IsMatch(button.Data.ButtonText))
                        {
                            foreach (var childButton in button.DirectChildren.Nodes)
                            {
                                if(!window || testRule.Window.IsMatch(childButton.Data.ButtonText))
                                {
                                    resultsText += "\n" + button.Data.ButtonText + ": " + childButton.Data.ButtonText;
                                }
                            }
                        }
                    }
                }
            }

            if (String.IsNullOrEmpty(resultsText))
            {
                resultsText = "No matches.";
            }
            else
            {
                // Each result was prefixed with a newline, so splitting yields one leading empty
                // element; "\nA\nB" splits into "", "A", "B", giving 3 - 1 = 2 matches.
                int matchCount = resultsText.Split('\n').Length - 1;
                if (matchCount == 1)
                {
                    resultsText = matchCount + " match:\n" + resultsText;
                }
                else
                {
                    resultsText = matchCount + " matches:\n" + resultsText;
                }
            }

            MessageBox.Show(resultsText, "Matches", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Returns false and shows the rule's regex error message when the rule reports one;
        /// otherwise returns true without a dialog.
        /// </summary>
        bool TestRegex(Rule rule)
        {
            Exception regexException = rule.RegexException;
            if (regexException != null)
            {
                MessageBox.Show(regexException.Message, "Regex Exception", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds new objects from the controls on every call; it throws if any radio group has
        /// nothing checked.
        /// </summary>
        RulePair CreateRule()
        {
            Rule process = new Rule(RuleTarget.Process, ProcessCriteria, ProcessOrder, tbProcessValue.Text);
            Rule window = new Rule(RuleTarget.Window, WindowCriteria, WindowOrder, tbWindowValue.Text);
            return new RulePair(_Enabled, process, window, Position);
        }

        /// <summary>
        /// The button's DialogResult closes the dialog after this handler, so the result is
        /// captured here from the final control state.
        /// </summary>
        void btnOk_Click(object sender, EventArgs e)
        {
            RulePair = CreateRule();
        }
    }
}
