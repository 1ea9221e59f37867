/*
 * Minimal contract every plugin shares, exposing only its name.
 */
using EvleviaCommon.Plugins;

namespace EvleviaCommon.Plugins
{
    public interface IPluginBase
    {
        string Name { get; }
    }
}
