using Xunit;

// The service's singletons (token manager, web socket server, ports 8089-8091) are shared by the tests.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
