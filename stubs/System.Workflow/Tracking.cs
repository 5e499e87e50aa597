// Stand-in for Windows Workflow Foundation 3 (System.Workflow.Runtime.Tracking): tracking services that hand
// the runtime one channel per workflow instance, and the records the runtime sends down each channel.
using System;
using System.Workflow.ComponentModel;

namespace System.Workflow.Runtime.Tracking
{
	public abstract class TrackingService
	{
		/// <summary>Asked once per workflow instance that starts.</summary>
		protected internal abstract TrackingChannel GetTrackingChannel(TrackingParameters parameters);
	}

	public abstract class TrackingChannel
	{
		protected TrackingChannel() { }

		protected internal abstract void Send(TrackingRecord record);

		protected internal abstract void InstanceCompletedOrTerminated();
	}

	public class TrackingParameters
	{
	}

	public enum TrackingWorkflowEvent
	{
		Completed,
		Exception,
		Terminated,
		Started
	}

	public abstract class TrackingRecord
	{
		protected TrackingRecord() { }
	}

	public class WorkflowTrackingRecord : TrackingRecord
	{
		public WorkflowTrackingRecord(TrackingWorkflowEvent trackingWorkflowEvent)
		{
			TrackingWorkflowEvent = trackingWorkflowEvent;
		}

		public TrackingWorkflowEvent TrackingWorkflowEvent { get; set; }
	}

	public class ActivityTrackingRecord : TrackingRecord
	{
		public ActivityTrackingRecord(Type activityType, string qualifiedName, ActivityExecutionStatus executionStatus)
		{
			ActivityType = activityType;
			QualifiedName = qualifiedName;
			ExecutionStatus = executionStatus;
		}

		public Type ActivityType { get; set; }
		public string QualifiedName { get; set; }
		public ActivityExecutionStatus ExecutionStatus { get; set; }
	}

	public class UserTrackingRecord : TrackingRecord
	{
		public Type ActivityType { get; set; }
		public string QualifiedName { get; set; }
		public object UserData { get; set; }
	}
}
