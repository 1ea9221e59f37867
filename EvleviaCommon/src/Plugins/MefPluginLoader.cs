using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;

namespace EvleviaCommon.Plugins
{
    /// <summary>
    /// This class is to load all of the plugins from 
    /// the specified directory.  It will apply a security
    /// check to load only the plugins that are signed 
    /// with the same key in which this assembly was signed with.
    /// </summary>
    /// <typeparam name="T">This must be of type IPlugin as there are imports into a list of this type.</typeparam>
    internal class MefPluginLoader<T> : IPluginLoader<T> where T : IPluginBase
    {
        /// <summary>
        /// The plugins
        /// </summary>
        [ImportMany]
        private IEnumerable<T> _plugins = null;

        /// <summary>
        /// Loads all the plugins from the given directory and
        /// signs all of the plugins that have the given strongname key.
        /// Then extracts all of the plugin instances from the catalog
        /// it created. 
        /// </summary>
        /// <param name="pluginPath">Path to the plugins folder.</param>
        /// <returns>Enumerable of the plugins that were found and created.</returns>
        public IEnumerable<T> LoadPlugins(DirectoryInfo pluginPath)
        {
            var catalog = GetCatalog(pluginPath);
            var container = new CompositionContainer(catalog);
            try
            {
                container.ComposeParts(this);
                return _plugins;

            }
            catch (CompositionException e)
            {
                Logger.WriteDebug("Error composing plugins.", e);
                throw new ArgumentException("Error composing plugins.");
            }
        }

        public StrongNameCatalog GetCatalog(DirectoryInfo pluginPath)
        {
            if (pluginPath == null || !pluginPath.Exists)
            {
                Logger.WriteDebug("Unable to find Plugin folder at " + pluginPath);
                throw new ArgumentException("LoadPlugins received null or invalid plugin directory.");
            }

            return new StrongNameCatalog(pluginPath.FullName);
        }
    }
}
