/*
 * The tracking service the designer adds to its workflow runtime: it hands the runtime one
 * TrackingChannelSample per workflow instance, which writes the run's progress to the console
 * (and so to the log list the console points at).
 */
namespace DradeDor.Quail
{
    using System;
    using System.Workflow.Runtime.Tracking;

    public class ConsoleTrackingService : TrackingService
    {
        protected override TrackingChannel GetTrackingChannel(TrackingParameters parameters)
        {
            return new TrackingChannelSample(parameters);
        }
    }
}
