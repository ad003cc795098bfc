using Xunit;

// The app keeps its state in statics (the resolver, the settings folder, the server address): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
