/*
 * A flow step that finds an open form of the configured type and name and evaluates a rule
 * condition against it. The condition text lives in a workflow dependency property and is parsed
 * again on each run, with the form as the rule's this object. Results go out as tagged console
 * lines: the step name, the result and, on failure, the condition. A failed check either faults
 * the step or lets the flow continue, depending on TerminateOnFailure, and a breakpoint on this
 * step stops the flow after it has been evaluated.
 */
namespace DradeDor.Quail
{
    using System;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Collections;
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
    [Designer(typeof(SnapshotActivityDesigner))]
    [ToolboxItem(typeof(SnapshotActivityToolboxItem))]
    [ToolboxBitmap(typeof(SnapshotActivity))]
    [ActivityValidator(typeof(SnapshotActivityValidator))]
    public class SnapshotActivity : BaseActivity
    {
        #region Fields

        bool conditionCheckResult = false;
        /// <summary>
        /// Holds the separate conditions for steps that are not edited directly; IsEmpty checks
        /// this list instead of Condition for those steps.
        /// </summary>
        SortableBindingList<SnapshotCondition> conditions = new SortableBindingList<SnapshotCondition>();

        #endregion

        #region Dependency Properties

        public static readonly DependencyProperty ConditionProperty =
            DependencyProperty.Register(
            "Condition",
            typeof(string),
            typeof(SnapshotActivity),
            new PropertyMetadata(DependencyPropertyOptions.Metadata)
            );

        #endregion

        #region ctor

        public SnapshotActivity()
        {
        }

        #endregion

        #region Properties

        ArrayList formsList = new ArrayList();    // list of opened forms to not to open twice

        /// <summary>
        /// Rule is an alias of Condition; XmlIgnore keeps the same text from being serialized
        /// twice.
        /// </summary>
        [XmlIgnore]
        public override string Rule
        {
            get
            {
                return this.Condition;
            }
            set
            {
                this.Condition = value;
            }
        }

        [Description("C# code statement that returns boolean result")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DisplayName("Form State Condition")]
        [RefreshProperties(RefreshProperties.All)]
        [ValidationOption(ValidationOption.Required)]
        public virtual string Condition
        {
            get
            {
                return this.GetValue(SnapshotActivity.ConditionProperty) as string;
            }


            set
            {
                this.SetValue(SnapshotActivity.ConditionProperty, value);
            }
        }

        [Browsable(false)]
        public bool ConditionCheck
        {
            get
            {
                return conditionCheckResult;
            }
            set
            {
                conditionCheckResult = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SortableBindingList<SnapshotCondition> Conditions
        {
            get
            {
                return conditions;
            }
        }

        /// <summary>
        /// A step edited directly is empty when its condition text is blank; any other step is
        /// empty when it has no listed conditions.
        /// </summary>
        public override bool IsEmpty
        {
            get
            {
                if (CanEditDirectly)
                {
                    return string.IsNullOrEmpty(Condition);
                }
                else
                {
                    return Conditions.Count == 0;
                }
            }
        }

        #endregion

        #region ExecutionCode

        protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            try
            {
                // find the opened form and match condition with its state
                Type formType = Type.GetType(FormType, false);

                Form form = Utils.FindOpenForm(formType, FormName, formsList);
                if (form == null)
                {
                    throw new Exception(StringResources.FormNotFound(FormName));
                }

                RuleValidation validation = new RuleValidation(formType, null);
                RuleExecution execution = new RuleExecution(validation, form);
                RuleExpressionCondition condition = null;

                RuleParser parser = new RuleParser(validation);
                condition = parser.ParseCondition(this.Condition);

                // Runs the parsed expression against the form instance; parse errors and member
                // access failures come out as exceptions and reach the catch below.
                ConditionCheck = condition.Evaluate(execution);

                if (!ConditionCheck)
                {
                    // The failing condition is written first, and then the step name, so the
                    // result line that follows belongs to the step's own entry.
                    Console.WriteLine(Condition);
                    Console.WriteLine(StringResources.ActivityName(Name));
                    if (TerminateOnFailure)
                    {
                        // Throwing with the Failed text lets the catch recognise it by its message
                        // and not write Failed a second time.
                        throw new Exception(StringResources.Failed);
                    }
                    else
                    {
                        Console.WriteLine(StringResources.FailedButContinue);
                    }
                }
                else
                {
                    Console.WriteLine(StringResources.ActivityName(Name));
                    Console.WriteLine(StringResources.Passed);
                }

                // if break point is set on activity then cancel execution of flow
                if (BreakPointId == this.Id)
                {
                    // The id is cleared before returning, so this breakpoint stops the flow only
                    // once; returning Canceling instead of Closed stops the flow after this step's
                    // result has been logged.
                    BreakPointId = Guid.Empty;
                    // cancel execution
                    return ActivityExecutionStatus.Canceling;
                }
            }
            catch (Exception exp)
            {
                // Every failure path ends here: any exception other than the Failed one first gets
                // a Failed line so the row is marked failed, then the message is logged and the
                // exception is rethrown so the workflow faults.
                if (exp.Message != StringResources.Failed)
                {
                    Console.WriteLine(StringResources.Failed);
                }
                Console.WriteLine(exp.Message);
                throw;
            }

            return ActivityExecutionStatus.Closed;
        }

        #endregion
    }
}
