using System.Management.Instrumentation;

// The event classes of this assembly are published in the service's WMI namespace.
[assembly: Instrumented(@"root\SynoLor")]
