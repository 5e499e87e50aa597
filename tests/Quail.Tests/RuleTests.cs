// Rules as Quail's steps write and run them (Q10, Q11, Q13, Q17): conditions of Snapshot and Simple Snapshot
// steps, statements of Action and Click steps, the validators' Rule/Condition errors, and completions, all
// through RuleParser and the validators on a real form whose controls are private fields.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Workflow.Activities.Rules;
using System.Workflow.ComponentModel.Compiler;
using DradeDor.Quail;
using Xunit;

namespace Quail.Tests
{
    /// <summary>
    /// The controls are private fields, so rules must reach them as this.nameEdit and so on, while
    /// the public members let the tests read the results.
    /// </summary>
    public class RuleForm : Form
    {
        /// <summary>
        /// Eggs is the text the conditions below expect at the start.
        /// </summary>
        private TextBox nameEdit = new TextBox { Text = "Eggs" };
        private CheckBox doneCheck = new CheckBox();
        private Button okButton = new Button();
        public int Clicks;

        public RuleForm()
        {
            ShowInTaskbar = false;
            Controls.AddRange(new Control[] { nameEdit, doneCheck, okButton });
            // Counts each click, including PerformClick from a Click step's rule.
            okButton.Click += (s, e) => Clicks++;
        }

        public string NameText { get { return nameEdit.Text; } set { nameEdit.Text = value; } }
        public bool Done { get { return doneCheck.Checked; } }
    }

    public class RuleTests
    {
        /// <summary>
        /// Given to each step as FormType so the validators resolve the form class.
        /// </summary>
        static readonly string FormType = typeof(RuleForm).AssemblyQualifiedName;

        static void OnForm(Action<RuleForm> body)
        {
            Ui.Run(() =>
            {
                // The form is shown before the body and disposed after it, even when an assertion
                // throws.
                using (RuleForm form = new RuleForm())
                {
                    form.Show();
                    body(form);
                }
            });
        }

        // As SnapshotActivity.Execute and the editor's Execute verb evaluate a condition.
        static bool Evaluate(Form form, string condition)
        {
            RuleValidation validation = new RuleValidation(form.GetType(), null);
            // Parsing and evaluation both use the form's type; the parsed condition is then
            // evaluated on this form instance.
            return new RuleParser(validation).ParseCondition(condition).Evaluate(new RuleExecution(validation, form));
        }

        // As ActionActivity runs its rule on the form.
        static void Execute(Form form, string rule)
        {
            RuleValidation validation = new RuleValidation(form.GetType(), null);
            // The rule text may hold several statements; each parsed action runs on the form in
            // order.
            foreach (RuleAction action in new RuleParser(validation).ParseActions(rule))
                action.Execute(new RuleExecution(validation, form));
        }

        static ValidationErrorCollection Validate(ActivityValidator validator, object step)
        {
            // The manager gets no service provider; an empty result means no errors.
            return validator.Validate(new ValidationManager(null), step);
        }

        [Fact]
        public void Snapshot_condition_holds_then_fails_on_the_form()
        {
            OnForm(form =>
            {
                // The leading comment line must be skipped by the parser; with Text Eggs, the box
                // unchecked and a back colour other than red, all three clauses hold, and Ham
                // makes the first fail.
                string condition = "// this.nameEdit //\r\nthis.nameEdit.Text == \"Eggs\"\r\n && this.doneCheck.CheckState == System.Windows.Forms.CheckState.Unchecked\r\n && this.BackColor != System.Drawing.Color.Red";
                SnapshotActivity step = new SnapshotActivity { FormName = "RuleForm", FormType = FormType, Condition = condition };
                Assert.Empty(Validate(new SnapshotActivityValidator(), step));
                Assert.True(Evaluate(form, condition));
                form.NameText = "Ham";
                Assert.False(Evaluate(form, condition));
            });
        }

