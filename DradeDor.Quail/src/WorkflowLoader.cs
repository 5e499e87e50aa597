/*
 * Loads a workflow from its XOML file onto a design surface and writes it back. Loading puts the
 * root activity and every descendant into the designer host and offers a HostTypeProvider as the
 * surface's ITypeProvider. Flush writes the workflow to a temporary .xoml file, which Save reads
 * and the compiler builds; FlushPermanent writes it to the workflow file itself.
 */
using System;
using System.CodeDom;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.Xml;

using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Design;
using System.Workflow.ComponentModel.Serialization;

namespace DradeDor.Quail
{
    internal class WorkflowLoader : WorkflowDesignerLoader
    {
        #region Fields

        string workflowFile;
        string tempFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".xoml");
        bool newWorkflow;
        CodeCompileUnit xamlCodeCompileUnit;

        #endregion

        #region Properties

        /// <summary>
        /// The file loaded and saved. A workflow given a file is no longer a new one, so
        /// WorkflowDesignerControl.UnloadWorkflow keeps the file.
        /// </summary>
        public string WorkflowFile
        {
            get { return workflowFile; }
            set
            {
                workflowFile = value;
                newWorkflow = false;
            }
        }

        /// <summary>
        /// The temporary .xoml file that Flush writes.
        /// </summary>
        public string TempFile
        {
            get { return tempFile; }
        }

        /// <summary>
        /// Set for a workflow created from scratch, whose file is deleted when it is unloaded.
        /// </summary>
        public bool NewWorkflow
        {
            get { return newWorkflow; }
            set { newWorkflow = value; }
        }

        public CodeCompileUnit XamlCodeCompileUnit
        {
            get { return xamlCodeCompileUnit; }
            set { xamlCodeCompileUnit = value; }
        }

        #endregion

        #region Methods

        protected override void PerformLoad(IDesignerSerializationManager serializationManager)
        {
            LoaderHost.AddService(typeof(ITypeProvider), new HostTypeProvider(LoaderHost));
            AddToHost(Helpers.GetRootActivity(workflowFile));
        }

        void AddToHost(Activity activity)
        {
            LoaderHost.Container.Add(activity, activity.Name);
            if (activity is CompositeActivity)
                foreach (Activity child in ((CompositeActivity)activity).Activities)
                    AddToHost(child);
        }

        /// <summary>
        /// The activity editor sets a step's Rule, FormName and FormType without a component
        /// change, so every flush writes, modified or not.
        /// </summary>
        public override void Flush()
        {
            Modified = true;
            base.Flush();
        }

        protected override void PerformFlush(IDesignerSerializationManager serializationManager)
        {
            Write(tempFile);
        }

        public void FlushPermanent()
        {
            Write(workflowFile);
        }

        void Write(string file)
        {
            using (XmlWriter writer = XmlWriter.Create(file))
                new WorkflowMarkupSerializer().Serialize(writer, LoaderHost.RootComponent);
        }

        /// <summary>
        /// Removes the activity and all its descendants from the host.
        /// </summary>
        public static void DestroyObjectGraphFromDesignerHost(IDesignerHost designerHost, Activity activity)
        {
            if (activity is CompositeActivity)
                foreach (Activity child in ((CompositeActivity)activity).Activities)
                    DestroyObjectGraphFromDesignerHost(designerHost, child);
            designerHost.Container.Remove(activity);
        }

        #endregion
    }
}
