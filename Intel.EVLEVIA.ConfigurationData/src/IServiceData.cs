/*
 * Contract for saving, resetting and reporting the load status of service configuration.
 */
using Intel.EVLEVIA.Common;

namespace Intel.EVLEVIA.ConfigurationData
{
    public interface IServiceData
    {
        void Save();
        void Clear();
        ConfigurationFileLoadStatus FileLoadStatus { get; set; }
    }
}
