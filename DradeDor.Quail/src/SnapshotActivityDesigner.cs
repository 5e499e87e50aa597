/*
 * Gives the snapshot step its designer look: the snapshot icon and an Actions menu verb that
 * completes a snapshot. The verb has two handlers. Its status handler enables it only when
 * BaseActivity.Editor exists and reports that a snapshot can be made. Invoking the verb asks that
 * editor to create the snapshot.
 */
using DradeDor.Quail.Properties;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;
using System.Workflow.Runtime;
using System.Security.Permissions;

namespace DradeDor.Quail
{
    [ActivityDesignerTheme(typeof(SnapshotActivityDesignerTheme))]
    public class SnapshotActivityDesigner : BaseActivityDesigner
    {
        public SnapshotActivityDesigner()
        {
        }

        protected override void Initialize(Activity activity)
        {
            base.Initialize(activity);
            Image = Resources.snapshot;
        }

        protected override void AddActivityVerbs()
        {
            base.AddActivityVerbs();
            // The second handler is the status handler, which the designer calls to update the
            // verb's Enabled state.
            ActivityDesignerVerb verb = new ActivityDesignerVerb(this, DesignerVerbGroup.Actions, StringResources.CompleteSnapshot, new EventHandler(completeSnapshotVerbHandler),new EventHandler(completeStatusSnapshotVerbHandler));
            verb.Description = StringResources.CompleteSnapshotDescription;
            // Stores the same snapshot icon under the "image" key of the verb's properties.
            verb.Properties.Add("image", Resources.snapshot);
            activityVerbs.Add(verb);
        }

        private void completeSnapshotVerbHandler(object sender, EventArgs e)
        {
            BaseActivity.Editor.createSnaphot();
        }

        /// <summary>
        /// Checks Editor for null before calling canMakeSnapshot, so with no editor the verb is
        /// disabled instead of throwing.
        /// </summary>
        private void completeStatusSnapshotVerbHandler(object sender, EventArgs e)
        {
            (sender as ActivityDesignerVerb).Enabled = BaseActivity.Editor != null && BaseActivity.Editor.canMakeSnapshot();
        }
    }
}
