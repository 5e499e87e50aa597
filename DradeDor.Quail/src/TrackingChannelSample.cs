/*
 * A workflow tracking channel that turns tracking records into the same tagged console lines the
 * steps write, so workflow and activity progress appears alongside step results. Send picks a
 * writer by record type, and each record is written as a name line followed by status or info
 * lines. Workflow events other than Exception are logged under the name Workflow, activity records
 * are logged only for states other than Faulting and Closed, and user records are always logged.
 */
namespace DradeDor.Quail
{
    using System;
    using System.Workflow.Runtime.Tracking;

    public class TrackingChannelSample : TrackingChannel
    {
        private TrackingParameters parameters;

        protected TrackingChannelSample()
            : base()
        {
        }

        // Overloaded constructor
        public TrackingChannelSample(TrackingParameters parameters)
        {
            this.parameters = parameters;
        }

        // This is the method in TrackingChannel that must be overridden.
        protected override void Send(TrackingRecord record)
        {
            //
            // Check for the type of incoming record
            //
            if (record is WorkflowTrackingRecord)
            {
                // write out the workflow tracking record
                WriteWorkflowTrackingRecord((WorkflowTrackingRecord)record);
            }
            // Separate ifs are enough because a record is only one of these sibling types, so at
            // most one branch runs.
            if (record is ActivityTrackingRecord)
            {
                // write out the activity tracking record
                WriteActivityTrackingRecord((ActivityTrackingRecord)record);
            }
            if (record is UserTrackingRecord)
            {
                // write out the user tracking record
                WriteUserTrackingRecord((UserTrackingRecord)record);
            }
        }

        protected override void InstanceCompletedOrTerminated()
        {
        }

        // Helper method to format a workflow tracking record
        private static void WriteWorkflowTrackingRecord(WorkflowTrackingRecord workflowTrackingRecord)
        {
            if (workflowTrackingRecord.TrackingWorkflowEvent != TrackingWorkflowEvent.Exception)
            {
                Console.WriteLine(StringResources.ActivityName("Workflow"));
                Console.WriteLine(StringResources.ActivityStatus(workflowTrackingRecord.TrackingWorkflowEvent.ToString()));
            }
        }

        // Helper method to format an activity tracking record
        private static void WriteActivityTrackingRecord(ActivityTrackingRecord activityTrackingRecord)
        {
            // Faulting and Closed are left to the step's own lines; an Executing record, for
            // example, adds a row with status Executing and the activity type name as info.
            if (activityTrackingRecord.ExecutionStatus != System.Workflow.ComponentModel.ActivityExecutionStatus.Faulting &&
                activityTrackingRecord.ExecutionStatus != System.Workflow.ComponentModel.ActivityExecutionStatus.Closed)
            {
                Console.WriteLine(StringResources.ActivityName(activityTrackingRecord.QualifiedName));
                Console.WriteLine(StringResources.ActivityStatus(activityTrackingRecord.ExecutionStatus.ToString()));
                Console.WriteLine(StringResources.ActivityInfo(activityTrackingRecord.ActivityType.Name));
            }
        }

        // Helper method to format a user tracking record
        private static void WriteUserTrackingRecord(UserTrackingRecord userTrackingRecord)
        {
            Console.WriteLine(StringResources.ActivityName(userTrackingRecord.QualifiedName));
            Console.WriteLine(StringResources.ActivityInfo(userTrackingRecord.ActivityType.FullName));
            // UserData is written through ToString, so the text shown depends on the data's type.
            Console.WriteLine(StringResources.ActivityInfo(userTrackingRecord.UserData.ToString()));
        }
    }
}
