// The engine stand-in keeps one scene and one clock per process, as the engine does: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
