// Workflows as the designer window saves, loads and runs them: Q6 (save and reload keep every value),
// Q13 (a run against an open form: passed, failed, TerminateOnFailure, a step that fails validation,
// a workflow of another class name) and Q14 (Run to Activity stops after the chosen step).
using System;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Workflow.ComponentModel;
using DradeDor.Quail;
using Xunit;
using static Quail.Tests.QuailWindow;

namespace Quail.Tests
{
    public class WorkflowTests
    {
        /// <summary>
        /// Plain Form is the type every generated step names, and it is matched through the form
        /// called WfForm.
        /// </summary>
        const string FormType = "System.Windows.Forms.Form, System.Windows.Forms";

        static Activity[] Steps()
        {
            return Workflow().Activities.ToArray();
        }

        /// <summary>
        /// Quotes inside the condition become &amp;quot; so the attribute stays valid XML; for
        /// example the condition this.Text == "WF" with true writes Condition="this.Text ==
        /// &amp;quot;WF&amp;quot;" and TerminateOnFailure="True".
        /// </summary>
        static string Snapshot(string name, string condition, bool terminate)
        {
            return "<ns0:SnapshotActivity x:Name=\"" + name + "\" FormName=\"WfForm\" FormType=\"" + FormType + "\"" +
                " Delay=\"0\" TerminateOnFailure=\"" + terminate + "\" Condition=\"" + condition.Replace("\"", "&quot;") + "\" />";
        }

        /// <summary>Runs the body with the form "WfForm" (Text "WF") open, then waits for the log's last
        /// row that ends the run and returns the log as "step|image" lines.</summary>
        static string[] RunAgainstForm(Action start)
        {
            string[] rows = null;
            Ui.Run(() =>
            {
                // Its name matches the FormName the Snapshot steps use, and its title WF is what
                // their conditions test.
                Form form = new Form { Name = "WfForm", Text = "WF", ShowInTaskbar = false };
                form.Show();
                try
                {
                    start();
                    ListView log = (ListView)Dialog().Controls.Find("lstLogs", true)[0];
                    // Each row reads step|image|text from sub-items 1 and 3, using empty text
                    // where a row has too few sub-items.
                    Func<string[]> read = () => log.Items.Cast<ListViewItem>().Select(i =>
                        (i.SubItems.Count > 1 ? i.SubItems[1].Text : "") + "|" + i.ImageIndex + "|" + (i.SubItems.Count > 3 ? i.SubItems[3].Text : "")).ToArray();
                    // The run is over once a Workflow row with image 0 or 2 appears, or a row
                    // reports that compilation failed; WaitFor gives up after 20 seconds.
                    Assert.True(Ui.WaitFor(() => read().Any(r => r.StartsWith("Workflow|0") || r.StartsWith("Workflow|2") || r.Contains("Compilation Failed"))));
                    // The condition never holds, so this just pumps messages for 300 ms to let
                    // late rows reach the log.
                    Ui.WaitFor(() => false, 300);
                    rows = read();
                }
                finally
                {
                    form.Close();
                }
            });
            // An assertion that failed inside Ui.Run is rethrown there, so rows is returned only
            // when the wait succeeded.
            return rows;
        }

        static bool Row(string[] rows, string step, int image)
        {
            // The trailing separator keeps pass1 from matching pass10 and image 2 from matching
            // 20.
            return rows.Any(r => r.StartsWith(step + "|" + image + "|"));
        }

