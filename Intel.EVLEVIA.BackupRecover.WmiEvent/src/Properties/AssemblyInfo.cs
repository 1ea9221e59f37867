using System.Management.Instrumentation;

// The event class of this assembly is published in the service's WMI namespace.
[assembly: Instrumented(@"root\SynoLor")]
