using System.Windows.Forms;

namespace TaskbarMaster
{
    partial class FormRule
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this._Name = new System.Windows.Forms.TextBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.gbPosition = new System.Windows.Forms.GroupBox();
            this._PositionLast = new System.Windows.Forms.RadioButton();
            this._PositionFirst = new System.Windows.Forms.RadioButton();
            this.gbProcess = new System.Windows.Forms.GroupBox();
            this.btnProcessTest = new System.Windows.Forms.Button();
            this.tbProcessValue = new System.Windows.Forms.ComboBox();
            this.gbProcessCriteria = new System.Windows.Forms.GroupBox();
            this.rbProcessCriteriaAll = new System.Windows.Forms.RadioButton();
            this.rbProcessCriteriaRegex = new System.Windows.Forms.RadioButton();
            this.rbProcessCriteriaContains = new System.Windows.Forms.RadioButton();
            this.rbProcessCriteriaEquals = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnWindowTest = new System.Windows.Forms.Button();
            this.tbWindowValue = new System.Windows.Forms.ComboBox();
            this.gbWindowCriteria = new System.Windows.Forms.GroupBox();
            this.rbWindowCriteriaAll = new System.Windows.Forms.RadioButton();
            this.rbWindowCriteriaRegex = new System.Windows.Forms.RadioButton();
            this.rbWindowCriteriaContains = new System.Windows.Forms.RadioButton();
            this.rbWindowCriteriaEquals = new System.Windows.Forms.RadioButton();
            this.gbProcessOrder = new System.Windows.Forms.GroupBox();
            this.rbProcessOrderNone = new System.Windows.Forms.RadioButton();
            this.rbProcessOrderAscending = new System.Windows.Forms.RadioButton();
            this.rbProcessOrderDescending = new System.Windows.Forms.RadioButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.rbWindowOrderDescending = new System.Windows.Forms.RadioButton();
            this.rbWindowOrderAscending = new System.Windows.Forms.RadioButton();
            this.rbWindowOrderNone = new System.Windows.Forms.RadioButton();
            this.gbPosition.SuspendLayout();
            this.gbProcess.SuspendLayout();
            this.gbProcessCriteria.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.gbWindowCriteria.SuspendLayout();
            this.gbProcessOrder.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Name";
            // 
            // _Name
            // 
            this._Name.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._Name.Location = new System.Drawing.Point(103, 12);
            this._Name.Name = "_Name";
            this._Name.ReadOnly = true;
            this._Name.Size = new System.Drawing.Size(528, 20);
            this._Name.TabIndex = 1;
            this._Name.TabStop = false;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(475, 516);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 5;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(556, 516);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // gbPosition
            // 
            this.gbPosition.Controls.Add(this._PositionLast);
            this.gbPosition.Controls.Add(this._PositionFirst);
            this.gbPosition.Location = new System.Drawing.Point(12, 377);
            this.gbPosition.Name = "gbPosition";
            this.gbPosition.Size = new System.Drawing.Size(153, 80);
            this.gbPosition.TabIndex = 4;
            this.gbPosition.TabStop = false;
            this.gbPosition.Text = "Postition";
            // 
            // _PositionLast
            // 
            this._PositionLast.AutoSize = true;
            this._PositionLast.Location = new System.Drawing.Point(18, 47);
            this._PositionLast.Name = "_PositionLast";
            this._PositionLast.Size = new System.Drawing.Size(44, 17);
            this._PositionLast.TabIndex = 1;
            this._PositionLast.TabStop = true;
            this._PositionLast.Text = "End";
            this._PositionLast.UseVisualStyleBackColor = true;
            this._PositionLast.CheckedChanged += new System.EventHandler(this.UpdateName);
            // 
            // _PositionFirst
            // 
            this._PositionFirst.AutoSize = true;
            this._PositionFirst.Checked = true;
            this._PositionFirst.Location = new System.Drawing.Point(18, 24);
            this._PositionFirst.Name = "_PositionFirst";
            this._PositionFirst.Size = new System.Drawing.Size(47, 17);
            this._PositionFirst.TabIndex = 0;
            this._PositionFirst.TabStop = true;
            this._PositionFirst.Text = "Start";
            this._PositionFirst.UseVisualStyleBackColor = true;
            this._PositionFirst.CheckedChanged += new System.EventHandler(this.UpdateName);
            // 
            // gbProcess
            // 
            this.gbProcess.Controls.Add(this.gbProcessOrder);
            this.gbProcess.Controls.Add(this.btnProcessTest);
            this.gbProcess.Controls.Add(this.tbProcessValue);
            this.gbProcess.Controls.Add(this.gbProcessCriteria);
            this.gbProcess.Location = new System.Drawing.Point(12, 55);
            this.gbProcess.Name = "gbProcess";
            this.gbProcess.Size = new System.Drawing.Size(619, 155);
            this.gbProcess.TabIndex = 2;
            this.gbProcess.TabStop = false;
            this.gbProcess.Text = "Program";
            // 
            // btnProcessTest
            // 
            this.btnProcessTest.Location = new System.Drawing.Point(340, 86);
            this.btnProcessTest.Name = "btnProcessTest";
            this.btnProcessTest.Size = new System.Drawing.Size(75, 23);
            this.btnProcessTest.TabIndex = 2;
            this.btnProcessTest.Text = "Test...";
            this.btnProcessTest.UseVisualStyleBackColor = true;
            this.btnProcessTest.Click += new System.EventHandler(this.btnProcessTest_Click);
            // 
            // tbProcessValue
            // 
            this.tbProcessValue.FormattingEnabled = true;
            this.tbProcessValue.Location = new System.Drawing.Point(161, 52);
            this.tbProcessValue.Name = "tbProcessValue";
            this.tbProcessValue.Size = new System.Drawing.Size(254, 21);
            this.tbProcessValue.TabIndex = 1;
            this.tbProcessValue.SelectedIndexChanged += new System.EventHandler(this.UpdateName);
            this.tbProcessValue.TextUpdate += new System.EventHandler(this.UpdateName);
            this.tbProcessValue.DropDown += new System.EventHandler(this.tbProcessValue_DropDown);
            // 
            // gbProcessCriteria
            // 
            this.gbProcessCriteria.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gbProcessCriteria.Controls.Add(this.rbProcessCriteriaAll);
            this.gbProcessCriteria.Controls.Add(this.rbProcessCriteriaRegex);
            this.gbProcessCriteria.Controls.Add(this.rbProcessCriteriaContains);
            this.gbProcessCriteria.Controls.Add(this.rbProcessCriteriaEquals);
            this.gbProcessCriteria.Location = new System.Drawing.Point(14, 23);
            this.gbProcessCriteria.Name = "gbProcessCriteria";
            this.gbProcessCriteria.Size = new System.Drawing.Size(139, 117);
            this.gbProcessCriteria.TabIndex = 0;
            this.gbProcessCriteria.TabStop = false;
            this.gbProcessCriteria.Text = "match";
            // 
            // rbProcessCriteriaAll
            // 
            this.rbProcessCriteriaAll.AutoSize = true;
            this.rbProcessCriteriaAll.Checked = true;
            this.rbProcessCriteriaAll.Location = new System.Drawing.Point(14, 19);
            this.rbProcessCriteriaAll.Name = "rbProcessCriteriaAll";
            this.rbProcessCriteriaAll.Size = new System.Drawing.Size(35, 17);
            this.rbProcessCriteriaAll.TabIndex = 0;
            this.rbProcessCriteriaAll.TabStop = true;
            this.rbProcessCriteriaAll.Text = "all";
            this.rbProcessCriteriaAll.UseVisualStyleBackColor = true;
            this.rbProcessCriteriaAll.CheckedChanged += new System.EventHandler(this.UpdateName);
            // 
            // rbProcessCriteriaRegex
            // 
            this.rbProcessCriteriaRegex.AutoSize = true;
            this.rbProcessCriteriaRegex.Location = new System.Drawing.Point(14, 88);
            this.rbProcessCriteriaRegex.Name = "rbProcessCriteriaRegex";
            this.rbProcessCriteriaRegex.Size = new System.Drawing.Size(51, 17);
            this.rbProcessCriteriaRegex.TabIndex = 3;
            this.rbProcessCriteriaRegex.Text = "regex";
            this.rbProcessCriteriaRegex.UseVisualStyleBackColor = true;
            this.rbProcessCriteriaRegex.CheckedChanged += new System.EventHandler(this.UpdateName);
            // 
            // rbProcessCriteriaContains
            // 
            this.rbProcessCriteriaContains.AutoSize = true;
            this.rbProcessCriteriaContains.Location = new System.Drawing.Point(14, 65);
            this.rbProcessCriteriaContains.Name = "rbProcessCriteriaContains";
            this.rbProcessCriteriaContains.Size = new System.Drawing.Size(65, 17);
            this.rbProcessCriteriaContains.TabIndex = 2;
            this.rbProcessCriteriaContains.Text = "contains";
            this.rbProcessCriteriaContains.UseVisualStyleBackColor = true;
            this.rbProcessCriteriaContains.CheckedChanged += new System.EventHandler(this.UpdateName);
            // 
            // rbProcessCriteriaEquals
            // 
            this.rbProcessCriteriaEquals.AutoSize = true;
            this.rbProcessCriteriaEquals.Location = new System.Drawing.Point(14, 42);
            this.rbProcessCriteriaEquals.Name = "rbProcessCriteriaEquals";
            this.rbProcessCriteriaEquals.Size = new System.Drawing.Size(58, 17);
            this.rbProcessCriteriaEquals.TabIndex = 1;
            this.rbProcessCriteriaEquals.Text = "exactly";
            this.rbProcessCriteriaEquals.UseVisualStyleBackColor = true;
            this.rbProcessCriteriaEquals.CheckedChanged += new System.EventHandler(this.UpdateName);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.groupBox2);
            this.groupBox1.Controls.Add(this.btnWindowTest);
            this.groupBox1.Controls.Add(this.tbWindowValue);
            this.groupBox1.Controls.Add(this.gbWindowCriteria);
            this.groupBox1.Location = new System.Drawing.Point(12, 216);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(619, 155);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Window";
            // 
            // btnWindowTest
            // 
            this.btnWindowTest.Location = new System.Drawing.Point(340, 86);
            this.btnWindowTest.Name = "btnWindowTest";
            this.btnWindowTest.Size = new System.Drawing.Size(75, 23);
            this.btnWindowTest.TabIndex = 2;
            this.btnWindowTest.Text = "Test...";
            this.btnWindowTest.UseVisualStyleBackColor = true;
            this.btnWindowTest.Click += new System.EventHandler(this.btnWindowTest_Click);
            // 
            // tbWindowValue
            // 
            this.tbWindowValue.FormattingEnabled = true;
            this.tbWindowValue.Location = new System.Drawing.Point(161, 52);
            this.tbWindowValue.Name = "tbWindowValue";
            this.tbWindowValue.Size = new System.Drawing.Size(254, 21);
            this.tbWindowValue.TabIndex = 1;
            this.tbWindowValue.SelectedIndexChanged += new System.EventHandler(this.UpdateName);
            this.tbWindowValue.TextUpdate += new System.EventHandler(this.UpdateName);
            this.tbWindowValue.DropDown += new System.EventHandler(this.tbWindowValue_DropDown);
            // 
            // gbWindowCriteria
            // 
            this.gbWindowCriteria.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gbWindowCriteria.Controls.Add(this.rbWindowCriteriaAll);
            this.gbWindowCriteria.Controls.Add(this.rbWindowCriteriaRegex);
            this.gbWindowCriteria.Controls.Add(this.rbWindowCriteriaContains);
            this.gbWindowCriteria.Controls.Add(this.rbWindowCriteriaEquals);
            this.gbWindowCriteria.Location = new System.Drawing.Point(14, 23);
            this.gbWindowCriteria.Name = "gbWindowCriteria";
            this.gbWindowCriteria.Size = new System.Drawing.Size(139, 117);
            this.gbWindowCriteria.TabIndex = 0;
            this.gbWindowCriteria.TabStop = false;
            this.gbWindowCriteria.Text = "match";
            // 
            // rbWindowCriteriaAll
            // 
            this.rbWindowCriteriaAll.AutoSize = true;
            this.rbWindowCriteriaAll.Checked = true;
            this.rbWindowCriteriaAll.Location = new System.Drawing.Point(14, 19);
            this.rbWindowCriteriaAll.Name = "rbWindowCriteriaAll";
            this.rbWindowCriteriaAll.Size = new System.Drawing.Size(35, 17);
            this.rbWindowCriteriaAll.TabIndex = 0;
            this.rbWindowCriteriaAll.TabStop = true;
            this.rbWindowCriteriaAll.Text = "all";
            this.rbWindowCriteriaAll.UseVisualStyleBackColor = true;
            this.rbWindowCriteriaAll.CheckedChanged += new System.EventHandler(this.UpdateName);
            // 
            // rbWindowCriteriaRegex
            // 
            this.rbWindowCriteriaRegex.AutoSize = true;
            this.rbWindowCriteriaRegex.Location = new System.Drawing.Point(14, 88);
            this.rbWindowCriteriaRegex.Name = "rbWindowCriteriaRegex";
            this.rbWindowCriteriaRegex.Size = new System.Drawing.Size(51, 17);
            this.rbWindowCriteriaRegex.TabIndex = 3;
            this.rbWindowCriteriaRegex.Text = "regex";
            this.rbWindowCriteriaRegex.UseVisualStyleBackColor = true;
            this.rbWindowCriteriaRegex.CheckedChanged += new System.EventHandler(this.UpdateName);
            // 
            // rbWindowCriteriaContains
            // 
            this.rbWindowCriteriaContains.AutoSize = true;
            this.rbWindowCriteriaContains.Location = new System.Drawing.Point(14, 65);
            this.rbWindowCriteriaContains.Name = "rbWindowCriteriaContains";
            this.rbWindowCriteriaContains.Size = new System.Drawing.Size(65, 17);
            this.rbWindowCriteriaContains.TabIndex = 2;
            this.rbWindowCriteriaContains.Text = "contains";
            this.rbWindowCriteriaContains.UseVisualStyleBackColor = true;
            this.rbWindowCriteriaContains.CheckedChanged += new System.EventHandler(this.UpdateName);
            // 
            // rbWindowCriteriaEquals
            // 
            this.rbWindowCriteriaEquals.AutoSize = true;
            this.rbWindowCriteriaEquals.Location = new System.Drawing.Point(14, 42);
            this.rbWindowCriteriaEquals.Name = "rbWindowCriteriaEquals";
            this.rbWindowCriteriaEquals.Size = new System.Drawing.Size(58, 17);
            this.rbWindowCriteriaEquals.TabIndex = 1;
            this.rbWindowCriteriaEquals.Text = "exactly";
            this.rbWindowCriteriaEquals.UseVisualStyleBackColor = true;
            this.rbWindowCriteriaEquals.CheckedChanged += new System.EventHandler(this.UpdateName);
            // 
            // gbProcessOrder
            // 
            this.gbProcessOrder.Controls.Add(this.rbProcessOrderDescending);
            this.gbProcessOrder.Controls.Add(this.rbProcessOrderAscending);
            this.gbProcessOrder.Controls.Add(this.rbProcessOrderNone);
            this.gbProcessOrder.Location = new System.Drawing.Point(463, 23);
            this.gbProcessOrder.Name = "gbProcessOrder";
            this.gbProcessOrder.Size = new System.Drawing.Size(138, 117);
            this.gbProcessOrder.TabIndex = 3;
            this.gbProcessOrder.TabStop = false;
            this.gbProcessOrder.Text = "Sort";
            // 
            // rbProcessOrderNone
            // 
            this.rbProcessOrderNone.AutoSize = true;
            this.rbProcessOrderNone.Checked = true;
            this.rbProcessOrderNone.Location = new System.Drawing.Point(13, 20);
            this.rbProcessOrderNone.Name = "rbProcessOrderNone";
            this.rbProcessOrderNone.Size = new System.Drawing.Size(51, 17);
            this.rbProcessOrderNone.TabIndex = 0;
            this.rbProcessOrderNone.TabStop = true;
            this.rbProcessOrderNone.Text = "None";
            this.rbProcessOrderNone.UseVisualStyleBackColor = true;
            this.rbProcessOrderNone.CheckedChanged += new System.EventHandler(this.UpdateName);
            // 
            // rbProcessOrderAscending
            // 
            this.rbProcessOrderAscending.AutoSize = true;
            this.rbProcessOrderAscending.Location = new System.Drawing.Point(13, 43);
            this.rbProcessOrderAscending.Name = "rbProcessOrderAscending";
            this.rbProcessOrderAscending.Size = new System.Drawing.Size(75, 17);
            this.rbProcessOrderAscending.TabIndex = 1;
            this.rbProcessOrderAscending.Text = "Ascending";
            this.rbProcessOrderAscending.UseVisualStyleBackColor = true;
            this.rbProcessOrderAscending.CheckedChanged += new System.EventHandler(this.UpdateName);
            // 
            // rbProcessOrderDescending
            // 
            this.rbProcessOrderDescending.AutoSize = true;
            this.rbProcessOrderDescending.Location = new System.Drawing.Point(13, 66);
            this.rbProcessOrderDescending.Name = "rbProcessOrderDescending";
            this.rbProcessOrderDescending.Size = new System.Drawing.Size(82, 17);
            this.rbProcessOrderDescending.TabIndex = 2;
            this.rbProcessOrderDescending.Text = "Descending";
            this.rbProcessOrderDescending.UseVisualStyleBackColor = true;
            this.rbProcessOrderDescending.CheckedChanged += new System.EventHandler(this.UpdateName);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.rbWindowOrderDescending);
            this.groupBox2.Controls.Add(this.rbWindowOrderAscending);
            this.groupBox2.Controls.Add(this.rbWindowOrderNone);
            this.groupBox2.Location = new System.Drawing.Point(463, 23);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(138, 117);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Sort";
            // 
            // rbWindowOrderDescending
            // 
            this.rbWindowOrderDescending.AutoSize = true;
            this.rbWindowOrderDescending.Location = new System.Drawing.Point(13, 66);
            this.rbWindowOrderDescending.Name = "rbWindowOrderDescending";
            this.rbWindowOrderDescending.Size = new System.Drawing.Size(82, 17);
            this.rbWindowOrderDescending.TabIndex = 2;
            this.rbWindowOrderDescending.Text = "Descending";
            this.rbWindowOrderDescending.UseVisualStyleBackColor = true;
            this.rbWindowOrderDescending.CheckedChanged += new System.EventHandler(this.UpdateName);
            // 
            // rbWindowOrderAscending
            // 
            this.rbWindowOrderAscending.AutoSize = true;
            this.rbWindowOrderAscending.Location = new System.Drawing.Point(13, 43);
            this.rbWindowOrderAscending.Name = "rbWindowOrderAscending";
            this.rbWindowOrderAscending.Size = new System.Drawing.Size(75, 17);
            this.rbWindowOrderAscending.TabIndex = 1;
            this.rbWindowOrderAscending.Text = "Ascending";
            this.rbWindowOrderAscending.UseVisualStyleBackColor = true;
            this.rbWindowOrderAscending.CheckedChanged += new System.EventHandler(this.UpdateName);
            // 
            // rbWindowOrderNone
            // 
            this.rbWindowOrderNone.AutoSize = true;
            this.rbWindowOrderNone.Checked = true;
            this.rbWindowOrderNone.Location = new System.Drawing.Point(13, 20);
            this.rbWindowOrderNone.Name = "rbWindowOrderNone";
            this.rbWindowOrderNone.Size = new System.Drawing.Size(51, 17);
            this.rbWindowOrderNone.TabIndex = 0;
            this.rbWindowOrderNone.TabStop = true;
            this.rbWindowOrderNone.Text = "None";
            this.rbWindowOrderNone.UseVisualStyleBackColor = true;
            this.rbWindowOrderNone.CheckedChanged += new System.EventHandler(this.UpdateName);
            // 
            // FormRule
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(643, 551);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.gbProcess);
            this.Controls.Add(this.gbPosition);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this._Name);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "FormRule";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Taskbar Master Rule";
            this.gbPosition.ResumeLayout(false);
            this.gbPosition.PerformLayout();
            this.gbProcess.ResumeLayout(false);
            this.gbProcessCriteria.ResumeLayout(false);
            this.gbProcessCriteria.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.gbWindowCriteria.ResumeLayout(false);
            this.gbWindowCriteria.PerformLayout();
            this.gbProcessOrder.ResumeLayout(false);
            this.gbProcessOrder.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox _Name;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.GroupBox gbPosition;
        private System.Windows.Forms.RadioButton _PositionLast;
        private System.Windows.Forms.RadioButton _PositionFirst;
        private System.Windows.Forms.GroupBox gbProcess;
        private System.Windows.Forms.GroupBox gbProcessCriteria;
        private System.Windows.Forms.RadioButton rbProcessCriteriaAll;
        private System.Windows.Forms.RadioButton rbProcessCriteriaRegex;
        private System.Windows.Forms.RadioButton rbProcessCriteriaContains;
        private System.Windows.Forms.RadioButton rbProcessCriteriaEquals;
        private System.Windows.Forms.Button btnProcessTest;
        private System.Windows.Forms.ComboBox tbProcessValue;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnWindowTest;
        private System.Windows.Forms.ComboBox tbWindowValue;
        private System.Windows.Forms.GroupBox gbWindowCriteria;
        private System.Windows.Forms.RadioButton rbWindowCriteriaAll;
        private System.Windows.Forms.RadioButton rbWindowCriteriaRegex;
        private System.Windows.Forms.RadioButton rbWindowCriteriaContains;
        private System.Windows.Forms.RadioButton rbWindowCriteriaEquals;
        private System.Windows.Forms.GroupBox gbProcessOrder;
        private System.Windows.Forms.RadioButton rbProcessOrderDescending;
        private System.Windows.Forms.RadioButton rbProcessOrderAscending;
        private System.Windows.Forms.RadioButton rbProcessOrderNone;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton rbWindowOrderDescending;
        private System.Windows.Forms.RadioButton rbWindowOrderAscending;
        private System.Windows.Forms.RadioButton rbWindowOrderNone;
    }
}
