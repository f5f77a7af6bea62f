using Xunit;

// EventRecordSet is a process-wide singleton, so test classes must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
