// The workflow loader as the designer window uses it: Q2 opening a workflow file, Q3 a new workflow
// (its temporary file goes when it is unloaded, unless it was saved under a name), Q4 the toolbox
// adding to whichever workflow is open, and a run compiling a step the editor changed directly.
using System;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Compiler;
using DradeDor.Quail;
using Xunit;
using static Quail.Tests.QuailWindow;

namespace Quail.Tests
{
    public class LoaderTests
    {
        static void New()
        {
            ((ToolStrip)Dialog().Controls.Find("toolStrip", true)[0]).Items["btnNew"].PerformClick();
        }

        [Fact]
        public void Q2_OpenAFileShowsItsStepsAndKeepsTheFile()
        {
            string file = Xoml("loader_q2", "<ns0:ClickActivity x:Name=\"click\" FormName=\"F\" Delay=\"7\" />" +
                "<ns0:SnapshotActivity x:Name=\"snap\" Condition=\"true\" />");
            Ui.Run(() =>
            {
                Engine.RunDesigner(file);
                Assert.Equal("Workflow1", Workflow().Name);
                Assert.Equal(new[] { "click", "snap" }, Workflow().Activities.Select(a => a.Name));
                Assert.Equal(7, ((ClickActivity)Workflow().Activities[0]).Delay);
                Assert.Equal("true", ((SnapshotActivity)Workflow().Activities[1]).Condition);
                // every step is in the host with its designer, and the surface resolves the workflow's types
                Assert.Equal(3, Host().Container.Components.Count);
                Assert.IsType<ClickActivityDesigner>(Host().GetDesigner(Host().Container.Components["click"]));
                ITypeProvider types = (ITypeProvider)Designer().GetService(typeof(ITypeProvider));
                Assert.Same(typeof(SnapshotActivity), types.GetType("DradeDor.Quail.SnapshotActivity"));
                Assert.False(Designer().NewWorkFlow);

                New();
                Assert.True(File.Exists(file));
                Assert.Empty(Host().Container.Components.Cast<object>().Where(c => c is BaseActivity));
            });
        }

        [Fact]
        public void Q3_NewWorkflowIsDroppedUnlessSavedAndTheToolboxAddsToIt()
        {
            string saved = Path.Combine(Path.GetTempPath(), "loader_q3.xoml");
            File.Delete(saved);
            Ui.Run(() =>
            {
                Engine.RunDesigner();
                New();
                Assert.True(Designer().NewWorkFlow);
                Assert.Equal("Workflow1", Workflow().Name);
                Assert.Empty(Workflow().Activities);
                string first = Designer().WorkflowFile;
                Assert.True(File.Exists(first));

                // a second new workflow: the first one's file goes, the toolbox adds to the one now open
                New();
                Assert.False(File.Exists(first));
                TabPage activities = (TabPage)Dialog().Controls.Find("pgeActivities", true)[0];
                ((TabControl)activities.Parent).SelectedTab = activities;
                ListView toolbox = (ListView)activities.Controls[0];
                Assert.Equal(4, toolbox.Items.Count);
                Assert.Equal(4, toolbox.SmallImageList.Images.Count);
                toolbox.SelectedIndices.Clear();
                toolbox.Items[3].Selected = true;
                toolbox.GetType().GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(toolbox, new object[] { EventArgs.Empty });
                Assert.IsType<ClickActivity>(Workflow().Activities.Single());

                // saved under a name, it is no longer new, and unloading keeps the file
                Designer().Save(saved);
                Assert.False(Designer().NewWorkFlow);
                New();
                Assert.Contains("clickActivity1", File.ReadAllText(saved));
            });
        }

        [Fact]
        public void RunCompilesWhatTheEditorSetWithoutAComponentChange()
        {
            string file = Xoml("loader_run", "<ns0:SnapshotActivity x:Name=\"edited\" FormName=\"LoaderForm\" Delay=\"0\"" +
                " FormType=\"System.Windows.Forms.Form, System.Windows.Forms\" Condition=\"false\" />");
            Ui.Run(() =>
            {
                Form form = new Form { Name = "LoaderForm", Text = "L", ShowInTaskbar = false };
                form.Show();
                try
                {
                    Engine.RunDesigner(file);
                    ((SnapshotActivity)Workflow().Activities[0]).Condition = "this.Text == \"L\"";
                    Dialog().RunWorkflow();
                    ListView log = (ListView)Dialog().Controls.Find("lstLogs", true)[0];
                    Assert.True(Ui.WaitFor(() => log.Items.Cast<ListViewItem>().Any(i => i.SubItems.Count > 1 && i.SubItems[1].Text == "Workflow" && i.ImageIndex >= 0)));
                    Assert.Contains(log.Items.Cast<ListViewItem>(), i => i.SubItems[1].Text == "edited" && i.ImageIndex == 2);
                }
                finally
                {
                    form.Close();
                }
            });
        }
    }
}
