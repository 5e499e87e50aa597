/*
 * Checks a snapshot step at design time: FormName, FormType and Condition must all be non-empty,
 * and only then is the form type resolved and the condition trial-parsed against it. Each problem
 * becomes error number 100, flagged as an error rather than a warning and tied to the property
 * name concerned so the designer can point at it.
 */
namespace DradeDor.Quail
{
    using System;
    using System.Workflow.ComponentModel;
    using System.Workflow.ComponentModel.Compiler;
    using System.Workflow.Activities;
    using System.Workflow.Activities.Rules;

    public class SnapshotActivityValidator : ActivityValidator
    {
        public override ValidationErrorCollection Validate(ValidationManager manager, object obj)
        {
            ArgumentValidation.CheckForNullReference(manager, "manager");
            ArgumentValidation.CheckForNullReference(obj, "obj");
            ArgumentValidation.CheckExpectedType(obj, typeof(SnapshotActivity));

            SnapshotActivity activity = obj as SnapshotActivity;
            System.Workflow.ComponentModel.Compiler.ValidationErrorCollection errors = base.Validate(manager, obj);
            if (String.IsNullOrEmpty(activity.FormName))
            {
                errors.Add(new ValidationError(StringResources.PropertyIsEmpty("FormName"), 100, false, "FormName"));
            }
            if (String.IsNullOrEmpty(activity.FormType))
            {
                errors.Add(new ValidationError(StringResources.PropertyIsEmpty("FormType"), 100, false, "FormType"));
            }
            if (String.IsNullOrEmpty(activity.Condition))
            {
                errors.Add(new ValidationError(StringResources.PropertyIsEmpty("Condition"), 100, false, "Condition"));
            }

            if (errors.Count == 0)
            {

                // GetType does not throw here: unless the type is in the calling assembly or
                // mscorlib, the name must be assembly-qualified, otherwise null comes back and is
                // reported as form not found.
                Type formType = Type.GetType(activity.FormType, false);
                if (null == formType)
                {
                    errors.Add(new ValidationError(StringResources.FormNotFound(activity.FormType), 100, false, "FormType"));
                }
                else
                {
                    RuleExpressionCondition condition = null;
                    try
                    {
                        RuleValidation validation = new RuleValidation(formType, null);
                        RuleParser parser = new RuleParser(validation);
                        condition = parser.ParseCondition(activity.Condition);
                        condition.Validate(validation);
                    }
                    catch (Exception exp)
                    {
                        // RuleParser calls the parser through reflection, so its parse errors
                        // arrive wrapped and the useful message is on the inner exception; an
                        // exception raised directly keeps its own message.
                        if (exp.InnerException != null)
                        {
                            errors.Add(new ValidationError(exp.InnerException.Message, 100, false, "Condition"));
                        }
                        else
                        {
                            errors.Add(new ValidationError(exp.Message, 100, false, "Condition"));
                        }
                    }
                }
            }
            return errors;
        }
    }
}
