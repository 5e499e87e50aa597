/*
 * Quail's main window: a tool strip over the workflow designer and, below it, the run log. The
 * tool strip holds the file and run commands and, while a step is selected, one button per verb of
 * that step's designer. The log is a details list that TextBoxTraceListener fills (sub-items 1-3:
 * step, status, info; image 0 failed, 1 failed but continued, 2 passed); it stays collapsed until
 * EnsureLogVisible shows it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace DradeDor.Quail
{
    /// <summary>
    /// Drives the designer control from the tool strip and mirrors the selected step's designer
    /// verbs as extra tool strip buttons. SelectActivity and SetControlsState both lead into
    /// UpdateSelectedActivity, which builds the verb buttons once per designer and afterwards only
    /// copies each verb's Enabled state to its button. RemoveVerbButtons is the one method that
    /// takes those buttons off the strip. While the designer reports a new workflow, Save goes
    /// through SaveAs, which clears that flag, so later saves call Save(null). A run clears the
    /// log, shows it and points Console at it before compiling.
    /// </summary>
    public class SnapshowsFlowDlg : Form
    {
        #region Data Members

        /// <summary>
        /// The step last passed to SelectActivity; while it is non-null, SetControlsState refreshes
        /// its verb buttons.
        /// </summary>
        private BaseActivity selectedActivity;
        /// <summary>
        /// A separator plus one button per verb, in the order they sit on the tool strip; only
        /// RemoveVerbButtons empties it.
        /// </summary>
        private List<ToolStripItem> verbItems = new List<ToolStripItem>();
        /// <summary>
        /// The designer whose verbs verbItems shows, or null when there are none, which makes the
        /// next UpdateSelectedActivity rebuild the buttons.
        /// </summary>
        private BaseActivityDesigner verbsDesigner;

        #endregion

        #region Constructors

        public SnapshowsFlowDlg()
        {
            // Must run first: it creates imlLogs, which the images below go into.
            InitializeComponent();

            // result images of the log: 0 failed, 1 failed but continued, 2 passed
            this.imlLogs.Images.Add(ResultImage(Color.Red));
            // The order of adding sets each image's index, so red, orange and green must stay in
            // this order.
            this.imlLogs.Images.Add(ResultImage(Color.Orange));
            this.imlLogs.Images.Add(ResultImage(Color.Green));
        }

        static Bitmap ResultImage(Color color)
        {
            // A new 16x16 bitmap starts transparent, so only the circle (inset 2 pixels, 12
            // across) shows, which matches imlLogs' 16x16 ImageSize.
            Bitmap bitmap = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(bitmap))
            using (Brush brush = new SolidBrush(color))
                g.FillEllipse(brush, 2, 2, 12, 12);
            return bitmap;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Loads the workflow file into the designer and shows its name in the title.
        /// </summary>
        public void OpenWorkFlowFile(string workflowFile)
        {
            // The title is set only after loading, so if loading throws, the old name stays.
            this.workflowDesigner.LoadWorkflow(workflowFile);
            this.Text = "Quail - " + Path.GetFileName(workflowFile);
        }

        /// <summary>
        /// Clears and shows the log, sends Console to it and compiles and starts the workflow.
        /// </summary>
        public void RunWorkflow()
        {
            this.lstLogs.Items.Clear();
            EnsureLogVisible();
            // Console is redirected before compiling, so output written once the workflow starts
            // goes to the listener over the log.
            Console.SetOut(new TextBoxTraceListener(this.lstLogs));
            this.workflowDesigner.CompileWorkflow();
        }

        public void EnsureLogVisible()
        {
            if (this.splitContainer.Panel2Collapsed)
            {
                // the log takes the lower quarter of the window when it first shows
                this.splitContainer.Panel2Collapsed = false;
                // For example, a container 675 pixels high gets its splitter at 2025 / 4 = 506,
                // which leaves about 169 pixels for the log.
                this.splitContainer.SplitterDistance = this.splitContainer.Height * 3 / 4;
            }
        }

        /// <summary>
        /// Remembers the selected step; with null its verb buttons go away.
        /// </summary>
        public void SelectActivity(BaseActivity activity)
        {
            // Stored before the null test, so after a clear SetControlsState no longer refreshes
            // any verbs.
            this.selectedActivity = activity;
            if (activity == null)
                RemoveVerbButtons();
            else
                UpdateSelectedActivity(activity);
        }

        /// <summary>
        /// Refreshes the step's designer verbs and shows them as buttons of the tool strip.
        /// </summary>
        public void UpdateSelectedActivity(BaseActivity activity)
        {
            IDesignerHost host = this.workflowDesigner.GetService(typeof(IDesignerHost)) as IDesignerHost;
            // A step whose designer is not a BaseActivityDesigner, or a missing host, gets no verb
            // buttons.
            BaseActivityDesigner designer = (host != null) ? host.GetDesigner(activity) as BaseActivityDesigner : null;
            if (designer == null)
            {
                RemoveVerbButtons();
                return;
            }

            // Refreshing first means each verb's Enabled value is current before it is copied to a
            // button.
            designer.RefreshDesignerVerbs();
            designer.RefreshDesignerActions();

            // the same step's buttons stay (a verb's click may be what called here), only their state changes
            if (designer == this.verbsDesigner)
            {
                // Only the verb buttons hold a DesignerVerb in Tag; the type test skips the
                // separator.
                foreach (ToolStripItem item in this.verbItems)
                    if (item.Tag is DesignerVerb)
                        item.Enabled = (item.Tag as DesignerVerb).Enabled;
                return;
            }

            // The old buttons go first, because RemoveVerbButtons sets verbsDesigner to null,
            // which would undo the assignment below.
            RemoveVerbButtons();
            this.verbsDesigner = designer;
            ToolStripSeparator separator = new ToolStripSeparator();
            this.verbItems.Add(separator);
            foreach (DesignerVerb verb in ((IDesigner)designer).Verbs)
            {
                // When the verb has no image property, the as cast yields null and the button
                // shows only its text.
                ToolStripButton button = new ToolStripButton(verb.Text, verb.Properties["image"] as Image);
                button.Enabled = verb.Enabled;
                button.ToolTipText = verb.Description;
                button.Tag = verb;
                button.Click += new EventHandler(verbButton_Click);
                this.verbItems.Add(button);
            }
            // The verb buttons go after the fixed commands, so the separator divides the two
            // groups.
            this.toolStrip.Items.AddRange(this.verbItems.ToArray());
        }

        /// <summary>
        /// Sets the enabled state of the tool strip commands.
        /// </summary>
        public void SetControlsState()
        {
            MenuCommand delete = this.workflowDesigner.GetCommand(StandardCommands.Delete);
            // Delete is disabled both when the designer returns no Delete command and when that
            // command is disabled.
            this.btnDelete.Enabled = delete != null && delete.Enabled;
            if (this.selectedActivity != null)
                UpdateSelectedActivity(this.selectedActivity);
        }

        #endregion

        #region Private Methods

        private void RemoveVerbButtons()
        {
            foreach (ToolStripItem item in this.verbItems)
            {
                // Each rebuild makes new items, so the removed ones are disposed here.
                this.toolStrip.Items.Remove(item);
                item.Dispose();
            }
            this.verbItems.Clear();
            this.verbsDesigner = null;
        }

        private void SaveAs()
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = "Workflow files (*.xoml)|*.xoml|All files (*.*)|*.*";
                dialog.DefaultExt = "xoml";
                // On cancel, the title and the new-workflow flag stay as they were.
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                this.workflowDesigner.Save(dialog.FileName);
                // Cleared so that the next Save click writes without showing the dialog again.
                this.workflowDesigner.NewWorkFlow = false;
                this.Text = "Quail - " + Path.GetFileName(dialog.FileName);
            }
        }

        #endregion

        #region Event Handlers

        private void btnNew_Click(object sender, EventArgs e)
        {
            this.workflowDesigner.CreateNewWorkflow();
            // A new workflow has no file yet, so the title drops the file name.
            this.Text = "Quail";
        }

        private void btnOpen_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "Workflow files (*.xoml)|*.xoml|All files (*.*)|*.*";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    OpenWorkFlowFile(dialog.FileName);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // A workflow that is still new has no file, so saving asks for a name first.
            if (this.workflowDesigner.NewWorkFlow)
                SaveAs();
            else
                this.workflowDesigner.Save(null);
        }

        private void btnSaveAs_Click(object sender, EventArgs e)
        {
            SaveAs();
        }

        private void btnRun_Click(object sender, EventArgs e)
        {
            RunWorkflow();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            this.workflowDesigner.InvokeStandardCommand(StandardCommands.Delete);
        }

        private void btnAbout_Click(object sender, EventArgs e)
        {
            AboutDialog.ShowAboutDialog();
        }

        /// <summary>
        /// Only verb buttons are wired to this handler, so Tag always holds the verb that
        /// UpdateSelectedActivity stored.
        /// </summary>
        private void verbButton_Click(object sender, EventArgs e)
        {
            ((sender as ToolStripItem).Tag as DesignerVerb).Invoke();
        }

        #endregion

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.btnNew = new System.Windows.Forms.ToolStripButton();
            this.btnOpen = new System.Windows.Forms.ToolStripButton();
            this.btnSave = new System.Windows.Forms.ToolStripButton();
            this.btnSaveAs = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnRun = new System.Windows.Forms.ToolStripButton();
            this.btnDelete = new System.Windows.Forms.ToolStripButton();
            this.btnAbout = new System.Windows.Forms.ToolStripButton();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.workflowDesigner = new DradeDor.Quail.WorkflowDesignerControl();
            this.lstLogs = new System.Windows.Forms.ListView();
            this.colResult = new System.Windows.Forms.ColumnHeader();
            this.colStep = new System.Windows.Forms.ColumnHeader();
            this.colStatus = new System.Windows.Forms.ColumnHeader();
            this.colInfo = new System.Windows.Forms.ColumnHeader();
            this.imlLogs = new System.Windows.Forms.ImageList(this.components);
            this.toolStrip.SuspendLayout();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnNew,
            this.btnOpen,
            this.btnSave,
            this.btnSaveAs,
            this.toolStripSeparator1,
            this.btnRun,
            this.btnDelete,
            this.btnAbout});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(1000, 25);
            this.toolStrip.TabIndex = 0;
            // 
            // btnNew
            // 
            this.btnNew.Name = "btnNew";
            this.btnNew.Text = "New";
            this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
            // 
            // btnOpen
            // 
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Text = "Open";
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // btnSave
            // 
            this.btnSave.Name = "btnSave";
            this.btnSave.Text = "Save";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnSaveAs
            // 
            this.btnSaveAs.Name = "btnSaveAs";
            this.btnSaveAs.Text = "Save As";
            this.btnSaveAs.Click += new System.EventHandler(this.btnSaveAs_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // btnRun
            // 
            this.btnRun.Image = global::DradeDor.Quail.Properties.Resources.run;
            this.btnRun.Name = "btnRun";
            this.btnRun.Text = "Run";
            this.btnRun.Click += new System.EventHandler(this.btnRun_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Enabled = false;
            this.btnDelete.Image = global::DradeDor.Quail.Properties.Resources.clear;
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Text = "Delete";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnAbout
            // 
            this.btnAbout.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.btnAbout.Name = "btnAbout";
            this.btnAbout.Text = "About";
            this.btnAbout.Click += new System.EventHandler(this.btnAbout_Click);
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Location = new System.Drawing.Point(0, 25);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.workflowDesigner);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.lstLogs);
            this.splitContainer.Panel2Collapsed = true;
            this.splitContainer.Size = new System.Drawing.Size(1000, 675);
            this.splitContainer.SplitterDistance = 500;
            this.splitContainer.TabIndex = 1;
            // 
            // workflowDesigner
            // 
            this.workflowDesigner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.workflowDesigner.Location = new System.Drawing.Point(0, 0);
            this.workflowDesigner.Name = "workflowDesigner";
            this.workflowDesigner.Size = new System.Drawing.Size(1000, 500);
            this.workflowDesigner.TabIndex = 0;
            // 
            // lstLogs
            // 
            this.lstLogs.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colResult,
            this.colStep,
            this.colStatus,
            this.colInfo});
            this.lstLogs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstLogs.FullRowSelect = true;
            this.lstLogs.Location = new System.Drawing.Point(0, 0);
            this.lstLogs.Name = "lstLogs";
            this.lstLogs.Size = new System.Drawing.Size(1000, 171);
            this.lstLogs.SmallImageList = this.imlLogs;
            this.lstLogs.TabIndex = 0;
            this.lstLogs.UseCompatibleStateImageBehavior = false;
            this.lstLogs.View = System.Windows.Forms.View.Details;
            // 
            // colResult
            // 
            this.colResult.Text = "";
            this.colResult.Width = 24;
            // 
            // colStep
            // 
            this.colStep.Text = "Step";
            this.colStep.Width = 160;
            // 
            // colStatus
            // 
            this.colStatus.Text = "Status";
            this.colStatus.Width = 120;
            // 
            // colInfo
            // 
            this.colInfo.Text = "Info";
            this.colInfo.Width = 660;
            // 
            // imlLogs
            // 
            this.imlLogs.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imlLogs.ImageSize = new System.Drawing.Size(16, 16);
            // 
            // SnapshowsFlowDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1000, 700);
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.toolStrip);
            this.Name = "SnapshowsFlowDlg";
            this.Text = "Quail";
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Owns imlLogs, so Dispose releases the image list through it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripButton btnNew;
        private System.Windows.Forms.ToolStripButton btnOpen;
        private System.Windows.Forms.ToolStripButton btnSave;
        private System.Windows.Forms.ToolStripButton btnSaveAs;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton btnRun;
        private System.Windows.Forms.ToolStripButton btnDelete;
        private System.Windows.Forms.ToolStripButton btnAbout;
        private System.Windows.Forms.SplitContainer splitContainer;
        private WorkflowDesignerControl workflowDesigner;
        /// <summary>
        /// Unlike the other fields it is internal, so code elsewhere in the assembly can reach the
        /// log list.
        /// </summary>
        internal System.Windows.Forms.ListView lstLogs;
        private System.Windows.Forms.ColumnHeader colResult;
        private System.Windows.Forms.ColumnHeader colStep;
        private System.Windows.Forms.ColumnHeader colStatus;
        private System.Windows.Forms.ColumnHeader colInfo;
        private System.Windows.Forms.ImageList imlLogs;

        #endregion
    }
}
