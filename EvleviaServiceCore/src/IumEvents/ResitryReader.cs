/*
 * Implements IRegistryReader by opening the requested hive and view on each call and closing both
 * keys afterwards.
 */
using Microsoft.Win32;

namespace EvleviaServiceCore.IumEvents
{
    public class ResitryReader : IRegistryReader
    {
        public object GetValue(RegistryHive hKey, RegistryView view, string keyName, string valueName, object defaultValue)
        {
            using (RegistryKey r0 = RegistryKey.OpenBaseKey(hKey, view))
            {
                using (RegistryKey r1 = r0.OpenSubKey(keyName))
                {
                    // A missing subkey and a missing value both return defaultValue.
                    return r1 != null ? r1.GetValue(valueName, defaultValue) : defaultValue;
                }
            }
        }

        public void SetValue(RegistryHive hKey, RegistryView view, string keyName, string valueName, object newValue)
        {
            using (RegistryKey r0 = RegistryKey.OpenBaseKey(hKey, view))
            {
                using (RegistryKey r1 = r0.OpenSubKey(keyName, true))
                {
                    // The subkey is opened writable. If it does not exist the write is silently
                    // skipped, because the subkey is never created here.
                    if (r1 == null)
                        return;
                    r1.SetValue(valueName, newValue);
                }
            }
        }
    }
}
