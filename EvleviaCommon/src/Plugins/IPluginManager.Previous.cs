/*
 * Contract that loads plugins, then lists, counts and fetches them by name.
 */
using System.Collections.Generic;

namespace EvleviaCommon.Plugins
{
    public interface IPluginManager<T> where T: IPluginBase
    {
        void LoadPlugins();
        IEnumerable<string> GetPluginNames();
        T GetPlugin(string name);
        int PluginCount { get; }
    }
}