        [Fact]
        public void Q6_SaveAndReloadKeepEveryValue()
        {
            // The file gives only names; every other value is set below so the reload must carry
            // it.
            string file = Xoml("q6_in",
                "<ns0:SnapshotActivity x:Name=\"snap\" /><ns0:SimpleSnapshotActivity x:Name=\"simple\" />" +
                "<ns0:ActionActivity x:Name=\"action\" /><ns0:ClickActivity x:Name=\"click\" />");
            string saved = Path.Combine(Path.GetTempPath(), "q6_out.xoml");
            Ui.Run(() =>
            {
                Engine.RunDesigner(file);
                Activity[] steps = Steps();
                foreach (BaseActivity step in steps)
                {
                    // FormName differs per step so a value moved to the wrong step would show.
                    step.FormName = "F_" + step.Name;
                    step.FormType = FormType;
                    step.Delay = 42;
                    step.TerminateOnFailure = false;
                }
                ((SnapshotActivity)steps[0]).Condition = "this.Text == \"a<b\"";
                steps[0].Description = "checks the title";
                SimpleSnapshotActivity simple = (SimpleSnapshotActivity)steps[1];
                simple.UseAndConcatentation = false;
                // Together with the < in the first step's condition, this quoted value checks that
                // saved text is escaped and read back unchanged.
                simple.Conditions.Add(new SnapshotCondition { ControlName = "this.box", PropertyName = "Text", Value = "\"x\"", ConditionType = "!=" });
                ((ActionActivity)steps[2]).WaitForComplete = false;
                ((ActionActivity)steps[2]).Rule = "this.Text = \"b\"";
                ((ClickActivity)steps[3]).CreateNewExpression("this.ok", "x");
                ((ClickActivity)steps[3]).Rule = "this.ok.PerformClick()";
                // Ids are captured now to show the reload keeps each step's identity value.
                Guid[] ids = steps.Select(s => ((BaseActivity)s).Id).ToArray();

                Designer().Save(saved);
                // Loading replaces the steps with new objects, as the NotSame check below
                // confirms, so every comparison reads the file's values.
                Assert.True(Designer().LoadWorkflow(saved));

                Activity[] back = Steps();
                Assert.NotSame(steps[0], back[0]);
                Assert.Equal(new[] { "snap", "simple", "action", "click" }, back.Select(s => s.Name));
                Assert.Equal(new[] { "SnapshotActivity", "SimpleSnapshotActivity", "ActionActivity", "ClickActivity" }, back.Select(s => s.GetType().Name));
                Assert.Equal(ids, back.Select(s => ((BaseActivity)s).Id));
                foreach (BaseActivity step in back)
                {
                    Assert.Equal("F_" + step.Name, step.FormName);
                    Assert.Equal(FormType, step.FormType);
                    Assert.Equal(42, step.Delay);
                    Assert.False(step.TerminateOnFailure);
                }
                Assert.Equal("this.Text == \"a<b\"", ((SnapshotActivity)back[0]).Condition);
                Assert.Equal("checks the title", back[0].Description);
                SimpleSnapshotActivity simpleBack = (SimpleSnapshotActivity)back[1];
                Assert.False(simpleBack.UseAndConcatentation);
                // A condition prints as control.property operator value.
                Assert.Equal("this.box.Text != \"x\"", simpleBack.Conditions.Single().ToString());
                Assert.False(((ActionActivity)back[2]).WaitForComplete);
                Assert.Equal("this.Text = \"b\"", ((ActionActivity)back[2]).Rule);
                Assert.Equal("this.ok.PerformClick()", ((ClickActivity)back[3]).Rule);
                // Only the first step's Description was set, yet the click step's must begin with
                // Click after the reload.
                Assert.StartsWith("Click", back[3].Description);
            });
        }

        [Fact]
        public void Q13_FailedStepWithoutTerminateGoesOn()
        {
            // Only fail1 fails, and it does not terminate, so the run must reach pass2.
            string file = Xoml("q13_goes_on", Snapshot("pass1", "this.Text == \"WF\"", true) +
                Snapshot("fail1", "this.Text == \"other\"", false) + Snapshot("pass2", "this.Text != \"other\"", true));
            // With true as the second argument the workflow runs once loaded, which the log wait
            // relies on.
            string[] rows = RunAgainstForm(() => Engine.RunDesigner(file, true));
            // Image 2 marks a pass, 1 a failure the run went past, and 0 a failure that ended the
            // run.
            Assert.True(Row(rows, "pass1", 2));
            Assert.True(Row(rows, "fail1", 1));   // failed but continued
            Assert.True(Row(rows, "pass2", 2));
            Assert.True(Row(rows, "Workflow", 2));
        }

