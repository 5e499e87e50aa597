/*
 * Designer for action activities that takes its drawing, layout and verbs from
 * BaseActivityDesigner and applies ActionActivityDesignerTheme.
 */
using System.Workflow.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Workflow.ComponentModel.Design;
using System.Workflow.ComponentModel.Compiler;
using System.Drawing;
using DradeDor.Quail;
using System.Drawing.Design;
namespace DradeDor.Quail
{
    [ActivityDesignerTheme(typeof(ActionActivityDesignerTheme))]
    public class ActionActivityDesigner : BaseActivityDesigner
    {
        public ActionActivityDesigner()
        {
        }

        protected override void
            Initialize(Activity activity)
        {
            base.Initialize(activity);
            // The image is set after base initialisation; BaseActivityDesigner.OnPaint needs a
            // non-null Image to lay out the card.
            this.Image = Properties.Resources.action;
        }
    }
}
