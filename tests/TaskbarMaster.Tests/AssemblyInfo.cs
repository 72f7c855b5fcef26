using Xunit;

// The tests share one stand-in taskbar and the program's static state: they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
