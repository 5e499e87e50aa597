/*
 * Designer theme for click steps that fills the activity shape with a gradient from FloralWhite to
 * Gray.
 */
using System.Windows.Forms;
using System.Workflow.ComponentModel.Design;
using System.Drawing;

namespace DradeDor.Quail
{
	internal sealed class ClickActivityDesignerTheme : ActivityDesignerTheme
	{
		public ClickActivityDesignerTheme(WorkflowTheme theme) : base(theme)
		{
			this.BackColorStart = Color.FloralWhite;
			this.BackColorEnd = Color.Gray;
		}
	}
}
