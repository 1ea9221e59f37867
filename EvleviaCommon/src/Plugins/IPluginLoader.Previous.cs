/*
 * Contract for discovering plugins of type T in a directory and building their strong-name
 * catalog.
 */
using System.Collections.Generic;
using System.IO;

namespace EvleviaCommon.Plugins
{
    public interface IPluginLoader<out T> where T : IPluginBase
    {
        IEnumerable<T> LoadPlugins(DirectoryInfo pluginPath);
        StrongNameCatalog GetCatalog(DirectoryInfo pluginPath);
    }
}
