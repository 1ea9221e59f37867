using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EvleviaCommon.Localization;

namespace EvleviaCommon.Plugins
{
    /// <summary>
    /// Serves as a front to getting information about 
    /// the loaded plugins.  Before use call LoadPlugins
    /// to initialize the plugins.
    /// </summary>
    /// <typeparam name="T">IPlugin type of the plugin to load.</typeparam>
    public sealed class PluginManager<T> : IPluginManager<T> where T : IPluginBase
    {
        /// <summary>
        /// The lazy instance of this singleton.
        /// </summary>
        private static readonly Lazy<PluginManager<T>> LazyInstance = new Lazy<PluginManager<T>>(() => new PluginManager<T>());

        private PluginManager()
        {
            _pluginLoader = new MefPluginLoader<T>();
        }

        /// <summary>
        /// Signetured plugins that were loaded from the 
        /// plugins directory.
        /// </summary>
        private IEnumerable<T> _plugins = null;

        /// <summary>
        /// Plugin loader class.
        /// </summary>
        private IPluginLoader<T> _pluginLoader;
        private StrongNameCatalog _pluginDirectoryCatalog;

        /// <summary>
        /// Gets this singleton instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static PluginManager<T> Instance
        {
            get { return LazyInstance.Value; }
        }

        /// <summary>
        /// Gets the plugin count.
        /// </summary>
        /// <value>
        /// The plugin count.
        /// </value>
        public int PluginCount
        {
            get 
            {
                if(_plugins != null)
                {
                    return _plugins.Count();
                }

                return -1;
            }
        }

        /// <summary>
        /// Sets the plugin loader.  Optional to overwrite
        /// the default mef loader.
        /// </summary>
        /// <param name="loader">A class deriving from IPluginLoader.</param>
        public void SetPluginLoader(IPluginLoader<T> loader)
        {
            if (loader == null)
            {
                throw new EvleviaException(new ArgumentException("Setting plugin loader to null."));
            }

            _pluginLoader = loader;
        }

        /// <summary>
        /// Loads the plugins. If there has already been an attempt to load
        /// the plugins this will fail.  Must call before using this class.
        /// </summary>
        public void LoadPlugins()
        {
            var pluginsPath = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins"));

            _plugins = _pluginLoader.LoadPlugins(pluginsPath);
            _pluginDirectoryCatalog = _pluginLoader.GetCatalog(pluginsPath);
        }

        /// <summary>
        /// Gets the names of all the plugins.
        /// </summary>
        /// <returns>List of strings of the plugin names</returns>
        public IEnumerable<string> GetPluginNames()
        {
            if(_plugins == null)
            {
                throw new EvleviaException(new InvalidOperationException("Must load plugins before accessing."));
            }

            return _plugins.Select(p => p.Name).ToList();
        }

        /// <summary>
        /// Gets the plugin.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>plugin instance</returns>
        public T GetPlugin(string name)
        {
            if (_plugins == null)
            {
                throw new EvleviaException(new InvalidOperationException("Must load plugins before accessing."));
            }
            if (String.IsNullOrEmpty(name))
            {
                return default(T);
            }
            T result = default(T);
            foreach (var plugin in _plugins.Where(p => !String.IsNullOrEmpty(p.Name) && String.Equals(p.Name, name)))
            {
                result = plugin;
                break;
            }
            return result;
        }
    }
}
