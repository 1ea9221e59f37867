namespace EvleviaCommon.Plugins
{
    public enum PluginState
    {
        Error,          // Invalid plugin, where specified
        Loaded,         // Loaded - no instance
        Running,        // Instance started 
        Stopped         // Instance stopped
    }

    public interface IServicePlugin : IPluginBase
    {
        PluginState State { get; }

        void Start(bool setupforTest);

        void Stop();

        void Unconfigure(string loginToken);
    }

}
