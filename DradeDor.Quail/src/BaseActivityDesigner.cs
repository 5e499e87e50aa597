/*
 * Draws workflow activities as fixed-size cards and links a set of context verbs to each
 * activity's Editor. OnPaint works out every position from Bounds and the Image size. The image
 * sits top left with the activity name beside it, a divider line runs below the image, and Text
 * (FormName plus Description) goes underneath. The verbs are built in the constructor and appended
 * to the base verbs whenever Verbs is read. Their status handlers enable a verb only while an
 * Editor exists and agrees. The run verb stores this activity's Id as BreakPointId and asks the
 * parent SnapshowsFlowDlg to run the workflow, and Glyphs marks the activity whose Id equals
 * RunningId.
 */
using System;
using System.Collections.Generic;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Text;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Workflow.ComponentModel.Compiler;
using System.Reflection;
namespace DradeDor.Quail
{
    [ActivityDesignerTheme(typeof(SnapshotActivityDesignerTheme))]
    public class BaseActivityDesigner : ActivityDesigner
    {
        /// <summary>
        /// Holds the verbs built by AddActivityVerbs so that Verbs can merge them with the base set
        /// on each read.
        /// </summary>
        protected ActivityDesignerVerbCollection activityVerbs = new ActivityDesignerVerbCollection();
        public BaseActivityDesigner()
        {
            // AddActivityVerbs is virtual and is called from this constructor, so an override runs
            // before a derived class's constructor body.
            this.AddActivityVerbs();
        }

        #region properties

        /// <summary>
        /// Null when the designed activity is not a BaseActivity, because of the as cast; the verb
        /// handlers and Glyphs expect a value.
        /// </summary>
        public BaseActivity BaseActivity
        {
            get
            {
                return this.Activity as BaseActivity;
            }
        }
        /// <summary>
        /// Combines FormName and Description on separate lines, skipping either when it is empty;
        /// FormName "A" with Description "B" gives "A", newline, "B", and Description alone gives a
        /// leading newline.
        /// </summary>
        public override string Text
        {
            get
            {
                string s = "";
                if (Activity is BaseActivity && !String.IsNullOrEmpty((Activity as BaseActivity).FormName))
                {
                    s = (Activity as BaseActivity).FormName;
                }
                if (Activity is BaseActivity && !String.IsNullOrEmpty((Activity as BaseActivity).Description))
                {
                    s += Environment.NewLine + (Activity as BaseActivity).Description;
                }
                return s;
            }
            protected set { base.Text = value; }
        }

        /// <summary>
        /// Drag resizing is off, so OnPaint's fixed pixel offsets are laid out against a card of at
        /// least MinimumSize, 180 by 80.
        /// </summary>
        protected override bool EnableVisualResizing
        {
            get { return false; }
        }
        public override Size MinimumSize
        {
            get { return new Size(180, 80); }
        }
        #endregion

