/*
 * A snapshot step whose condition is built from a list of separate conditions rather than typed as
 * one expression, joined with && or || according to UseAndConcatentation, which defaults to true.
 * Because the step cannot be edited directly, IsEmpty checks the list, while the inherited Execute
 * and validator work on the joined text.
 */
namespace DradeDor.Quail
{
    using System.Drawing;
    using System.Drawing.Design;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Xml.Serialization;
    using System.Drawing.Imaging;
    using System.Workflow.ComponentModel;
    using System.Workflow.ComponentModel.Compiler;
    using System.Workflow.ComponentModel.Design;
    using System.Workflow.ComponentModel.Serialization;
    using System.Workflow.Activities;
    using System.Workflow.Activities.Rules;
    using System.CodeDom;

    // descibes state labeling activity
    [Designer(typeof(SimpleSnapshotActivityDesigner))]
    [ToolboxItem(typeof(SimpleSnapshotActivityToolboxItem))]
    [ToolboxBitmap(typeof(resfinder), "DradeDor.Quail.Resources.simplesnapshot.bmp")]
    [ActivityValidator(typeof(SimpleSnapshotActivityValidator))]    // provide validation for empty properties
    public class SimpleSnapshotActivity : SnapshotActivity
    {
        #region Dependency Properties

        public static readonly DependencyProperty UseAndConcatentationProperty =
            DependencyProperty.Register(
            "UseAndConcatentation",
            typeof(bool),
            typeof(SimpleSnapshotActivity),
            new PropertyMetadata(DependencyPropertyOptions.Metadata)
            );

        #endregion

        #region ctor

        public SimpleSnapshotActivity()
        {
            // Set in the constructor so new steps join with AND; the DefaultValue(true) attribute
            // matches it, so the designer treats true as the unchanged value.
            UseAndConcatentation = true;
        }

        #endregion

        #region Properties

        public override bool CanEditDirectly
        {
            get
            {
                return false;
            }
        }

        [DisplayName("Use AND Сoncatenation")]
        [DefaultValue(true)]
        [Description("When value is true activity will concatenate conditions with \"AND\" statement, and with \"OR\" if value is false.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool UseAndConcatentation
        {
            get
            {
                return (bool)GetValue(UseAndConcatentationProperty);
            }

            set
            {
                SetValue(UseAndConcatentationProperty, value);
            }
        }

        // concatenates conditions with specified operator and parantheses
        public override string Condition
        {
            // Each entry is wrapped in parentheses so its own && or || cannot regroup with the
            // joining operator; for example, entries a and b || c with AND give (a) && (b || c).
            // An empty list gives an empty string, which the validator reports as an empty
            // Condition.
            get
            {
                string result = string.Empty;
                foreach(SnapshotCondition rule in Conditions)
                {
                    if(!string.IsNullOrEmpty(result))
                        result += (UseAndConcatentation) ? " && " : " || ";

                    result += "(" + rule.ToString() + ")";
                }
                return result;
            }

            // Assignments, including those made through Rule, are ignored because the text is
            // always built from Conditions.
            set
            {
            }
        }

        #endregion
    }
}
