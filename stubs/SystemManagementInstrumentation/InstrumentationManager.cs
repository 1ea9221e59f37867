// Stand-in for InstrumentationManager of System.Management.Instrumentation, the WMI provider
// runtime, which Mono lacks. Registering an assembly publishes nothing to WMI: the assembly is kept
// in a registry of this process, where a host that serves the WMI classes itself finds it.
using System.Collections.Generic;
using System.Reflection;

namespace System.Management.Instrumentation
{
    public static class InstrumentationManager
    {
        private static readonly List<Assembly> Registered = new List<Assembly>();

        /// <summary>
        /// The registered assemblies, in the order they were registered (the stand-in's own member,
        /// for the host).
        /// </summary>
        public static IList<Assembly> RegisteredAssemblies
        {
            get
            {
                lock (Registered)
                {
                    return Registered.ToArray();
                }
            }
        }

        public static void RegisterAssembly(Assembly assemblyToRegister)
        {
            if (assemblyToRegister == null)
            {
                throw new ArgumentNullException("assemblyToRegister");
            }
            lock (Registered)
            {
                if (!Registered.Contains(assemblyToRegister))
                {
                    Registered.Add(assemblyToRegister);
                }
            }
        }

        public static void UnregisterAssembly(Assembly assemblyToUnregister)
        {
            if (assemblyToUnregister == null)
            {
                throw new ArgumentNullException("assemblyToUnregister");
            }
            lock (Registered)
            {
                Registered.Remove(assemblyToUnregister);
            }
        }
    }
}
