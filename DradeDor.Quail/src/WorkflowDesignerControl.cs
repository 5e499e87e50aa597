/*
 * Hosts a Windows Workflow Foundation designer. A workflow markup file is loaded into a
 * DesignSurface through WorkflowLoader, the resulting WorkflowView is placed in the left splitter
 * pane, and a toolbox, property grid and activity editor sit in tabs on the right. Selection
 * changes on the designer decide which tab and editor are shown, and the parent SnapshowsFlowDlg
 * is kept informed. Each save rebuilds a CodeDom compile unit from the markup and re-registers it
 * with the HostTypeProvider, updating nameSpace and typeName. CompileWorkflow saves, compiles the
 * temporary markup file with any companion code and rules files, and runs the result in a
 * WorkflowRuntime that reports outcomes to the console.
 */
using System;
using System.Collections;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

using System.Workflow.Activities;
using System.Workflow.Activities.Rules;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.Runtime;

namespace DradeDor.Quail
{
    #region Class WorkflowDesignerControl

    /// <summary>
    /// Acts as its own ISite so the property grid can be sited on it before any workflow exists.
    /// GetService forwards to the current view, so services are unavailable until a workflow has
    /// loaded.
    /// </summary>
    public class WorkflowDesignerControl : UserControl, System.ComponentModel.ISite, IServiceProvider
    {
        #region Data Members

        /// <summary>
        /// workflowView and designSurface are set together by LoadWorkflow and cleared by
        /// UnloadWorkflow. The loader is replaced on each successful load.
        /// </summary>
        WorkflowView workflowView;
        DesignSurface designSurface;
        WorkflowLoader loader;

        /// <summary>
        /// One runtime for the life of the control. Every compiled workflow instance runs in it,
        /// and its completion events print to the console.
        /// </summary>
        WorkflowRuntime workflowRuntime;

        /// <summary>
        /// Passed by ref to Helpers.GenerateCodeFromXomlDocument on each load and save, so that
        /// call may overwrite them. ExecuteWorkFlow and the rules resource name both read them.
        /// </summary>
        private string typeName;
        private string nameSpace;

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.SplitContainer workflowViewSplitter;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage pgeProperties;
        private System.Windows.Forms.PropertyGrid propertyGrid;
        private System.Windows.Forms.TabPage pgeActivities;
        private System.Windows.Forms.TabPage tabQuailActivity;
        private BaseActivityEditor activityEditor;
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Constructors

        public WorkflowDesignerControl()
        {
            InitializeComponent();

            //
            // Setup the toolbox.
            //
            ToolboxService tbSvc = new ToolboxService(this);
            this.pgeActivities.Controls.Add(tbSvc);
            tbSvc.Dock = DockStyle.Fill;
            tbSvc.BackColor = this.BackColor;

            WorkflowTheme.CurrentTheme.ReadOnly = true;

            //
            // Setup the property browser
            //
            propertyGrid.BackColor = this.BackColor;
            // A temporary site. LoadWorkflow replaces it with the root component's site once a
            // workflow is loaded.
            propertyGrid.Site = this;

            this.workflowRuntime = new WorkflowRuntime();

            this.workflowRuntime.WorkflowTerminated += new EventHandler<WorkflowTerminatedEventArgs>(workflowRuntime_WorkflowTerminated);
            this.workflowRuntime.WorkflowCompleted += new EventHandler<WorkflowCompletedEventArgs>(workflowRuntime_WorkflowCompleted);

            //Loads all the tracking we will send to the console
            this.workflowRuntime.AddService(new ConsoleTrackingService());
        }

        /// <summary>
        /// Writes only to the console. The Terminated handler below does the same with the failure
        /// text.
        /// </summary>
        void workflowRuntime_WorkflowCompleted(object sender, WorkflowCompletedEventArgs e)
        {
            Console.WriteLine(StringResources.ActivityName("Workflow"));
            Console.WriteLine(StringResources.Passed);
        }

