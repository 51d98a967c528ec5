using Xunit;

// The game keeps its state in singletons and one engine frame loop, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
