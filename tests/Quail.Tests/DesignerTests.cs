// The workflow designer as the designer window shows it: Q4 adding steps from the Activities
// toolbox, Q5 deleting a step, Q7 a click on a step fills the "Selected Quail Activity" editor.
using System;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;
using DradeDor.Quail;
using Xunit;
using static Quail.Tests.QuailWindow;

namespace Quail.Tests
{
    public class DesignerTests
    {
        /// <summary>
        /// Finds a non-public instance method with this name whose one parameter is exactly e's
        /// runtime type, then invokes it. A protected handler such as OnMouseDown or OnDoubleClick
        /// thus runs as though the event had fired. If no such overload exists, GetMethod gives
        /// null and the call throws.
        /// </summary>
        static void Call(Control control, string method, EventArgs e)
        {
            control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null)
                .Invoke(control, new object[] { e });
        }

        // A click on the view where the step's designer is drawn.
        static void Click(Activity step)
        {
            // Refreshing first lays out the designers, so Bounds is up to date before it is read.
            WorkflowView view = Designer().WorkflowView;
            view.Refresh();
            var bounds = ((ActivityDesigner)Host().GetDesigner(step)).Bounds;
            // The point 10 px right of and below the designer's top-left corner lies inside any
            // designer at least that large, such as the 160 by 60 step checked in Q4.
            Call(view, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, bounds.X + 10, bounds.Y + 10, 0));
        }

        static void Open(string name, string steps)
        {
            Engine.RunDesigner(Xoml(name, steps));
        }

        [Fact]
        public void Q4_EachToolboxItemAppendsANamedStep()
        {
            Ui.Run(() =>
            {
                Engine.RunDesigner();
                ((ToolStrip)Dialog().Controls.Find("toolStrip", true)[0]).Items["btnNew"].PerformClick();
                TabPage activities = (TabPage)Dialog().Controls.Find("pgeActivities", true)[0];
                ((TabControl)activities.Parent).SelectedTab = activities;   // the user opens the Activities tab
                ListView toolbox = (ListView)activities.Controls[0];
                // The fifth double-click repeats item 0. This checks that numbering counts per
                // type: the second SnapshotActivity gets snapshotActivity2, not a number from the
                // overall count.
                foreach (int index in new[] { 0, 1, 2, 3, 0 })
                {
                    // Clearing first leaves exactly one item selected when the double-click
                    // handler reads the selection.
                    toolbox.SelectedIndices.Clear();
                    toolbox.Items[index].Selected = true;
                    Call(toolbox, "OnDoubleClick", EventArgs.Empty);
                }

                Assert.Equal(new[] { "snapshotActivity1", "simpleSnapshotActivity1", "actionActivity1", "clickActivity1", "snapshotActivity2" },
                    Workflow().Activities.Select(a => a.Name));
                Assert.Equal(new[] { typeof(SnapshotActivity), typeof(SimpleSnapshotActivity), typeof(ActionActivity), typeof(ClickActivity), typeof(SnapshotActivity) },
                    Workflow().Activities.Select(a => a.GetType()));
                // Every added step must be sited in the host's container under its own name.
                Assert.All(Workflow().Activities, a => Assert.Same(a, Host().Container.Components[a.Name]));
                Assert.IsType<ClickActivityDesigner>(Host().GetDesigner(Workflow().Activities[3]));

                // the new step is selected, and the steps are drawn top to bottom at their minimum size
                Assert.Same(Workflow().Activities[4], ((ISelectionService)Designer().GetService(typeof(ISelectionService))).PrimarySelection);
                Designer().WorkflowView.Refresh();
                var bounds = Workflow().Activities.Select(a => ((ActivityDesigner)Host().GetDesigner(a)).Bounds).ToArray();
                // Each top lies below the previous bottom, so steps do not overlap and their
                // drawing order matches the workflow's order.
                for (int i = 1; i < bounds.Length; i++)
                    Assert.True(bounds[i].Top > bounds[i - 1].Bottom);
                Assert.Equal(new System.Drawing.Size(160, 60), bounds[3].Size);
            });
        }

        [Fact]
        public void Q5_DeleteRemovesTheSelectedStepFromTheWorkflowAndTheHost()
        {
            Ui.Run(() =>
            {
                Open("q5_delete", "<ns0:ActionActivity x:Name=\"actionActivity1\" /><ns0:ClickActivity x:Name=\"clickActivity1\" />" +
                    "<ns0:SnapshotActivity x:Name=\"snapshotActivity1\" />");
                ToolStripItem delete = ((ToolStrip)Dialog().Controls.Find("toolStrip", true)[0]).Items["btnDelete"];
                // With only the workflow itself selected, Delete must be disabled.
                Assert.False(Designer().GetCommand(StandardCommands.Delete).Enabled);   // the workflow is selected

                Activity click = Workflow().Activities[1];
                Click(click);
                Assert.True(Designer().GetCommand(StandardCommands.Delete).Enabled);
                Assert.True(delete.Enabled);
                delete.PerformClick();
                Assert.Equal(new[] { "actionActivity1", "snapshotActivity1" }, Workflow().Activities.Select(a => a.Name));
                // ComponentCollection's name indexer gives null when no component has that name,
                // so this proves the step left the host.
                Assert.Null(Host().Container.Components["clickActivity1"]);
                // After the delete, Delete is disabled again.
                Assert.False(Designer().GetCommand(StandardCommands.Delete).Enabled);

                // the Delete key in the view does the same
                Click(Workflow().Activities[0]);
                Call(Designer().WorkflowView, "OnKeyDown", new KeyEventArgs(Keys.Delete));
                Assert.Equal(new[] { "snapshotActivity1" }, Workflow().Activities.Select(a => a.Name));
            });
        }

        [Fact]
        public void Q7_ClickOnAStepFillsTheEditorAndAClickBesideItSelectsTheWorkflow()
        {
            Ui.Run(() =>
            {
                // The form's Name matches the step's FormName below, and it is shown so the editor
                // can list it among the open forms.
                Form form = new Form { Name = "Q7Form", Text = "Q7", ShowInTaskbar = false };
                form.Show();
                try
                {
                    Open("q7_select", "<ns0:SnapshotActivity x:Name=\"snapshotActivity1\" FormName=\"Q7Form\" />");
                    BaseActivityEditor editor = (BaseActivityEditor)Dialog().Controls.Find("activityEditor", true)[0];
                    // The editor lists the forms open when it was first filled: refresh it, as a user does (Q16).
                    ((ToolStripItem)editor.GetType().GetField("refreshFormsToolStrip", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(editor)).PerformClick();
                    Activity step = Workflow().Activities[0];
                    Click(step);
                    Assert.Same(step, editor.Activity);
                    Assert.True(editor.Visible);
                    ComboBox forms = (ComboBox)editor.Controls.Find("cbxForms", true)[0];
                    // The combo box must select the very form whose name the step stores.
                    Assert.Same(form, forms.SelectedItem);

                    // The point (2, 2) is taken to be outside every step's bounds, so the click
                    // lands on the workflow.
                    Call(Designer().WorkflowView, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0));
                    Assert.Null(editor.Activity);
                    Assert.Same(Workflow(), ((ISelectionService)Designer().GetService(typeof(ISelectionService))).PrimarySelection);
                }
                finally
                {
                    // Closing in finally keeps the form from staying open after a failed
                    // assertion.
                    form.Close();
                }
            });
        }
    }
}
