using Xunit;

// The tests share the virtual CAN channels of the canlib stand-in: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
