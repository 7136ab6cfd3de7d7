// The models publish one process-wide service locator and the engine stand-in is one simulated
// network, so the test classes run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
