using Xunit;

// The code under test shares static state (Document, DBManager caches, the working directory).
[assembly: CollectionBehavior(DisableTestParallelization = true)]