        [Fact]
        public void Q13_FailedStepWithTerminateStopsTheRun()
        {
            // fail2 fails with TerminateOnFailure set, so never must not run and the workflow row
            // shows 0.
            string file = Xoml("q13_stops", Snapshot("fail2", "this.Text == \"other\"", true) + Snapshot("never", "this.Text == \"WF\"", true));
            string[] rows = RunAgainstForm(() => Engine.RunDesigner(file, true));
            Assert.True(Row(rows, "fail2", 0));
            Assert.DoesNotContain(rows, r => r.StartsWith("never|"));
            Assert.True(Row(rows, "Workflow", 0));
        }

        [Fact]
        public void Q13_StepWithEmptyFormNameIsReportedByNameAndNothingRuns()
        {
            // noForm has no FormName, so validation rejects the workflow before any step runs;
            // with no Workflow row, the wait in RunAgainstForm ends on the compilation failure
            // row.
            string file = Xoml("q13_invalid", Snapshot("okStep", "this.Text == \"WF\"", true) +
                "<ns0:SnapshotActivity x:Name=\"noForm\" FormType=\"" + FormType + "\" Condition=\"true\" />");
            string[] rows = RunAgainstForm(() => Engine.RunDesigner(file, true));
            // The failure is logged under the step's name, and its text names the FormName
            // property.
            Assert.Contains(rows, r => r.StartsWith("noForm|0|") && r.Contains("FormName"));
            Assert.DoesNotContain(rows, r => r.StartsWith("okStep|"));
            Assert.DoesNotContain(rows, r => r.StartsWith("Workflow|"));
        }

        [Fact]
        public void Q13_AWorkflowOfAnotherClassNameRuns()
        {
            string file = Xoml("q13_class", Snapshot("otherClass", "this.Text == \"WF\"", true));
            // The class is renamed after writing, so a workflow need not be
            // DradeDor.Quail.Workflow1 to run.
            File.WriteAllText(file, File.ReadAllText(file).Replace("DradeDor.Quail.Workflow1", "Kitchen.Checks"));
            string[] rows = RunAgainstForm(() => Engine.RunDesigner(file, true));
            Assert.True(Row(rows, "otherClass", 2));
            Assert.True(Row(rows, "Workflow", 2));
        }

        [Fact]
        public void Q14_RunToActivityStopsAfterTheChosenStep()
        {
            string file = Xoml("q14", Snapshot("first", "this.Text == \"WF\"", true) +
                Snapshot("chosen", "this.Text == \"WF\"", true) + Snapshot("after", "this.Text == \"WF\"", true));
            // The verb's text is read from the non-public StringResources property, so the lookup
            // does not depend on the wording.
            string runText = (string)typeof(Engine).Assembly.GetType("DradeDor.Quail.StringResources")
                .GetProperty("RunToActivityVerb", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null, null);
            string[] rows = RunAgainstForm(() =>
            {
                // No run flag here: nothing runs until the verb is invoked.
                Engine.RunDesigner(file);
                IDesigner designer = Host().GetDesigner(Steps()[1]);
                designer.Verbs.Cast<DesignerVerb>().Single(v => v.Text == runText).Invoke();
            });
            Assert.True(Row(rows, "first", 2));
            Assert.True(Row(rows, "chosen", 2));
            // Steps after the chosen one must not run, yet the workflow still ends as passed.
            Assert.DoesNotContain(rows, r => r.StartsWith("after|"));
            Assert.True(Row(rows, "Workflow", 2));
        }
    }
}
