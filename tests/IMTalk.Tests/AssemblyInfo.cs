using Xunit;

// The program keeps its database, session and dispatcher in static fields, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
