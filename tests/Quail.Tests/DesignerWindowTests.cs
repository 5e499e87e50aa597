// Quail's designer window (SnapshowsFlowDlg) as Engine opens it: Q1, Q13, Q19.
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DradeDor.Quail;
using Xunit;

namespace Quail.Tests
{
    public class DesignerWindowTests
    {
        /// <summary>
        /// Single throws unless exactly one designer window is open, so every call also checks that
        /// RunDesigner has not opened a second one.
        /// </summary>
        static SnapshowsFlowDlg Designer()
        {
            return Application.OpenForms.OfType<SnapshowsFlowDlg>().Single();
        }

        static ListView Log(Form designer)
        {
            // Searches every nested control (the true argument) and takes the first match;
            // indexing the empty result throws if no control is named lstLogs.
            return (ListView)designer.Controls.Find("lstLogs", true)[0];
        }

        [Fact]
        public void Q1_RunDesignerTwiceGivesTheSameWindow()
        {
            Ui.Run(() =>
            {
                Engine.RunDesigner();
                SnapshowsFlowDlg first = Designer();
                // The second call must hand back the very instance from the first; if it opened
                // another window, Designer() would throw before Assert.Same runs.
                Engine.RunDesigner();
                Assert.Same(first, Designer());
                Assert.True(first.Visible);
            });
        }

        [Fact]
        public void Q13_RunDesignerWithStartFillsTheLog()
        {
            string file = Path.Combine(Path.GetTempPath(), "q13_dlg.xoml");
            File.WriteAllText(file,
                "<SequentialWorkflowActivity x:Class=\"DradeDor.Quail.Workflow1\" x:Name=\"Workflow1\"" +
                " xmlns:ns0=\"clr-namespace:DradeDor.Quail;Assembly=DradeDor.Quail\"" +
                " xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\"" +
                " xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/workflow\">" +
                "<ns0:SnapshotActivity x:Name=\"snapshotActivity1\" FormName=\"Q13Form\"" +
                " FormType=\"System.Windows.Forms.Form, System.Windows.Forms\" Condition=\"this.Text == &quot;Q13&quot;\" />" +
                "</SequentialWorkflowActivity>");
            Ui.Run(() =>
            {
                // The form's Name and Text match the FormName and the Condition (this.Text ==
                // "Q13") written into the file above, which is what the step checks.
                Form form = new Form { Name = "Q13Form", Text = "Q13", ShowInTaskbar = false };
                form.Show();
                try
                {
                    // With the file and true, the log is expected to fill without any further
                    // click, so nothing here runs the workflow.
                    Engine.RunDesigner(file, true);
                    ListView log = Log(Designer());
                    Assert.True(log.Visible);
                    // A row counts when its second column names the step and its image index is 2;
                    // WaitFor polls, since the row may not be there yet when RunDesigner returns.
                    Assert.True(Ui.WaitFor(() => log.Items.Cast<ListViewItem>().Any(i =>
                        i.SubItems.Count > 1 && i.SubItems[1].Text == "snapshotActivity1" && i.ImageIndex == 2)));
                }
                finally
                {
                    // Closed in finally so a failed assertion does not leave the form open.
                    form.Close();
                }
            });
        }

        [Fact]
        public void Q19_AboutButtonOpensTheAboutDialog()
        {
            Ui.Run(() =>
            {
                Engine.RunDesigner();
                ToolStrip strip = (ToolStrip)Designer().Controls.Find("toolStrip", true)[0];
                // Set up before the click, which may not return while the dialog is open; text()
                // gives the dialog's text as '|'-joined fields, its title first.
                var text = Ui.CloseNextDialog();
                strip.Items["btnAbout"].PerformClick();
                Assert.StartsWith("About|", text());
            });
        }
    }
}
