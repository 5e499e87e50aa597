// A step's verbs on the designer window's tool strip, at work in the editor on an open form: Q8 Insert,
// Q9 Complete / Get Control Snapshot, Q10 Validate, Q11 Execute, Q12 Clear; Q16 Find Focused Control, Refresh.
using System;
using System.ComponentModel.Design;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DradeDor.Quail;
using Xunit;
using static Quail.Tests.QuailWindow;

namespace Quail.Tests
{
    public class EditorVerbTests
    {
        /// <summary>
        /// The rule is written with single quotes; real double quotes are escaped as &amp;quot;
        /// first, then the single quotes become the attribute's delimiters. Example:
        /// Condition='this.nameEdit.Text == "x"' gives Condition="this.nameEdit.Text ==
        /// &amp;quot;x&amp;quot;".
        /// </summary>
        static string Step(string type, string name, string rule = "")
        {
            return "<ns0:" + type + " x:Name=\"" + name + "\" FormName=\"EditorForm\" FormType=\"Quail.Tests.EditorForm, Quail.Tests\" " +
                rule.Replace("\"", "&quot;").Replace("'", "\"") + " />";
        }

        static T Get<T>(string name) where T : Control
        {
            // Searches the designer window's whole control tree; throws if no control has the
            // name.
            return (T)Dialog().Controls.Find(name, true)[0];
        }

        // Opens the steps, selects the named one and refreshes the editor's forms list; returns the step.
        static BaseActivity Select(string steps, string name)
        {
            Engine.RunDesigner(Xoml("verbs_" + name, steps));
            var step = Workflow().Activities.Single(a => a.Name == name);
            ((ISelectionService)Designer().GetService(typeof(ISelectionService))).SetSelectedComponents(new[] { step });
            ClickMenu("cbxForms", "refreshFormsToolStrip");
            // Returns the activity the editor holds, so callers work with the step the editor
            // actually shows.
            return Get<BaseActivityEditor>("activityEditor").Activity;
        }

        // Chooses the control in the tree and its property or method in the grid.
        static void Pick(string control, string member)
        {
            TreeView tree = Get<TreeView>("trOvjects");
            // Matches the "(path)" part of a label among the first root's children; First throws
            // if none matches.
            tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text.Contains("(" + control + ")"));
            var grid = Get<PropertyGrid>("grdControlProperty");
            // From the grid's selection up to the root; the root's children are categories, and
            // their children are the members, where the named one is selected.
            GridItem root = grid.SelectedGridItem;
            while (root.Parent != null)
                root = root.Parent;
            grid.SelectedGridItem = root.GridItems.Cast<GridItem>().SelectMany(c => c.GridItems.Cast<GridItem>()).First(g => g.PropertyDescriptor.Name == member);
        }

        static ToolStripButton Button(string verb)
        {
            // Verb buttons are told apart from the strip's other buttons by a DesignerVerb Tag;
            // SingleOrDefault gives null when the step offers no such verb, as Q8 checks for
            // Insert on a click step.
            return Get<ToolStrip>("toolStrip").Items.OfType<ToolStripButton>().SingleOrDefault(b => b.Tag is DesignerVerb && b.Text == verb);
        }

        static void Verb(string verb)
        {
            // The verb's name is the assert's message, so a disabled verb is named in the failure.
            Assert.True(Button(verb).Enabled, verb);
            Button(verb).PerformClick();
        }

        // The rule of the selected step, checked against the editor's text box.
        static string Rule()
        {
            BaseActivityEditor editor = Get<BaseActivityEditor>("activityEditor");
            // A null rule must show as an empty box.
            Assert.Equal(editor.Activity.Rule ?? "", editor.txtExpresstion.Text);
            return editor.Activity.Rule;
        }

        static void ClickMenu(string owner, string item)
        {
            ContextMenuStrip menu = Get<Control>(owner).ContextMenuStrip;
            menu.Show(0, 0);   // its Opening handler sets the items' state
            menu.Items[item].PerformClick();
            menu.Close();
        }

