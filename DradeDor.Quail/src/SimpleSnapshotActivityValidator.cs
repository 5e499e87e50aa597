/*
 * Applies the snapshot checks unchanged to the simple step, whose Condition is the joined list.
 */
namespace DradeDor.Quail
{
    using System.Workflow.ComponentModel;
    using System.Workflow.ComponentModel.Compiler;
    using System.Workflow.Activities;

    public class SimpleSnapshotActivityValidator : SnapshotActivityValidator
    {
    }
}
