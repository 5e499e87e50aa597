/*
 * Supplies the toolbox entry for the click step: dropping it onto the designer creates one new
 * ClickActivity with default settings and returns it as the only component.
 */
namespace DradeDor.Quail
{
    using System;
    using System.Workflow.ComponentModel.Design;
    using System.ComponentModel.Design;
    using System.ComponentModel;
    using System.Security.Permissions;

    // overridden toolbox item for creating ClickActivity
    [Serializable] 
    public class ClickActivityToolboxItem : ActivityToolboxItem
    {
        [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
        protected override IComponent[] CreateComponentsCore(IDesignerHost host)
        { // create an object that represents ClickActivity
            return new IComponent[] { new ClickActivity() };
        }
    }
}
