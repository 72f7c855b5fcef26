using System;
using System.Windows.Forms;

namespace TaskbarMaster
{
    /// <summary>
    /// The main window: the active ruleset in a rules list, with the buttons that edit it.
    /// </summary>
    public partial class FormMain : FormBaseSingleton<FormMain>
    {
        public FormMain()
        {
            InitializeComponent();
            AutoMove.IsOnChanged += (sender, e) => cbRulesOn.Checked = AutoMove.IsOn;
        }

        protected override void LoadData()
        {
            cbRulesOn.Checked = AutoMove.IsOn;
            rulesList.LoadRules(Glob.ActiveRuleset.RulePairs);
        }

        void btnNew_Click(object sender, EventArgs e)
        {
            rulesList.NewRule();
        }

        void btnDelete_Click(object sender, EventArgs e)
        {
            rulesList.DeleteSelected();
        }

        void btnUp_Click(object sender, EventArgs e)
        {
            rulesList.MoveSelectedUp();
        }

        void btnDown_Click(object sender, EventArgs e)
        {
            rulesList.MoveSelectedDown();
        }

        void btnRunNow_Click(object sender, EventArgs e)
        {
            AutoMove.RunRules(true);
        }

        void cbRulesOn_CheckedChanged(object sender, EventArgs e)
        {
            AutoMove.IsOn = cbRulesOn.Checked;
        }

        /// <summary>
        /// Saves the edited rules as the active ruleset and runs them.
        /// </summary>
        void btnOk_Click(object sender, EventArgs e)
        {
            Glob.ActiveRuleset = new Ruleset(Glob.ActiveRuleset.Name, rulesList.RulePairs);
            AutoMove.RunRules();
        }

        /// <summary>
        /// Drops the edits: the list shows the saved rules again.
        /// </summary>
        void btnCancel_Click(object sender, EventArgs e)
        {
            LoadData();
        }
    }
}
