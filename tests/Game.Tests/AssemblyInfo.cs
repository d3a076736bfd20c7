// The engine stand-in keeps its state in statics: tests run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
