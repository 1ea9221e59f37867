using System.Management.Instrumentation;

// The WMI classes of this assembly are published in the service's WMI namespace by a decoupled provider.
[assembly: WmiConfiguration(@"root\SynoLor", HostingModel = ManagementHostingModel.Decoupled)]
