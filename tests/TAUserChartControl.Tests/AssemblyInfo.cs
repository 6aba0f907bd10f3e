using Xunit;

// The licence state and the application folder's data files are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
