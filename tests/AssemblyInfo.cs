// The app's tests share one host and one connection, so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
