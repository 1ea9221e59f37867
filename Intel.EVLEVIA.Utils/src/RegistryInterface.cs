/*
 * The product's key under HKEY_LOCAL_MACHINE, where the installer keeps its values (Version and
 * others) and the service keeps a few of its own. Both properties give null when the key does
 * not exist; the caller closes the key it gets.
 */
using Microsoft.Win32;

namespace Intel.EVLEVIA.Utils
{
    public static class RegistryInterface
    {
        private const string EvleviaKeyPath = @"SOFTWARE\Intel\EVLEVIA";

        public static RegistryKey EvleviaRegistryKey
        {
            get { return Registry.LocalMachine.OpenSubKey(EvleviaKeyPath); }
        }

        public static RegistryKey EvleviaRegistryKeyForWrite
        {
            get { return Registry.LocalMachine.OpenSubKey(EvleviaKeyPath, true); }
        }
    }
}
