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
		public TrackingParameters(Guid instanceId, Type workflowType, Activity rootActivity)
		{
			InstanceId = instanceId;
			WorkflowType = workflowType;
			RootActivity = rootActivity;
		}

		public Guid InstanceId { get; private set; }
		public Type WorkflowType { get; private set; }
		public Activity RootActivity { get; private set; }
	}

	public enum TrackingWorkflowEvent
	{
		Created,
		Completed,
		Idle,
		Suspended,
		Resumed,
		Persisted,
		Unloaded,
		Loaded,
		Exception,
		Terminated,
		Aborted,
		Changed,
		Started
	}

	public abstract class TrackingRecord
	{
		protected TrackingRecord() { }

		public DateTime EventDateTime { get; set; }
		public int EventOrder { get; set; }
		public EventArgs EventArgs { get; set; }
	}

	public class WorkflowTrackingRecord : TrackingRecord
	{
		public WorkflowTrackingRecord() { }

		public WorkflowTrackingRecord(TrackingWorkflowEvent trackingWorkflowEvent, DateTime eventDateTime, int eventOrder, EventArgs eventArgs)
		{
			TrackingWorkflowEvent = trackingWorkflowEvent;
			EventDateTime = eventDateTime;
			EventOrder = eventOrder;
			EventArgs = eventArgs;
		}

		public TrackingWorkflowEvent TrackingWorkflowEvent { get; set; }
	}

	public class ActivityTrackingRecord : TrackingRecord
	{
		public ActivityTrackingRecord() { }

		public ActivityTrackingRecord(Type activityType, string qualifiedName, ActivityExecutionStatus executionStatus, DateTime eventDateTime, int eventOrder)
		{
			ActivityType = activityType;
			QualifiedName = qualifiedName;
			ExecutionStatus = executionStatus;
			EventDateTime = eventDateTime;
			EventOrder = eventOrder;
		}

		public Type ActivityType { get; set; }
		public string QualifiedName { get; set; }
		public ActivityExecutionStatus ExecutionStatus { get; set; }
	}

	public class UserTrackingRecord : TrackingRecord
	{
		public UserTrackingRecord() { }

		public UserTrackingRecord(Type activityType, string qualifiedName, DateTime eventDateTime, int eventOrder, string userDataKey, object userData)
		{
			ActivityType = activityType;
			QualifiedName = qualifiedName;
			EventDateTime = eventDateTime;
			EventOrder = eventOrder;
			UserDataKey = userDataKey;
			UserData = userData;
		}

		public Type ActivityType { get; set; }
		public string QualifiedName { get; set; }
		public string UserDataKey { get; set; }
		public object UserData { get; set; }
	}
}
