// Stand-in for Windows Workflow Foundation 3 (System.Workflow.Runtime): the runtime that makes workflow
// instances and runs each on a thread-pool thread, child after child, raising WorkflowCompleted or
// WorkflowTerminated and sending tracking records to every tracking service's channel.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.Runtime.Tracking;

namespace System.Workflow.Runtime
{
	public class WorkflowRuntime : IServiceProvider
	{
		readonly List<object> services = new List<object>();

		public event EventHandler<WorkflowCompletedEventArgs> WorkflowCompleted;
		public event EventHandler<WorkflowTerminatedEventArgs> WorkflowTerminated;

		public void AddService(object service)
		{
			lock (services)
				services.Add(service);
		}

		public object GetService(Type serviceType)
		{
			lock (services)
				foreach (object service in services)
					if (serviceType.IsInstanceOfType(service))
						return service;
			return null;
		}

		internal List<T> GetAllServices<T>()
		{
			List<T> result = new List<T>();
			lock (services)
				foreach (object service in services)
					if (service is T)
						result.Add((T)service);
			return result;
		}

		/// <summary>Makes an instance of the workflow type; a workflow that does not validate is refused.</summary>
		public WorkflowInstance CreateWorkflow(Type workflowType)
		{
			Activity root = (Activity)Activator.CreateInstance(workflowType);
			ValidationErrorCollection errors = new ValidationManager(this).ValidateTree(root);
			if (errors.HasErrors)
				throw new WorkflowValidationFailedException("The workflow failed validation.", errors);
			return new WorkflowInstance(this, root);
		}

		internal void OnCompleted()
		{
			EventHandler<WorkflowCompletedEventArgs> handler = WorkflowCompleted;
			if (handler != null)
				handler(this, new WorkflowCompletedEventArgs());
		}

		internal void OnTerminated()
		{
			EventHandler<WorkflowTerminatedEventArgs> handler = WorkflowTerminated;
			if (handler != null)
				handler(this, new WorkflowTerminatedEventArgs());
		}
	}

	public sealed class WorkflowInstance
	{
		readonly WorkflowRuntime runtime;
		readonly Activity root;
		List<TrackingChannel> channels;

		internal WorkflowInstance(WorkflowRuntime runtime, Activity root)
		{
			this.runtime = runtime;
			this.root = root;
		}

		/// <summary>Runs the workflow on a thread-pool thread and returns at once.</summary>
		public void Start()
		{
			channels = new List<TrackingChannel>();
			TrackingParameters parameters = new TrackingParameters();
			foreach (TrackingService service in runtime.GetAllServices<TrackingService>())
			{
				TrackingChannel channel = service.GetTrackingChannel(parameters);
				if (channel != null)
					channels.Add(channel);
			}
			ThreadPool.QueueUserWorkItem(delegate { Run(); });
		}

		void Run()
		{
			Track(new WorkflowTrackingRecord(TrackingWorkflowEvent.Started));
			Exception fault = null;
			try
			{
				CompositeActivity composite = root as CompositeActivity;
				if (composite != null)
					RunChildren(composite);
				else
					root.Execute(new ActivityExecutionContext());
			}
			catch (Exception e)
			{
				fault = e;
			}
			Track(new WorkflowTrackingRecord(fault == null ? TrackingWorkflowEvent.Completed : TrackingWorkflowEvent.Terminated));
			foreach (TrackingChannel channel in channels)
				channel.InstanceCompletedOrTerminated();
			if (fault == null)
				runtime.OnCompleted();
			else
				runtime.OnTerminated();
		}

		/// <summary>Runs the children in order; false when one returned Canceling, which ends the run.</summary>
		bool RunChildren(CompositeActivity composite)
		{
			foreach (Activity child in new List<Activity>(composite.Activities))
				if (!RunActivity(child))
					return false;
			return true;
		}

		bool RunActivity(Activity activity)
		{
			ActivityExecutionContext context = new ActivityExecutionContext();
			Track(ActivityRecord(activity, ActivityExecutionStatus.Executing));
			ActivityExecutionStatus status;
			try
			{
				CompositeActivity composite = activity as CompositeActivity;
				if (composite != null)
					status = RunChildren(composite) ? ActivityExecutionStatus.Closed : ActivityExecutionStatus.Canceling;
				else
					status = activity.Execute(context);
			}
			catch (Exception e)
			{
				Track(ActivityRecord(activity, ActivityExecutionStatus.Faulting));
				if (!(activity is CompositeActivity))
					activity.HandleFault(context, e);
				throw;
			}
			// A plain activity whose Execute returns Executing is recorded Closed, and the run
			// goes on to the next child. In WF such an activity stays open until it closes itself
			// through its context.
			Track(ActivityRecord(activity, ActivityExecutionStatus.Closed));
			return status != ActivityExecutionStatus.Canceling;
		}

		ActivityTrackingRecord ActivityRecord(Activity activity, ActivityExecutionStatus status)
		{
			return new ActivityTrackingRecord(activity.GetType(), activity.QualifiedName, status);
		}

		void Track(TrackingRecord record)
		{
			foreach (TrackingChannel channel in channels)
				channel.Send(record);
		}
	}

	public class WorkflowCompletedEventArgs : EventArgs
	{
		/// <summary>
		/// WF's WorkflowCompletedEventArgs gives the WorkflowInstance and its OutputParameters;
		/// this stub's arguments carry neither.
		/// </summary>
		internal WorkflowCompletedEventArgs()
		{
		}
	}

	public class WorkflowTerminatedEventArgs : EventArgs
	{
		/// <summary>
		/// WF's WorkflowTerminatedEventArgs exposes the Exception and the WorkflowInstance; this
		/// stub's arguments carry neither, so a handler cannot learn why or which instance ended.
		/// </summary>
		internal WorkflowTerminatedEventArgs()
		{
		}
	}

	[Serializable]
	public class WorkflowValidationFailedException : Exception
	{
		readonly ReadOnlyCollection<ValidationError> errors;

		public WorkflowValidationFailedException(string message, ValidationErrorCollection errors) : base(message)
		{
			this.errors = new ReadOnlyCollection<ValidationError>(new List<ValidationError>(errors));
		}

		public ReadOnlyCollection<ValidationError> Errors
		{
			get { return errors; }
		}
	}
}
