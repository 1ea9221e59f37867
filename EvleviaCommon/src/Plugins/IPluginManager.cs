using System.Collections.Generic;

namespace EvleviaCommon.Plugins
{
    /// <summary>
    /// Interface to apply to a plugin manager class with a 
    /// generic type.
    /// </summary>
    /// <typeparam name="T">Type to handle (typically IPlugin type).</typeparam>
    public interface IPluginManager<T>
    {
        /// <summary>
        /// Gets the plugin count.
        /// </summary>
        /// <value>
        /// The plugin count.
        /// </value>
        int PluginCount { get; }

        /// <summary>
        /// Sets the plugin loader.
        /// </summary>
        /// <param name="loader">The loader.</param>
        void SetPluginLoader(IPluginLoader<T> loader);

        /// <summary>
        /// Loads the plugins.
        /// </summary>
        void LoadPlugins();

        /// <summary>
        /// Gets the names of all the plugins.
        /// </summary>
        /// <returns>List of strings of the plugin names</returns>
        IEnumerable<string> GetPluginNames();

        /// <summary>
        /// Gets the plugin.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>Plugin instance</returns>
        T GetPlugin(string name);
    }
}