        void workflowRuntime_WorkflowTerminated(object sender, WorkflowTerminatedEventArgs e)
        {
            Console.WriteLine(StringResources.ActivityName("Workflow"));
            Console.WriteLine(StringResources.Failed);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// NameSpace
        /// </summary>
        public string NameSpace
        {
            get
            {
                return nameSpace;
            }
            set
            {
                nameSpace = value;
            }
        }

        /// <summary>
        /// TypeName
        /// </summary>
        public string TypeName
        {
            get
            {
                return typeName;
            }
            set
            {
                typeName = value;
            }
        }

        /// <summary>
        /// Get the workflow file
        /// </summary>
        public string WorkflowFile
        {
            // The path is read before Flush, so it is still returned if flushing fails. Any
            // exception is swallowed, and an empty string means there is no loader or the read
            // failed.
            get
            {

                string workflowFile = string.Empty;
                if (null != this.loader)
                {
                    try
                    {
                        workflowFile = loader.WorkflowFile;
                        loader.Flush();
                    }
                    catch
                    {
                    }
                }
                return workflowFile;
            }
            set
            {
                // load the workflow file
                try
                {
                    // Null, empty or nonexistent paths are ignored and load errors are swallowed.
                    // Because LoadWorkflow unloads the old workflow only after the new one is
                    // ready, a failed set leaves the current workflow in place.
                    if (!string.IsNullOrEmpty(value) &&
                        File.Exists(value))
                    {
                        this.LoadWorkflow(value);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// WorkflowView
        /// </summary>
        public WorkflowView WorkflowView
        {
            get
            {
                return this.workflowView;
            }
        }
        /// <summary>
        /// Whether is a workflow creating right now
        /// </summary>
        public bool NewWorkFlow
        {
            // With no loader yet, the control reports a new workflow, and setting the value does
            // nothing.
            get
            {
                if (null != this.loader)
                {
                    return this.loader.NewWorkflow;
                }
                return true;
            }
            set
            {
                if (null != this.loader)
                {
                    loader.NewWorkflow = value;
                }
            }
        }
        #endregion

        #region Publics Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                UnloadWorkflow();
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region IServiceProvider Members

        /// <summary>
        /// Hides Control.GetService and implements IServiceProvider. Every lookup in this class
        /// goes through the current designer view, so it returns null before the first successful
        /// load.
        /// </summary>
        public new object GetService(Type serviceType)
        {
            return (workflowView != null) ?
                ((IServiceProvider)workflowView).GetService(serviceType) : null;
        }

        #endregion

        /// <summary>
        /// Create a brand new workflow
        /// </summary>
        public void CreateNewWorkflow()
        {
            SequentialWorkflowActivity activity = new SequentialWorkflowActivity();
            activity.Name = "Workflow1";
            // Sets the x:Class so the serialized markup names a class that code generation and
            // compilation can produce.
            activity.SetValue(WorkflowMarkupSerializer.XClassProperty, "DradeDor.Quail.Workflow1");

            // A fresh GUID name in the temp folder keeps repeated calls from overwriting each
            // other's files.
            string workflowFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".xml");
            using (XmlWriter writer = XmlWriter.Create(workflowFile))
            {
                WorkflowMarkupSerializer serializer = new WorkflowMarkupSerializer();
                serializer.Serialize(writer, activity);
            }

            this.LoadWorkflow(workflowFile);
            // mark as new created
            if (null != this.loader)
            {
                // Set after loading because the loader only exists after a successful load. The
                // flag makes UnloadWorkflow delete this temporary file when the workflow is
                // replaced.
                loader.NewWorkflow = true;
            }
        }

        /// <summary>
        /// When new selection set is created, 
        /// update the PropertyGrid with the selected objects
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            // The first selected object that is the root SequentialWorkflowActivity or a
            // BaseActivity decides the view. The root clears the grid and hides the editor, while
            // a BaseActivity fills the editor and grid and switches to its tab. If neither is
            // selected, all selected components go to the Properties tab.
            ISelectionService selectionService = GetService(typeof(ISelectionService)) as ISelectionService;
            if (selectionService != null)
            {
                // Freezes repainting of this window during the changes. The finally block unlocks
                // it with IntPtr.Zero even if an exception is thrown.
                NativeMethods.LockWindowUpdate(this.Handle);
                try
                {
                    foreach (object obj in selectionService.GetSelectedComponents())
                    {
                        if (obj is SequentialWorkflowActivity)
                        {
                            this.propertyGrid.SelectedObjects = null;
                            activityEditor.Activity = null;
                            activityEditor.Visible = false;

                            if (this.ParentForm is SnapshowsFlowDlg)
                            {
                                (this.ParentForm as SnapshowsFlowDlg).SelectActivity(null);
                                (this.ParentForm as SnapshowsFlowDlg).SetControlsState();
                            }

                            // Returning from inside the try still runs the finally block. It also
                            // skips the notification at the end, because the parent was already
                            // told here.
                            return;
                        }
                        else if (obj is BaseActivity)
                        {
                            activityEditor.Activity = obj as BaseActivity;
                            activityEditor.Visible = true;

                            this.propertyGrid.SelectedObject = obj;
                            this.tabControl.SelectedTab = this.tabQuailActivity;
                            this.workflowView.Validate();

                            if (this.ParentForm is SnapshowsFlowDlg)
                            {
                                (this.ParentForm as SnapshowsFlowDlg).SelectActivity(obj as BaseActivity);
                                (this.ParentForm as SnapshowsFlowDlg).SetControlsState();
                            }

                            return;
                        }
                    }

                    activityEditor.Activity = null;
                    activityEditor.Visible = false;

                    this.propertyGrid.SelectedObjects = new ArrayList(selectionService.GetSelectedComponents()).ToArray();
                    this.tabControl.SelectedTab = this.pgeProperties;
                }
                finally
                {
                    //
                    // Unlock window.  
                    //
                    NativeMethods.LockWindowUpdate(IntPtr.Zero);
                }
            }

            // Reached when there is no selection service, or after the fallback branch, telling
            // the parent that no activity is selected.
            if (this.ParentForm is SnapshowsFlowDlg)
            {
                (this.ParentForm as SnapshowsFlowDlg).SelectActivity(null);
                (this.ParentForm as SnapshowsFlowDlg).SetControlsState();
            }
        }

        public void InvokeStandardCommand(CommandID cmd)
        {
            IMenuCommandService menuCommandService = (IMenuCommandService)this.GetService(typeof(IMenuCommandService));
            // Invokes the command only when the service exists and reports the command as enabled.
            if ((menuCommandService != null) && (menuCommandService.FindCommand(cmd).Enabled))
            {
                menuCommandService.GlobalInvoke(cmd);
            }
        }

        /// <summary>
        /// Returns null when no workflow is loaded, because no menu command service is available
        /// then.
        /// </summary>
        public MenuCommand GetCommand(CommandID cmd)
        {
            IMenuCommandService menuCommandService = (IMenuCommandService)this.GetService(typeof(IMenuCommandService));
            if (menuCommandService != null)
                return menuCommandService.FindCommand(cmd);
            else
                return null;
        }

        /// <summary>
        /// A non-empty path retargets the loader before FlushPermanent writes the file. The compile
        /// unit is then regenerated from that path, or from the loader's current file, and the old
        /// unit is removed before the new one is added. This keeps a single unit for this workflow
        /// in the type provider.
        /// </summary>
        public void Save(string filePath)
        {
            if (null != this.loader)
            {
                if (!string.IsNullOrEmpty(filePath))
                {
                    this.loader.WorkflowFile = filePath;
                }
                loader.FlushPermanent();
            }
            HostTypeProvider typeProvider = (HostTypeProvider)this.GetService(typeof(ITypeProvider));
            typeProvider.RemoveCodeCompileUnit(loader.XamlCodeCompileUnit);
            loader.XamlCodeCompileUnit = new System.CodeDom.CodeCompileUnit();
            loader.XamlCodeCompileUnit.Namespaces.Add(Helpers.GenerateCodeFromXomlDocument(Helpers.GetRootActivity(!string.IsNullOrEmpty(filePath) ? filePath : this.loader.WorkflowFile), this, ref this.nameSpace, ref this.typeName));
            typeProvider.AddCodeCompileUnit(loader.XamlCodeCompileUnit);
        }
        /// <summary>
        /// Like Save(path), but it flushes to the loader's temporary file and generates code from
        /// that file. It runs before every compile and whenever the property grid is entered.
        /// </summary>
        public void Save()
        {
            loader.Flush();

            HostTypeProvider typeProvider = (HostTypeProvider)this.GetService(typeof(ITypeProvider));
            typeProvider.RemoveCodeCompileUnit(loader.XamlCodeCompileUnit);
            loader.XamlCodeCompileUnit = new System.CodeDom.CodeCompileUnit();
            loader.XamlCodeCompileUnit.Namespaces.Add(Helpers.GenerateCodeFromXomlDocument(Helpers.GetRootActivity(this.loader.TempFile), this, ref this.nameSpace, ref this.typeName));
            typeProvider.AddCodeCompileUnit(loader.XamlCodeCompileUnit);
        }

        public void CompileWorkflow()
        {
            Console.WriteLine(StringResources.ActivityName("Quail"));
            Console.WriteLine(StringResources.ActivityInfo("Compile Workflow"));

            // save workflow
            Save();

            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            try
            {
                // do the compiler action

                WorkflowCompiler compiler = new WorkflowCompiler();
                WorkflowCompilerParameters parameters = new WorkflowCompilerParameters();

                // build source code collection files.
                string codeFile = Path.Combine(Path.GetDirectoryName(loader.TempFile), Path.GetFileNameWithoutExtension(loader.TempFile) + ".cs");
                string ruleFile = Path.Combine(Path.GetDirectoryName(loader.TempFile), Path.GetFileNameWithoutExtension(loader.TempFile) + ".rules");

                // workflow
                ArrayList sourceCodeCollection = new ArrayList();
                sourceCodeCollection.Add(loader.TempFile);
                // workflow code if any 
                if (File.Exists(codeFile))
                    sourceCodeCollection.Add(codeFile);


                // rules file if any
                if (File.Exists(ruleFile))
                {
                    // The rules file is embedded as a resource named after the workflow type. For
                    // example, namespace DradeDor.Quail and type Workflow1 give
                    // "DradeDor.Quail.Workflow1.rules".
                    string ruleResource = "/resource:\"" + ruleFile + "\"," + this.NameSpace + "." + this.TypeName + ".rules";
                    parameters.CompilerOptions += ruleResource;
                }

                // Common References 
                parameters.ReferencedAssemblies.Add("System.Windows.Forms.dll");
                // References the Quail assembly in the application folder so that activity types
                // defined there resolve during compilation.
                parameters.ReferencedAssemblies.Add(Path.Combine(Application.StartupPath, "DradeDor.Quail.dll"));

                // create file list
                object[] files = sourceCodeCollection.ToArray();
                string[] strFiles = new string[files.Length];
                Array.Copy(files, 0, strFiles, 0, files.Length);

                // A new GUID per compile gives each output assembly a distinct name. The relative
                // name places it in the current directory.
                parameters.OutputAssembly = "CustomWorkflow" + Guid.NewGuid().ToString() + ".dll";

                WorkflowCompilerResults results = compiler.Compile(parameters, strFiles);

                // list results of compilation
                foreach (CompilerError err in results.Errors)
                {
                    bool selected = false;
                    // For workflow errors, the first string in UserData is printed as the activity
                    // name, followed by the error in the activity format. Other errors print their
                    // raw text.
                    if (err is WorkflowCompilerError)
                    {
                        if ((err as WorkflowCompilerError).UserData != null && (err as WorkflowCompilerError).UserData.Count > 0)
                        {
                            foreach (object o in (err as WorkflowCompilerError).UserData.Values)
                            {
                                if (o is string)
                                {
                                    Console.WriteLine(StringResources.ActivityName(o as string));
                                    selected = true;
                                    break;
                                }
                            }
                        }
                    }

                    if (selected)
                    {
                        Console.WriteLine(StringResources.ExceptionStatus);
                        Console.WriteLine(StringResources.ActivityInfo(err.ErrorText));
                    }
                    else
                    {
                        Console.WriteLine(err.ErrorText);
                    }
                }

                // Errors also holds warnings (CompilerError.IsWarning), so any entry at all stops
                // the workflow from running.
                if (results.Errors.Count > 0)
                {
                    Console.WriteLine("Workflow Compilation Failed.");
                }
                else
                {
                    ExecuteWorkFlow(results.CompiledAssembly);
                }
            }
            finally
            {
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }
        
        private void propertyGrid_GotFocus(object sender, EventArgs e)
        {
            // Entering the grid triggers Save, so canvas edits reach the temp file and the type
            // provider before properties are edited.
            this.Save();
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Executes a workflow assembly
        /// </summary>
        /// <param name="assembly">The workflow assembly</param>
        internal void ExecuteWorkFlow(Assembly assembly)
        {
            try
            {
                // Resets the static BaseActivity.RunningId before each run.
                BaseActivity.RunningId = Guid.Empty;
                // The type name is NameSpace.TypeName, or just TypeName when the namespace is
                // empty. The true argument makes GetType throw if the type is missing. Start
                // returns at once, and the outcome arrives through the Completed and Terminated
                // handlers.
                WorkflowInstance instance = this.workflowRuntime.CreateWorkflow(assembly.GetType((string.IsNullOrEmpty(this.NameSpace) ? "" : this.NameSpace + ".") + this.TypeName, true));
                instance.Start();
            }
            catch (WorkflowValidationFailedException ex)
            {
                // Only validation failures are caught and printed here. Other exceptions propagate
                // to the caller.
                foreach (ValidationError verror in ex.Errors)
                {
                    Console.WriteLine(verror.ToString());
                }
            }
        }
        /// <summary>
        /// Load the workflow file
        /// </summary>
        /// <param name="workflowFile"></param>
        /// <returns></returns>
        public bool LoadWorkflow(string workflowFile)
        {
            // The new surface and loader are built first and swapped in only if a root designer is
            // found. Otherwise the current workflow stays loaded and false is returned.
            bool loaded = false;

            this.SuspendLayout();        // suspend drawing until everything has been loaded

            DesignSurface surface = new DesignSurface();
            WorkflowLoader surfaceLoader = new WorkflowLoader();
            surfaceLoader.WorkflowFile = workflowFile;
            surface.BeginLoad(surfaceLoader);

            IDesignerHost host = surface.GetService(typeof(IDesignerHost)) as IDesignerHost;
            if (null != host && null != host.RootComponent)
            {
                IRootDesigner designer = host.GetDesigner(host.RootComponent) as IRootDesigner;
                if (null != designer)
                {
                    // Must run before workflowView is reassigned, because UnloadWorkflow finds the
                    // old host and selection service through GetService, which uses the current
                    // view.
                    this.UnloadWorkflow();

                    this.designSurface = surface;
                    this.loader = surfaceLoader;

                    this.workflowView = designer.GetView(ViewTechnology.Default) as WorkflowView;

                    #region Initialize the WorkflowView
                    this.workflowViewSplitter.Panel1.Controls.Add(this.workflowView);
                    this.workflowView.Dock = DockStyle.Fill;
                    this.workflowView.TabIndex = 1;
                    this.workflowView.TabStop = true;

                    this.workflowView.HScrollBar.TabStop = false;
                    this.workflowView.VScrollBar.TabStop = false;

                    this.workflowView.Focus();
                    #endregion

                    #region Initialize the PropertyBrowser
                    // Gives the grid the root component's site so its editors reach the designer's
                    // services.
                    this.propertyGrid.Site = host.RootComponent.Site;

                    #endregion

                    #region Register events on the designersurface service

                    // Resolves through the view assigned just above, so the handler attaches to
                    // the new surface.
                    ISelectionService ss = GetService(typeof(ISelectionService)) as ISelectionService;
                    if (ss != null)
                    {
                        ss.SelectionChanged += new EventHandler(OnSelectionChanged);
                    }

                    #endregion

                    loaded = true;
                }
            }

            this.ResumeLayout(true);    // resume, force a layout

            // add workflow code file
            if (loaded)
            {
                HostTypeProvider typeProvider = (HostTypeProvider)this.GetService(typeof(ITypeProvider));
                // Need to specify namespaces to create strongly typed reference to workflow.
                this.loader.XamlCodeCompileUnit = new System.CodeDom.CodeCompileUnit();
                // Reading WorkflowFile also flushes the loader, so code is generated from the
                // freshly written markup.
                this.loader.XamlCodeCompileUnit.Namespaces.Add(Helpers.GenerateCodeFromXomlDocument(Helpers.GetRootActivity(this.WorkflowFile), this, ref this.nameSpace, ref this.typeName));
                typeProvider.AddCodeCompileUnit(loader.XamlCodeCompileUnit);
            }

            if (this.ParentForm is SnapshowsFlowDlg)
            {
                (this.ParentForm as SnapshowsFlowDlg).SetControlsState();
            }
            // return if loaded
            return loaded;
        }

        /// <summary>
        /// Unload the workflow
        /// </summary>
        private void UnloadWorkflow()
        {
            // dispose the host
            IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
            // Tears down the activity graph only when the host still holds components.
            if (host != null && host.Container.Components.Count > 0)
                WorkflowLoader.DestroyObjectGraphFromDesignerHost(host, host.RootComponent as Activity);

            // Unhook from the global designer events
            ISelectionService ss = GetService(typeof(ISelectionService)) as ISelectionService;
            // Removing a new delegate instance works because delegates compare equal by target and
            // method.
            if (ss != null)
                ss.SelectionChanged -= new EventHandler(OnSelectionChanged);

            // dispose the surface
            if (this.designSurface != null)
            {
                this.designSurface.Dispose();
                this.designSurface = null;
            }

            // dispose the view
            if (this.workflowView != null)
            {
                this.Controls.Remove(this.workflowView);    // remove the view
                // Disposing a control also detaches it from the container that holds it.
                this.workflowView.Dispose();
                this.workflowView = null;
            }

            if (null != this.loader)
            {
                // Only workflows marked new, such as those from CreateNewWorkflow, have their file
                // deleted. Files opened by the user are kept, and delete errors are ignored.
                if (this.loader.NewWorkflow)
                {
                    try
                    {
                        File.Delete(this.loader.WorkflowFile);
                    }
                    catch
                    {
                    }
                }
            }

        }

        #endregion

        #region Protected Overrides

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Every load starts with a blank workflow, so a designer exists before WorkflowFile is
            // ever set.
            this.CreateNewWorkflow();
        }

        private void propertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            if (this.ParentForm is SnapshowsFlowDlg)
            {
                (this.ParentForm as SnapshowsFlowDlg).SetControlsState();
            }
        }

        #region Component Designer generated code
        #region IContainer Members

        /// <summary>
        /// Uses the control's own component container for the ISite contract.
        /// </summary>
        IContainer ISite.Container
        {
            get { return this.Container; }
        }

        #endregion
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.workflowViewSplitter = new System.Windows.Forms.SplitContainer();
            this.tabControl = new TabControl();
            this.tabQuailActivity = new System.Windows.Forms.TabPage();
            this.pgeActivities = new System.Windows.Forms.TabPage();
            this.pgeProperties = new TabPage();
            this.propertyGrid = new PropertyGrid();
            activityEditor = new BaseActivityEditor();

            this.panel1.SuspendLayout();
            this.workflowViewSplitter.Panel2.SuspendLayout();
            this.workflowViewSplitter.SuspendLayout();
            this.tabControl.SuspendLayout();
            tabQuailActivity.SuspendLayout();
            this.pgeProperties.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.workflowViewSplitter);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(785, 439);
            this.panel1.TabIndex = 1;
            this.panel1.TabStop = true;
            // 
            // workflowViewSplitter
            // 
            this.workflowViewSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.workflowViewSplitter.Location = new System.Drawing.Point(0, 0);
            this.workflowViewSplitter.Name = "workflowViewSplitter";
            // 
            // workflowViewSplitter.Panel2
            // 
            this.workflowViewSplitter.Panel2.Controls.Add(this.tabControl);
            this.workflowViewSplitter.Size = new System.Drawing.Size(785, 439);
            this.workflowViewSplitter.SplitterDistance = 325;
            this.workflowViewSplitter.TabIndex = 0;
            this.workflowViewSplitter.Text = "splitContainer1";
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabQuailActivity);
            this.tabControl.Controls.Add(this.pgeActivities);
            this.tabControl.Controls.Add(this.pgeProperties);
            this.tabControl.Dock = DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(456, 439);
            this.tabControl.TabIndex = 0;

            // 
            // quailActivity tabpage
            // 
            tabQuailActivity.Controls.Add(activityEditor);
            tabQuailActivity.Location = new System.Drawing.Point(4, 22);
            tabQuailActivity.Name = "tabQuailActivity";
            tabQuailActivity.Padding = new Padding(3);
            tabQuailActivity.Size = new System.Drawing.Size(448, 413);
            tabQuailActivity.TabIndex = 2;
            tabQuailActivity.Text = "Selected Quail Activity";
            tabQuailActivity.UseVisualStyleBackColor = true;
            // 
            // pgeActivities
            // 
            this.pgeActivities.Location = new System.Drawing.Point(4, 22);
            this.pgeActivities.Name = "pgeActivities";
            this.pgeActivities.Padding = new Padding(3);
            this.pgeActivities.Size = new System.Drawing.Size(448, 413);
            this.pgeActivities.TabIndex = 1;
            this.pgeActivities.Text = "Activities";
            this.pgeActivities.UseVisualStyleBackColor = true;
            // 
            // pgeProperties
            // 
            this.pgeProperties.Controls.Add(this.propertyGrid);
            this.pgeProperties.Location = new System.Drawing.Point(4, 22);
            this.pgeProperties.Name = "pgeProperties";
            this.pgeProperties.Padding = new Padding(3);
            this.pgeProperties.Size = new System.Drawing.Size(448, 413);
            this.pgeProperties.TabIndex = 0;
            this.pgeProperties.Text = "Properties";
            this.pgeProperties.UseVisualStyleBackColor = true;
            // 
            // propertyGrid
            // 
            this.propertyGrid.Dock = DockStyle.Fill;
            this.propertyGrid.Location = new System.Drawing.Point(3, 3);
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.Size = new System.Drawing.Size(442, 407);
            this.propertyGrid.TabIndex = 3;
            this.propertyGrid.Enter += new System.EventHandler(this.propertyGrid_GotFocus);
            this.propertyGrid.PropertyValueChanged += new PropertyValueChangedEventHandler(this.propertyGrid_PropertyValueChanged);
            //
            // activityEditor
            //
            activityEditor.Activity = null;
            activityEditor.Dock = DockStyle.Fill;
            activityEditor.Location = new System.Drawing.Point(3, 3);
            activityEditor.Name = "activityEditor";
            activityEditor.Size = new System.Drawing.Size(442, 407);
            activityEditor.TabIndex = 0;
            // 
            // WorkflowDesignerControl
            // 
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add(this.panel1);
            this.Name = "WorkflowDesignerControl";
            this.Size = new System.Drawing.Size(785, 439);
            this.panel1.ResumeLayout(false);
            this.workflowViewSplitter.Panel2.ResumeLayout(false);
            this.workflowViewSplitter.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            tabQuailActivity.ResumeLayout(false);
            this.pgeProperties.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        
        #endregion
        #endregion

        #region ISite Members

        public IComponent Component
        {
            get { return this; }
        }

        /// <summary>
        /// Hides Control.DesignMode and always reports true, so anything sited on this control sees
        /// a design-time site.
        /// </summary>
        public new bool DesignMode
        {
            get { return true; }
        }

        /// <summary>
        /// The site name is the control's Name, in both directions.
        /// </summary>
        string ISite.Name
        {
            get { return this.Name; }
            set { this.Name = value; }
        }

        #endregion
    }

    #endregion
}
