/*
 * Toolbox entry for the workflow designer that returns a single new ActionActivity as the only
 * created component. The designer host passed in is not consulted.
 */
using System;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using System.Workflow.ComponentModel.Design;
using System.Workflow.Activities;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Serialization;
using System.Security.Permissions;

namespace DradeDor.Quail
{
	/// <summary>
	/// Toolbox items must be serializable because the toolbox stores them in serialized form.
	/// </summary>
	[Serializable]
	public class ActionActivityToolboxItem : ActivityToolboxItem
	{
        [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
        protected override IComponent[] CreateComponentsCore(IDesignerHost host)
        {
            return new IComponent[] { new ActionActivity() };
        }
	}
}
