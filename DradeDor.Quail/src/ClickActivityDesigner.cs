/*
 * Gives the click step its own look on the workflow design surface: a mouse image, a fixed minimum
 * size of 160 by 60, and an insert verb for click steps in place of the generic insert verb the
 * base designer supplies.
 */
namespace DradeDor.Quail
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Workflow.ComponentModel;
    using System.Workflow.ComponentModel.Design;
    using System.Workflow.Activities;
    using System.Workflow.Activities.Rules;
    using System.Workflow.Activities.Rules.Design;
    using System.Collections.Generic;
    using System.Drawing.Drawing2D;
    using System.Workflow.ComponentModel.Serialization;
    using System.Workflow.ComponentModel.Compiler;
    using System.Drawing.Imaging;

    // overridden designer for designing ClickActivity
    [ActivityDesignerTheme(typeof(ClickActivityDesignerTheme))]
    public class ClickActivityDesigner : BaseActivityDesigner
    {
        protected override void Initialize(Activity activity)
        { // sets image for designed control
            base.Initialize(activity);
            this.Image = Properties.Resources.mouse;
        }

        /// <summary>
        /// The base call fills activityVerbs first, so the generic insert verb can be found by its
        /// text and removed before the click verb is appended; the loop stops right after Remove
        /// because enumerating a collection after changing it would throw.
        /// </summary>
        protected override void AddActivityVerbs()
        {
            base.AddActivityVerbs();
            foreach (ActivityDesignerVerb verb in activityVerbs)
            {
                if (verb.Text == StringResources.InsertVerb)
                {
                    activityVerbs.Remove(verb);
                    break;
                }
            }

            ActivityDesignerVerb newVerb = new ActivityDesignerVerb(
                this,
                DesignerVerbGroup.Actions,
                StringResources.InsertClickVerb,
                new EventHandler(insertVerbHandler),
                new EventHandler(insertStatusVerbHandler)
                );
            newVerb.Description = StringResources.InsertClickVerbDescription;
            // The same mouse image the designer shows is attached to the verb through its property
            // bag.
            newVerb.Properties.Add("image", Properties.Resources.mouse);
            activityVerbs.Add(newVerb);
        }

        public override Size MinimumSize
        {
            get
            {
                return new Size(160, 60);
            }
        }
    }
}
