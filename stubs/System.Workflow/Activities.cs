// Stand-in for Windows Workflow Foundation 3 (System.Workflow.Activities): the sequential workflow, the
// root activity of every Quail workflow, whose children the runtime runs in order.
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Workflow.ComponentModel;

namespace System.Workflow.Activities
{
	[Designer(typeof(System.Workflow.ComponentModel.Design.SequentialWorkflowRootDesigner), typeof(IRootDesigner))]
	public class SequentialWorkflowActivity : CompositeActivity
	{
		public SequentialWorkflowActivity() { }
	}
}