        [Fact]
        public void Simple_snapshot_equals_compares_the_value_with_the_form()
        {
            OnForm(form =>
            {
                // Here the condition text is not set but built from the Conditions list.
                SimpleSnapshotActivity step = new SimpleSnapshotActivity { FormName = "RuleForm", FormType = FormType };
                // The value keeps its quotes so it is read as a string literal rather than a
                // member.
                step.Conditions.Add(new SnapshotCondition { ControlName = "this.nameEdit", PropertyName = "Text", ConditionType = "=", Value = "\"Eggs\"" });
                // A new button is enabled, so this clause holds too and the step passes.
                step.Conditions.Add(new SnapshotCondition { ControlName = "this.okButton", PropertyName = "Enabled", ConditionType = "!=", Value = "false" });
                Assert.Empty(Validate(new SimpleSnapshotActivityValidator(), step));
                Assert.True(Evaluate(form, step.Condition));
                // Evaluating reads the form without changing it.
                Assert.Equal("Eggs", form.NameText);
                // Editing a condition's Value changes step.Condition, which now requires Ham.
                step.Conditions[0].Value = "\"Ham\"";
                Assert.False(Evaluate(form, step.Condition));
            });
        }

        [Fact]
        public void Action_assigns_to_the_form()
        {
            OnForm(form =>
            {
                // Two statements split by a blank line; both must run, setting the text and
                // checking the box.
                ActionActivity step = new ActionActivity { FormName = "RuleForm", FormType = FormType,
                    Rule = "this.nameEdit.Text = \"Ham\"\r\n\r\nthis.doneCheck.CheckState = System.Windows.Forms.CheckState.Checked" };
                Assert.Empty(Validate(new ActionActivityValidator(), step));
                Execute(form, step.Rule);
                Assert.Equal("Ham", form.NameText);
                Assert.True(form.Done);
            });
        }

        [Fact]
        public void Click_step_clicks_the_button()
        {
            OnForm(form =>
            {
                ClickActivity step = new ClickActivity { FormName = "RuleForm", FormType = FormType };
                // The rule comes from CreateNewExpression with the control and the call it should
                // make.
                step.Rule = step.CreateNewExpression("this.okButton", "this.okButton.PerformClick()");
                Assert.Empty(Validate(new ClickActivityValidator(), step));
                Execute(form, step.Rule);
                Assert.Equal(1, form.Clicks);
            });
        }

        [Fact]
        public void Unknown_member_or_wrong_type_is_a_rule_or_condition_error()
        {
            // Txet is misspelled: validation gives exactly one error, tied to the Condition
            // property and naming the member.
            SnapshotActivity snapshot = new SnapshotActivity { FormName = "RuleForm", FormType = FormType, Condition = "this.nameEdit.Txet == \"Eggs\"" };
            ValidationError error = Validate(new SnapshotActivityValidator(), snapshot).Cast<ValidationError>().Single();
            Assert.Equal("Condition", error.PropertyName);
            Assert.Contains("Txet", error.ErrorText);

            // A string expression is not a condition, so the error mentions Boolean.
            snapshot.Condition = "this.nameEdit.Text";
            Assert.Contains("Boolean", Validate(new SnapshotActivityValidator(), snapshot).Cast<ValidationError>().Single().ErrorText);

            // The first statement is valid and only the unknown cancelButton is reported, against
            // the Rule property.
            ActionActivity action = new ActionActivity { FormName = "RuleForm", FormType = FormType, Rule = "this.nameEdit.Text = \"a\"\r\nthis.cancelButton.PerformClick()" };
            error = Validate(new ActionActivityValidator(), action).Cast<ValidationError>().Single();
            Assert.Equal("Rule", error.PropertyName);
            Assert.Contains("cancelButton", error.ErrorText);
        }

        [Fact]
        public void Completions_list_the_members_after_the_last_dot()
        {
            RuleParser parser = new RuleParser(new RuleValidation(typeof(RuleForm), null));
            // Only the text after the last dot counts: the Te prefix matches the TextBox members
            // starting with Te, and the earlier this.Text part is ignored.
            List<string> names = parser.GetExpressionCompletions("this.Text == \"a\" && this.nameEdit.Te").Cast<string>().ToList();
            Assert.Equal(new[] { "Text", "TextAlign", "TextLength" }, names);
            // Private fields are offered after "this.", and an unknown member gives no
            // completions.
            Assert.Contains("okButton", parser.GetExpressionCompletions("this.").Cast<string>());
            Assert.Empty(parser.GetExpressionCompletions("this.nothing."));
        }
    }
}
