/*
 * Defines a click step that accepts only Button controls and turns a picked control into one
 * PerformClick call. It keeps a generated "Click" description in step with the rule. Its validator
 * repeats the action checks: FormName, FormType and Rule must be non-empty, then the rule is
 * parsed against the resolved form type. The attributes tie the step to its validator, toolbox
 * item, designer and an icon found in the assembly holding resfinder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.ComponentModel.Design;
using System.Workflow.Activities.Rules;
using System.Workflow.ComponentModel.Compiler;

namespace DradeDor.Quail {
	[ActivityValidator(typeof(ClickActivityValidator))]
	[ToolboxItem(typeof(ClickActivityToolboxItem))]
	[ToolboxBitmap(typeof(resfinder), "DradeDor.Quail.Resources.mouse.bmp")]
	[Designer(typeof(ClickActivityDesigner))]
	public class ClickActivity : ActionActivity {
		public ClickActivity() {
			TerminateOnFailure = true;
			WaitForComplete = true;
		}
		public override string Rule {
			get { return base.Rule; }
			set {
				base.Rule = value;
				// Clearing the rule also clears the description, but only one that starts with
				// "Click" (case-sensitive), so a hand-written description survives.
				if (string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(Description) && Description.StartsWith("Click")) {
					Description = string.Empty;
				}
			}
		}
		public override bool CanEditDirectly {
			get { return false; }
		}
		public override bool SingleExpressionOnly {
			get { return true; }
		}
		public override bool ControlAllowedToSelect(object control) {
			// Accepts Button and any type derived from it; every other control is refused.
			return control is Button;
		}
		public override string CreateNewExpression(string fullControlName, string generatedName) {
			// The description is overwritten only when it is empty or starts with "Click", so
			// picking another button refreshes the generated text. For example, fullControlName
			// "this.okButton" yields the expression "this.okButton.PerformClick()".
			if (string.IsNullOrEmpty(Description) || Description.StartsWith("Click"))
				Description = StringResources.ClickButton(fullControlName);
			return fullControlName +  ".PerformClick()";
		}
	}

	public class ClickActivityValidator : ActivityValidator {
		public override ValidationErrorCollection Validate(ValidationManager manager, object obj) {
			ArgumentValidation.CheckForNullReference(manager, "manager");
			ArgumentValidation.CheckForNullReference(obj, "obj");
			ArgumentValidation.CheckExpectedType(obj, typeof(ClickActivity));
			ClickActivity activity = obj as ClickActivity;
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
			// This stage runs only when there are no earlier errors. The parser resolves names
			// against the form type, so a rule naming a member the form lacks is reported as a
			// Rule error.
			if(validationErrors.Count == 0) {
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
}