        #region methods
        protected override void OnPaint(ActivityDesignerPaintEventArgs e)
        {
            // Image must be set before painting, because its width and height drive every offset
            // below.
            ArgumentValidation.CheckForNullReference(this.Image, "this.Image");
            ArgumentValidation.CheckForNullReference(e, "e");
            // Calls ActivityDesignerPaint's non-public static DrawDesignerBackground through
            // reflection, with a null target because the method is static.
            typeof(ActivityDesignerPaint).InvokeMember("DrawDesignerBackground", BindingFlags.Static | BindingFlags.InvokeMethod | BindingFlags.NonPublic, null, null, new object[] { e.Graphics, this });
            // Name area to the right of the image: with Bounds at (0,0) 180x80 and a 32x32 image,
            // it starts at (42,5) and is 133 by 70.
            Rectangle headerRectangle = new Rectangle(this.Bounds.Left + this.Image.Width + 10, this.Bounds.Top + 5,
                             this.Bounds.Width - this.Image.Width - 15, this.Bounds.Height - 10);

            // The bold theme font is used while the smart tag is shown.
            Font font = ShowSmartTag ? e.DesignerTheme.BoldFont : e.DesignerTheme.Font;
            // Saves the Graphics' rendering hint and restores it after drawing the name, so the
            // anti-aliasing switch affects only that string.
            TextRenderingHint hint = e.Graphics.TextRenderingHint;
            e.Graphics.TextRenderingHint = (e.AmbientTheme.TextQuality == TextQuality.AntiAliased) ? TextRenderingHint.AntiAlias : TextRenderingHint.SystemDefault;
            e.Graphics.DrawString(this.Activity.Name, font, e.DesignerTheme.ForegroundBrush, headerRectangle);
            e.Graphics.TextRenderingHint = hint;

            // Divider 5 pixels below the image; in the 180x80 example it runs at y=42 from x=5 to
            // x=175.
            e.Graphics.DrawLine(e.DesignerTheme.BorderPen, this.Bounds.Left + 5, this.Bounds.Top + this.Image.Height + 10, this.Bounds.Left + this.Bounds.Width - 5, this.Bounds.Top + this.Image.Height + 10);
            // The text area below the divider; in the same example it is at (5,47) and is 170 by
            // 28, so long descriptions are clipped.
            headerRectangle = new Rectangle(this.Bounds.Left + 5, this.Bounds.Top + this.Image.Height + 15, this.Bounds.Width - 10, this.Bounds.Height - this.Image.Height - 20);
            e.Graphics.DrawString(this.Text, font, e.DesignerTheme.ForegroundBrush, headerRectangle);

            // A zero-size image rectangle is skipped rather than drawn.
            if (!ImageRectangle.Size.IsEmpty)
            {
                ActivityDesignerPaint.DrawImage(e.Graphics, this.Image, ImageRectangle, DesignerContentAlignment.Fill);
            }
        }
        protected override Rectangle ImageRectangle
        {
            get
            {
                // Places the image 5 pixels in from the top left corner at its own size, matching
                // the offsets used in OnPaint.
                return new Rectangle(this.Bounds.Left + 5, this.Bounds.Top + 5, this.Image.Width, this.Image.Height);
            }
        }
        protected override ActivityDesignerVerbCollection Verbs
        {
            get
            {
                // The custom verbs are appended to the collection returned by base.Verbs each time
                // the property is read.
                ActivityDesignerVerbCollection verbs = base.Verbs;
                verbs.AddRange(this.activityVerbs);
                return verbs;
            }
        }
        protected virtual void AddActivityVerbs()
        {
            // No status handler is given here, so nothing in this class disables the run verb.
            ActivityDesignerVerb runVerb = new ActivityDesignerVerb(this, DesignerVerbGroup.Actions, StringResources.RunToActivityVerb, new EventHandler(this.conditionVerbHandler));
            this.activityVerbs.Add(runVerb);

            // Each remaining verb pairs an action handler with a status handler that sets Enabled,
            // and stores its icon under the "image" key.
            ActivityDesignerVerb clearVerb = new ActivityDesignerVerb(this, DesignerVerbGroup.Edit, StringResources.ClearVerb, new EventHandler(this.clearVerbHandler),new EventHandler(this.clearStatusVerbHandler));
            clearVerb.Description = StringResources.ClearVerbDescription;
            clearVerb.Properties.Add("image", Properties.Resources.clear);
            this.activityVerbs.Add(clearVerb);

            ActivityDesignerVerb executeVerb = new ActivityDesignerVerb(this, DesignerVerbGroup.Actions, StringResources.ExecuteVerb, new EventHandler(this.executeVerbHandler),new EventHandler(this.executeStatusVerbHandler));
            executeVerb.Description = StringResources.ExecuteVerbDescription;
            executeVerb.Properties.Add("image", Properties.Resources.run);
            this.activityVerbs.Add(executeVerb);

            ActivityDesignerVerb validateVerb = new ActivityDesignerVerb(this, DesignerVerbGroup.Actions, StringResources.ValidateVerb, new EventHandler(this.validateVerbHandler),new EventHandler(this.validateStatusVerbHandler));
            validateVerb.Description = StringResources.ValidateVerbDescription;
            validateVerb.Properties.Add("image", Properties.Resources.validate);
            this.activityVerbs.Add(validateVerb);

            ActivityDesignerVerb insertVerb = new ActivityDesignerVerb(this, DesignerVerbGroup.Actions, StringResources.InsertVerb, new EventHandler(this.insertVerbHandler), new EventHandler(this.insertStatusVerbHandler));
            insertVerb.Description = StringResources.InsertVerbDescription;
            insertVerb.Properties.Add("image", Properties.Resources.next);
            this.activityVerbs.Add(insertVerb);
        }
        /// <summary>
        /// These methods expose the base class's protected refresh methods so code outside the
        /// designer can make it rebuild its verbs and actions.
        /// </summary>
        public void RefreshDesignerVerbs()
        {
            base.RefreshDesignerVerbs();
        }
        public void RefreshDesignerActions()
        {
            base.RefreshDesignerActions();
        }
        protected override ActivityDesignerGlyphCollection Glyphs
        {
            get
            {
                ActivityDesignerGlyphCollection glyphs = base.Glyphs;
                // The break glyph is added only when this activity's Id equals RunningId.
                if (BaseActivity.Id == BaseActivity.RunningId)
                    glyphs.Add(new BreakDesignerGlyph());
                return glyphs;
            }
        }
        private void conditionVerbHandler(Object sender, EventArgs e)
        {
            // The break point is recorded before the workflow runs, and the parent form must be a
            // SnapshowsFlowDlg for the cast and the RunWorkflow call.
            BaseActivity.BreakPointId = this.BaseActivity.Id;
            ArgumentValidation.CheckExpectedType(this.ParentView.ParentForm, typeof(SnapshowsFlowDlg));
            (this.ParentView.ParentForm as SnapshowsFlowDlg).RunWorkflow();
        }

