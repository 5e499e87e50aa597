/*
 * Toolbox entry for the workflow designer that creates exactly one new SimpleSnapshotActivity each
 * time it is used and returns it to the designer. The host argument is not used.
 */
using System;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Workflow.ComponentModel.Design;
using System.Workflow.Activities;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Serialization;
using System.Security.Permissions;

namespace DradeDor.Quail
{
    [Serializable]
    public class SimpleSnapshotActivityToolboxItem : ActivityToolboxItem
    {
        /// <summary>
        /// The full-trust link demand is checked against the immediate caller of this override.
        /// </summary>
        [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
        protected override IComponent[] CreateComponentsCore(IDesignerHost host)
        {
            return new IComponent[] { new SimpleSnapshotActivity() };
        }
    }
}
