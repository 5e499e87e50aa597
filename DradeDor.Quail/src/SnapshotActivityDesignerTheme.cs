/*
 * Gives snapshot activity designers a blue gradient background that runs from AliceBlue at the
 * start to LightSkyBlue at the end.
 */
using System.Drawing;

using System.Workflow.ComponentModel.Design;

namespace DradeDor.Quail
{
    internal sealed class SnapshotActivityDesignerTheme : ActivityDesignerTheme
    {
        #region Constructors (1)

        public SnapshotActivityDesignerTheme(WorkflowTheme theme)
            : base(theme)
        {
            this.BackColorStart = Color.AliceBlue;
            this.BackColorEnd = Color.LightSkyBlue;
        }

        #endregion Constructors 
    }
}
