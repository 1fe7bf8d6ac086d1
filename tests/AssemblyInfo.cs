// One world at a time: the engine stand-in is static, so tests run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
