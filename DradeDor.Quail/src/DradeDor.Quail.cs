/*
 * Defines workflow steps that drive open Windows Forms windows. BaseActivity holds the shared step
 * settings as dependency properties: target form name and type, rule text, delay, failure flag and
 * a per-instance Id. It also holds two static Guids that every activity shares. ActionActivity
 * finds the open form, parses its Rule into rule actions and runs them on that form's UI thread,
 * either blocking or queued. It then sleeps for Delay and either closes or, when its Id matches
 * the shared breakpoint Id, cancels.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Workflow.ComponentModel;
using DradeDor.Quail;
using System.Windows.Forms;
using System.Workflow.Activities.Rules;
using System.Workflow.ComponentModel.Compiler;
using System.Xml.Serialization;
using System.Workflow.Activities;
using System.Collections;
using System.Collections.Generic;
using System.Workflow.ComponentModel.Design;

namespace DradeDor.Quail
{
	public class BaseActivity : Activity
	{
		
		/// <summary>
		/// Shared by all activities; ActionActivity compares it with its own Id after running and
		/// resets it to Guid.Empty on a match, so a breakpoint triggers only once.
		/// </summary>
		internal static Guid BreakPointId;
		/// <summary>
		/// Set by HandleFault to the Id of the activity that faulted.
		/// </summary>
		internal static Guid RunningId;

		/// <summary>
		/// Registered with the Metadata option, which in Workflow Foundation marks values set when
		/// the workflow is defined rather than changed while it runs.
		/// </summary>
		public static readonly DependencyProperty FormNameProperty = DependencyProperty.Register("FormName", typeof(string), typeof(BaseActivity), new PropertyMetadata(DependencyPropertyOptions.Metadata));
		public static readonly DependencyProperty FormTypeProperty = DependencyProperty.Register("FormType", typeof(string), typeof(BaseActivity), new PropertyMetadata(DependencyPropertyOptions.Metadata));
		public static readonly DependencyProperty TerminateOnFailureProperty = DependencyProperty.Register("TerminateOnFailure", typeof(bool), typeof(BaseActivity), new PropertyMetadata(DependencyPropertyOptions.Metadata));
		public static readonly DependencyProperty DelayProperty = DependencyProperty.Register("Delay", typeof(int), typeof(BaseActivity), new PropertyMetadata(DependencyPropertyOptions.Metadata));
		public static readonly DependencyProperty IdProperty = DependencyProperty.Register("Id", typeof(Guid), typeof(BaseActivity), new PropertyMetadata(DependencyPropertyOptions.Metadata));
		public static readonly DependencyProperty RuleProperty = DependencyProperty.Register("Rule", typeof(string), typeof(BaseActivity), new PropertyMetadata(DependencyPropertyOptions.Metadata));

		#region Public properties

		/// <summary>
		/// Each constructed instance gets a fresh Guid, so breakpoint matching targets exactly one
		/// activity.
		/// </summary>
		public BaseActivity()
		{
			TerminateOnFailure = true;
			Delay = 500;
			Id = Guid.NewGuid();
		}

		/// <summary>
		/// Hidden from the property grid but still serialized, so the Id stays stable across save
		/// and load and a stored breakpoint Id still matches.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Guid Id
		{
			get { return (Guid)GetValue(IdProperty); }
			set { SetValue(IdProperty, value); }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		ValidationOption(ValidationOption.Required), RefreshProperties(RefreshProperties.All),
		 
		Description("Form with this name and type as in FormType property will be used to execute snapshot condition against."), DisplayName("Form To Validate")]
		public string FormName
		{
			get { return GetValue(FormNameProperty) as string; }
			set { SetValue(FormNameProperty, value); }
		}		

		[ValidationOption(ValidationOption.Required), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), RefreshProperties(RefreshProperties.All)
		, Description("Form of this type and with name as in FormName property will be used to execute snapshot condition against.")
		, DisplayName("Type of Form To Validate")]
		public string FormType
		{
			get { return GetValue(FormTypeProperty) as string; }
			set { SetValue(FormTypeProperty, value); }
		}
		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Description("When value is true activity will throw exception if condition not matched which will result in termination of workflow process"), RefreshProperties(RefreshProperties.All),
		DefaultValue(true), DisplayName("Stop Workflow Execution if condition is failed")]
		public bool TerminateOnFailure
		{
			get { return (bool)GetValue(TerminateOnFailureProperty); }
			set { SetValue(TerminateOnFailureProperty, value); }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(500), DisplayName("Delay after execution"), Description("After activity executed, thread will sleep for specified number of milliseconds")]
		public int Delay
		{
			get { return (int)GetValue(DelayProperty); }
			set { SetValue(DelayProperty, value); }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), XmlIgnore, Browsable(false)]
		internal BaseActivityEditor Editor
		{
			get { return editor; }
			set { editor = value;}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Browsable(false),	ValidationOption(ValidationOption.Required), RefreshProperties(RefreshProperties.All), Description("Rule to execute while running this activity.")]
		public virtual string Rule
		{
			get { return GetValue(RuleProperty) as string; }
			set { SetValue(RuleProperty, value); }
		}


		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), XmlIgnore, Browsable(false)
		, Description("Indicates that rule can be changed directly")]
		public virtual bool CanEditDirectly
		{
			get { return true; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), XmlIgnore, Browsable(false)
		, Description("Indicates that rule can content only one expression")]
		public virtual bool SingleExpressionOnly
		{
			get { return false; }
		}
						
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), XmlIgnore, Browsable(false)]
		public virtual bool IsEmpty
		{
			// True for both a null rule and an empty string.
			get { return String.IsNullOrEmpty(Rule); }
		}

		#endregion

		/// <summary>
		/// Base hook accepts any control; subclasses can override it to restrict selection.
		/// </summary>
		public virtual bool ControlAllowedToSelect(object control)
		{
			return true;
		}

		/// <summary>
		/// Base implementation ignores fullControlName and returns generatedName unchanged.
		/// </summary>
		public virtual string CreateNewExpression(string fullControlName, string generatedName)
		{
			return generatedName;
		}

		#region Protected methods

		protected override ActivityExecutionStatus HandleFault(ActivityExecutionContext executionContext, Exception exception)
		{
			// Records which activity faulted before the default fault handling runs.
			RunningId = Id;
			return base.HandleFault(executionContext, exception);
		}

		#endregion

		#region Private members

		/// <summary>
		/// Never persisted: NonSerialized here and XmlIgnore plus Hidden on the Editor property.
		/// </summary>
		[NonSerialized]
		private BaseActivityEditor editor = null;

		#endregion
	}

}

namespace DradeDor.Quail
{
	[
	 ToolboxBitmap(typeof(ActionActivity)),
	ToolboxItem(typeof(ActionActivityToolboxItem)),
	 ActivityValidator(typeof(ActionActivityValidator)),
	 Designer(typeof(ActionActivityDesigner))
	]
	public class ActionActivity : BaseActivity
	{
		public static readonly DependencyProperty WaitForCompleteProperty = DependencyProperty.Register("WaitForComplete", typeof(bool), typeof(ActionActivity), new PropertyMetadata(DependencyPropertyOptions.Metadata));		

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(true),
		DisplayName("Wait for Completion"),
		Description("If true then workflow will wait until rule execution finished, if false then rule will run in async mode.")]
		public bool WaitForComplete
		{
			get
			{
				return (bool)GetValue(WaitForCompleteProperty);
			}
			set
			{
				SetValue(WaitForCompleteProperty, value);
			}
		}

		public ActionActivity()
		{
			// The base constructor already sets TerminateOnFailure to true; WaitForComplete
			// defaults to true, matching its DefaultValue attribute.
			TerminateOnFailure = true;
			WaitForComplete = true;
		}

		/// <summary>
		/// Per-instance list passed to Utils.FindOpenForm on every execution.
		/// </summary>
		private ArrayList formsList = new ArrayList();

		protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
		{
			// Passing false makes GetType return null instead of throwing when the type name
			// cannot be resolved.
			Type formType = Type.GetType(this.FormType, false);
			Form executedForm = Utils.FindOpenForm(formType, FormName, formsList);
			// A missing form faults the activity, which routes through HandleFault and records
			// RunningId.
			if (executedForm == null)
			{
				throw new Exception(StringResources.FormNotFound(FormName));
			}
			// Invoke blocks until the rule finishes on the UI thread and rethrows its exceptions
			// here. BeginInvoke only queues the call and returns, so rule errors never reach this
			// method.
			if (WaitForComplete)
			{
				executedForm.Invoke(new InvokeDelegate(invokeControlMethod), new object[] { executedForm});
			}
			else
			{
				executedForm.BeginInvoke(new InvokeDelegate(invokeControlMethod), new object[] { executedForm });
			}
			// The sleep runs in both modes; in async mode the rule may still be running when it
			// ends.
			System.Threading.Thread.Sleep(Delay);
			// A breakpoint ends the step with Canceling instead of Closed. Clearing the Id first
			// means a later run of this step is not stopped again.
			if (BaseActivity.BreakPointId == Id)
			{
				BaseActivity.BreakPointId = Guid.Empty;
				return ActivityExecutionStatus.Canceling;
			}
			return ActivityExecutionStatus.Closed;
		}

		private delegate void InvokeDelegate(Form executedForm);
		private void invokeControlMethod(Form executedForm)
		{
			// Validation uses the form's runtime type, so rule expressions resolve "this" against
			// that form's members; the execution object binds them to this form instance.
			RuleValidation validation = new RuleValidation(executedForm.GetType(), null);
			RuleExecution execution = new RuleExecution(validation, executedForm);
			RuleParser parser = new RuleParser(validation);
			// A syntax error in Rule throws here on the UI thread, and it reaches Execute only in
			// blocking mode.
			List<RuleAction> actions = parser.ParseActions(this.Rule);
			// Actions run in the order they appear in the rule text.
			foreach (RuleAction action in actions)
			{
				action.Execute(execution);
			}
		}
	}

}
