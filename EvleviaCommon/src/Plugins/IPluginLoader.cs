using System.Collections.Generic;
using System.IO;

namespace EvleviaCommon.Plugins
{
    /// <summary>
    /// Interface for a plugin loader, to be defined and implemented by 
    /// the EVLEVIA project.  This interface is geared towards IPlugin types,
    /// but can be altered for any reflection type implementing the interface.
    /// </summary>    
    public interface IPluginLoader<T>
    {
        /// <summary>
        /// This method should load in all of the plugins from the
        /// specified directory.  The expectation is that the 
        /// implementor of this interface would apply a signature
        /// check to the plugins before loading them in, thus preventing
        /// other developers to create malicious code to intertwine with
        /// evlevia.  This however is not a requirement of the implementation.
        /// </summary>
        /// <param name="pluginPath">Path to the plugins folder.</param>
        /// <returns>Enumerable of IPlugins that were found and created.</returns>
        IEnumerable<T> LoadPlugins(DirectoryInfo pluginPath);

        /// <summary>
        /// Returns the StrongNameCatalog used for retrieving the strongnamed assemblies in the plugin directory.
        /// </summary>
        /// <param name="pluginPath"></param>
        /// <returns>StrongNameCatalog of the plugin directory.</returns>
        StrongNameCatalog GetCatalog(DirectoryInfo pluginPath);
    }
}
