/*
 * Shows the simple snapshot step with its own icon, a minimum size of 160 by 80 and a computed
 * caption. The caption joins the form name, whether conditions are combined with AND or OR, the
 * condition count and the description.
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
    [ActivityDesignerTheme(typeof(SimpleSnapshotActivityDesignerTheme))]
    public class SimpleSnapshotActivityDesigner : SnapshotActivityDesigner
    {
        protected override void Initialize(Activity activity)
        {
            base.Initialize(activity);
            // Replaces the icon that the parent's Initialize set, so this step shows the simple
            // snapshot image.
            Image = Resources.simplesnapshot;
        }

        public override Size MinimumSize
        {
            get
            {
                return new Size(160, 80);
            }
        }

        public override string Text
        {
            get
            {
                string s = "";
                if (!string.IsNullOrEmpty((Activity as BaseActivity).FormName))
                {
                    s = (Activity as BaseActivity).FormName;
                }
                // With form name "Login", AND combining and 3 conditions, the caption becomes
                // "Login [AND] , 3 cond."; an empty form name gives " [AND] , 3 cond.".
                s = s + ((Activity as SimpleSnapshotActivity).UseAndConcatentation ? " [AND] " : " [OR] ");                
                s += ", " + (Activity as SimpleSnapshotActivity).Conditions.Count + " cond." ;
                // A non-empty description goes on its own line below the summary.
                if (!string.IsNullOrEmpty((Activity as BaseActivity).Description))
                {
                    s += Environment.NewLine + (Activity as BaseActivity).Description;
                }
                return s;
            }

            // Assigned values go to the base Text, but the getter above never reads them and
            // always rebuilds the caption.
            protected set
            {
                base.Text = value;
            }
        }
    }
}
