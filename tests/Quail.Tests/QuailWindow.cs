// The parts of Quail's designer window that the tests reach, found as a user would see them, and a XOML file
// written the way the window saves one.
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Workflow.ComponentModel;
using DradeDor.Quail;

namespace Quail.Tests
{
    static class QuailWindow
    {
        public static SnapshowsFlowDlg Dialog()
        {
            // Single throws unless exactly one designer window is open, so a test fails at once if
            // none or two are.
            return Application.OpenForms.OfType<SnapshowsFlowDlg>().Single();
        }

        public static WorkflowDesignerControl Designer()
        {
            // Controls.Find with true searches all nested controls by name.
            return (WorkflowDesignerControl)Dialog().Controls.Find("workflowDesigner", true)[0];
        }

        public static IDesignerHost Host()
        {
            return (IDesignerHost)Designer().GetService(typeof(IDesignerHost));
        }

        public static CompositeActivity Workflow()
        {
            // The host's root component is the workflow whose Activities are the steps.
            return (CompositeActivity)Host().RootComponent;
        }

        public static string Xoml(string name, string steps)
        {
            string file = Path.Combine(Path.GetTempPath(), name + ".xoml");
            // The steps go inside a sequential workflow named Workflow1, and the ns0 prefix maps
            // to the DradeDor.Quail assembly, so each step element must use it; a file of the same
            // name is overwritten.
            File.WriteAllText(file,
                "<SequentialWorkflowActivity x:Class=\"DradeDor.Quail.Workflow1\" x:Name=\"Workflow1\"" +
                " xmlns:ns0=\"clr-namespace:DradeDor.Quail;Assembly=DradeDor.Quail\"" +
                " xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\"" +
                " xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/workflow\">" + steps + "</SequentialWorkflowActivity>");
            return file;
        }
    }
}
