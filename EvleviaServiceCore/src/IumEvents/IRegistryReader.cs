/*
 * Reads and writes Windows registry values, with the hive and the 32- or 64-bit registry view
 * chosen on each call.
 */
using Microsoft.Win32;

namespace EvleviaServiceCore.IumEvents
{
    public interface IRegistryReader
    {
        object GetValue(RegistryHive hKey, RegistryView view, string keyName, string valueName, object defaultValue);
        void SetValue(RegistryHive hKey, RegistryView view, string keyName, string valueName, object newValue);
    }
}
