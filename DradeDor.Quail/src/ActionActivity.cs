/*
 * Checks an action step before use. The base validator runs first, then FormName, FormType and
 * Rule must be non-empty. Only if nothing has failed yet is the form type loaded and the Rule text
 * parsed as rule actions against it. Each problem becomes a non-warning error numbered 100 and
 * tied to its property. A second type gives the step's designer a colour gradient.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Workflow.Activities;
using System.Workflow.Activities.Rules;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Design;
using System.Workflow.ComponentModel.Serialization;

namespace DradeDor.Quail {
	public class ActionActivityValidator : ActivityValidator {
		public override ValidationErrorCollection Validate(ValidationManager manager, object obj) {
			ArgumentValidation.CheckForNullReference(manager, "manager");
			ArgumentValidation.CheckForNullReference(obj, "obj");
			ArgumentValidation.CheckExpectedType(obj, typeof(ActionActivity));
			ActionActivity activity = obj as ActionActivity;
			ValidationErrorCollection validationErrors = base.Validate(manager, obj);
			if (string.IsNullOrEmpty(activity.FormName)) {
				validationErrors.Add(new ValidationError(StringResources.PropertyIsEmpty("FormName"), 100, false, "FormName"));
			}
			if (string.IsNullOrEmpty(activity.FormType)) {
				validationErrors.Add(new ValidationError(StringResources.PropertyIsEmpty("FormType"), 100, false, "FormType"));
			}
			if (string.IsNullOrEmpty(activity.Rule)) {
				validationErrors.Add(new ValidationError(StringResources.PropertyIsEmpty("Rule"), 100, false, "Rule"));
			}
			// Errors from the base validator also block this stage. So if FormType and Rule are
			// both empty, the result is two errors and nothing is parsed.
			if(validationErrors.Count == 0) {
				// The false argument makes an unknown name yield null instead of throwing, and the
				// branch below reports that as a FormType error.
				Type type = Type.GetType(activity.FormType, false);
				if(null == type) {
					validationErrors.Add(new ValidationError(StringResources.FormNotFound(activity.FormType), 100, false, "FormType"));
				}
				else {
					List<RuleAction> ruleActions = null;
					try {
						RuleValidation validation = new RuleValidation(type, null);
						RuleParser ruleParser = new RuleParser(validation);
						ruleActions = ruleParser.ParseActions(activity.Rule);
						foreach(RuleAction ruleAction in ruleActions)
							ruleAction.Validate(validation);
					}
					catch(Exception e) {
						// Any parse or check failure becomes a single Rule error, using the inner
						// exception's message when there is one.
						if (e.InnerException != null)
							validationErrors.Add(new ValidationError(e.InnerException.Message, 100, false, "Rule"));
						else
							validationErrors.Add(new ValidationError(e.Message, 100, false, "Rule"));
					}
				}
			}
			return validationErrors;
		}
	}

	internal sealed class ActionActivityDesignerTheme : ActivityDesignerTheme {
		public ActionActivityDesignerTheme(WorkflowTheme theme) : base(theme) {
			BackColorStart = System.Drawing.Color.FloralWhite;
			BackColorEnd = System.Drawing.Color.LightGreen;
		}
	}
}
