/*
 * A toolbox entry that, when used, creates one new SnapshotActivity and returns it as the only
 * component to add.
 */
using DradeDor.Quail.Properties;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;
using System.Workflow.Runtime;
using System.Security.Permissions;

namespace DradeDor.Quail
{
	public class SnapshotActivityToolboxItem : ActivityToolboxItem
	{
		/// <summary>
		/// The link demand requires the immediate caller to have full trust.
		/// </summary>
		[PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
		protected override IComponent[] CreateComponentsCore(IDesignerHost host)
		{
			return new IComponent[] { new SnapshotActivity() };
		}
	}
}
