using Xunit;

// The code under test keeps process-wide singletons (Log, FileSystem, input managers).
[assembly: CollectionBehavior(DisableTestParallelization = true)]