        // Closes the next message box and returns its message (Mono's draws it: no control holds it).
        // The log's rows as "step|status|info|image", once its queued writes are in.
        static string[] Log()
        {
            // The condition is never true, so this waits the full 300 ms before the rows are read;
            // the first sub-item is skipped.
            Ui.WaitFor(() => false, 300);
            return Get<ListView>("lstLogs").Items.Cast<ListViewItem>().Select(i =>
                string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Skip(1).Select(c => c.Text)) + "|" + i.ImageIndex).ToArray();
        }

        // Showing a rule checks it already: its rows are let in, then cleared.
        static void ClearLog()
        {
            // Log() is called for its pause, so that pending rows arrive before the clear rather
            // than after it.
            Log();
            Get<ListView>("lstLogs").Items.Clear();
        }

        static void WithForm(Action<EditorForm> body)
        {
            // The form is shown before the body, so that Select's Refresh lists it, and it is
            // disposed whether the body ends or throws.
            Ui.Run(() => { using (var form = new EditorForm()) { form.Show(); body(form); } });
        }

        [Fact]
        public void Q8_InsertPutsThePickedPropertyIntoTheRule()
        {
            WithForm(form =>
            {
                // Three kinds of step in one workflow; Select reopens it for each in turn.
                string steps = Step("SnapshotActivity", "q8s") + Step("ActionActivity", "q8a") + Step("ClickActivity", "q8c");
                Select(steps, "q8s");
                Pick("this.okButton", "Text");
                // On a Snapshot step, Insert adds a comparison with the property's current value,
                // joined with && to what is already there.
                Verb("Insert");
                Pick("this.nameEdit", "Text");
                Verb("Insert");
                Assert.Equal("this.okButton.Text == \"OK\" && this.nameEdit.Text == \"Eggs\"", Rule());

                Select(steps, "q8a");
                Pick("this.okButton", "Enabled");
                Verb("Insert");
                // On an Action step, Insert writes an assignment of the current value rather than
                // a comparison.
                Assert.Equal("this.okButton.Enabled = true", Rule());

                // A click step has Insert Click instead: one PerformClick of the button, named in the description.
                BaseActivity click = Select(steps, "q8c");
                // Null, not disabled: a click step has no Insert verb on the strip at all.
                Assert.Null(Button("Insert"));
                Pick("this.okButton", "Text");
                Verb("Insert Click");
                Assert.Equal("this.okButton.PerformClick()", Rule());
                // Insert Click sets the step's Description as well as its rule.
                Assert.Equal("Click this.okButton", click.Description);
            });
        }

        [Fact]
        public void Q8_InsertOfAMethodCallsIt()
        {
            WithForm(form =>
            {
                Select(Step("ActionActivity", "q8m"), "q8m");
                // A method is picked like a property, and Insert writes a call with empty
                // parentheses.
                Pick("this.okButton", "PerformClick");
                Verb("Insert");
                Assert.Equal("this.okButton.PerformClick()", Rule());
            });
        }

        [Fact]
        public void Q9_CompleteSnapshotTakesEveryControlGetControlSnapshotOne()
        {
            WithForm(form =>
            {
                string steps = Step("SnapshotActivity", "q9s") + Step("SimpleSnapshotActivity", "q9g");
                Select(steps, "q9s");
                Verb("Complete Snapshot");
                string rule = Rule();
                // The rule holds a "// path //" marker per control and a comparison per property
                // value, such as nameEdit's Text.
                Assert.Contains("// this.okButton //", rule);
                Assert.Contains("this.nameEdit.Text == \"Eggs\"", rule);

                // The cast relies on the simple step being a SnapshotActivity, through which
                // Conditions is read.
                var simple = (SnapshotActivity)Select(steps, "q9g");
                Pick("this.nameEdit", "Text");
                // Get Control Snapshot on the tree's menu takes only the selected control: every
                // condition names nameEdit, one of them its Text.
                ClickMenu("trOvjects", "toolGetControlSnapshot");
                Assert.All(simple.Conditions, c => Assert.Equal("this.nameEdit", c.ControlName));
                Assert.Contains(simple.Conditions, c => c.PropertyName == "Text" && c.Value == "\"Eggs\"");
            });
        }

        [Fact]
        public void Q10_ValidateListsTheRulesErrorInTheLog()
        {
            WithForm(form =>
            {
                // The first rule names a field the form lacks; the second is valid though false,
                // since nameEdit holds Eggs.
                string steps = Step("SnapshotActivity", "q10bad", "Condition='this.noSuch.Text == 1'") +
                    Step("SnapshotActivity", "q10ok", "Condition='this.nameEdit.Text == \"x\"'");
                Select(steps, "q10bad");
                ClearLog();
                Verb("Validate");
                string row = Log().Single();
                // The row reads step|status|message|image; image 0 here, where passed rows
                // elsewhere have 2.
                Assert.StartsWith("q10bad|Exception|No property or field 'noSuch'", row);
                Assert.EndsWith("|0", row);

                Select(steps, "q10ok");
                ClearLog();
                Verb("Validate");
                // A valid rule adds no row, even though it would not hold when executed.
                Assert.Empty(Log());
            });
        }

        [Fact]
        public void Q11_ExecuteAnswersAConditionAndDoesAnAction()
        {
            WithForm(form =>
            {
                string steps = Step("SnapshotActivity", "q11s", "Condition='this.nameEdit.Text == \"Eggs\"'") +
                    Step("ActionActivity", "q11a", "Rule='this.nameEdit.Text = \"Fried\"'");
                Select(steps, "q11s");
                // Set up before Execute, which shows a message box; its text comes as
                // title|message|button, with an empty title here.
                Func<string> message = Ui.CloseNextDialog();
                Verb("Execute");
                Assert.Equal("|Conditions passed|OK", message());

                Select(steps, "q11a");
                Verb("Execute");
                // Executing an action step changes the live form.
                Assert.Equal("Fried", form.nameEdit.Text);

                // The same condition again: Text is now Fried, so it fails.
                Select(steps, "q11s");
                message = Ui.CloseNextDialog();
                Verb("Execute");
                Assert.Equal("|Conditions failed|OK", message());
            });
        }

        [Fact]
        public void Q12_ClearEmptiesTheRule()
        {
            WithForm(form =>
            {
                Select(Step("SnapshotActivity", "q12", "Condition='this.nameEdit.Text == \"Eggs\"'"), "q12");
                Verb("Clear");
                Assert.Equal("", Rule());
                // With the rule empty, the verbs that need a rule are disabled.
                Assert.False(Button("Clear").Enabled);
                Assert.False(Button("Execute").Enabled);
            });
        }

        [Fact]
        public void Q16_FindFocusedControlAndRefreshTheForms()
        {
            WithForm(form =>
            {
                Select(Step("SnapshotActivity", "q16"), "q16");
                // Focus is given by setting ActiveControl; the menu item must then select that
                // control's node.
                form.ActiveControl = form.nameEdit;
                ClickMenu("trOvjects", "toolStripFindControl");
                Assert.Same(form.nameEdit, ((ControlTreeNode)Get<TreeView>("trOvjects").SelectedNode).PublicObject);

                // A form opened later is listed after Refresh, and gone after it closes.
                var later = new Form { ShowInTaskbar = false };
                later.Show();
                // The combo's Items collection is read again after each Refresh, so Refresh must
                // update this same collection.
                var forms = Get<ComboBox>("cbxForms").Items;
                Assert.DoesNotContain(later, forms.Cast<Form>());
                ClickMenu("cbxForms", "refreshFormsToolStrip");
                Assert.Contains(later, forms.Cast<Form>());
                later.Close();
                // Once closed, the form is gone from the list after the next Refresh.
                ClickMenu("cbxForms", "refreshFormsToolStrip");
                Assert.DoesNotContain(later, forms.Cast<Form>());
            });
        }
    }
}