        private void clearVerbHandler(Object sender, EventArgs e)
        {
            this.BaseActivity.Editor.clearRule();
        }

        /// <summary>
        /// The status handlers test Editor for null before asking it, so the verbs appear disabled
        /// for an activity without an Editor.
        /// </summary>
        private void clearStatusVerbHandler(Object sender, EventArgs e)
        {
            (sender as ActivityDesignerVerb).Enabled = this.BaseActivity.Editor != null && this.BaseActivity.Editor.canClear();
        }

        private void executeVerbHandler(Object sender, EventArgs e)
        {
            this.BaseActivity.Editor.executeRule();
        }

        private void executeStatusVerbHandler(Object sender, EventArgs e)
        {
            (sender as ActivityDesignerVerb).Enabled = this.BaseActivity.Editor != null && this.BaseActivity.Editor.canExecute();
        }

        private void validateVerbHandler(Object sender, EventArgs e)
        {
            this.BaseActivity.Editor.validateRule();
        }

        private void validateStatusVerbHandler(Object sender, EventArgs e)
        {
            (sender as ActivityDesignerVerb).Enabled = this.BaseActivity.Editor != null && this.BaseActivity.Editor.canValidate();
        }

        /// <summary>
        /// The insert handlers are internal rather than private, so other code in the assembly can
        /// call them directly.
        /// </summary>
        internal void insertVerbHandler(Object sender, EventArgs e)
        {
            this.BaseActivity.Editor.addStatement();
        }

        internal void insertStatusVerbHandler(Object sender, EventArgs e)
        {
            (sender as ActivityDesignerVerb).Enabled = this.BaseActivity.Editor != null && this.BaseActivity.Editor.canInsert();
        }
        #endregion
    }
}
