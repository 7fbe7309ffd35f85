using Xunit;

// Windows Forms under Mono and the files beside the runner are shared: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
