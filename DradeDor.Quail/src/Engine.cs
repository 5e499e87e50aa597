/*
 * Static entry point for opening the flow designer window from other code. One designer window and
 * one Helper form are kept in static fields and reused until the designer is disposed, so repeated
 * calls bring back the same window. The overloads build on each other: opening a file first makes
 * sure the window exists, and starting a run first opens the file.
 */
namespace DradeDor.Quail
{
    // quail engine library

    using System.Windows.Forms;
    using DradeDor.Quail;

    // Summary:
    //        This is the main class of this library. Use this static class to control SnapshotsFlow form from code
    public static class Engine
    {
        static SnapshowsFlowDlg designer = null;   // to display designer window
        static Helper helper = null;           // to control dialogs owner

        // Summary:
        //        This method shows SnapshotsFlow form as a window.
        public static void RunDesigner()
        {
            if (designer == null || designer.IsDisposed)
            {
                designer = new SnapshowsFlowDlg();
                // A new Helper is made with each new designer; just below, reading its Handle
                // forces its window handle to exist before it is given an owner.
                helper = new Helper();
            }

            // create order between forms, designer dialog is always at the second
            if (!helper.IsHandleCreated)
                helper.Handle.ToString();
            helper.Name = "QuailUtility";    // name is used to always start designer at the second
            helper.Owner = designer;
            if (!designer.Visible)
                designer.Show();
        }

        // Summary:
        //        This method shows SnapshotsFlow form as a window and opens specified file.
        // Parameters:
        //     workflowFile:
        //        Path to file to open
        public static void RunDesigner(string workflowFile)
        {
            RunDesigner(workflowFile, false);
        }

        // Summary:
        //        This method shows SnapshotsFlow form as a window, opens specified file and optionally starts it.
        // Parameters:
        //     workflowFile:
        //        Path to file to open
        //     startExecution:
        //        Determines whether proccessing should start automatically (without manually clicking Start/Restart button)
        public static void RunDesigner(string workflowFile, bool startExecution)
        {
            RunDesigner();
            designer.OpenWorkFlowFile(workflowFile);
            if(startExecution)
                designer.RunWorkflow();
        }
    }
}
