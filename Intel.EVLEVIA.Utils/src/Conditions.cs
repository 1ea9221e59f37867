/*
 * Conditions of this build and of the machine. This is a pre-production build, and a
 * pre-production build expires: from its expiry date on, IsExpired is true and the programs that
 * check it refuse to enroll or to start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

namespace Intel.EVLEVIA.Utils
{
    public static class Conditions
    {
        private static readonly DateTime PreProductionExpiryDate = new DateTime(2026, 8, 1);

        public static bool IsPreProduction
        {
            get { return true; }
        }

        public static bool IsExpired()
        {
            return IsPreProduction && DateTime.Now >= PreProductionExpiryDate;
        }

        /// <summary>
        /// Whether software is installed that registers itself under the key of
        /// HKEY_LOCAL_MACHINE, in the 64-bit or the 32-bit view; when value names are given, one
        /// of them must be there too.
        /// </summary>
        public static bool FindServiceRegistry(string registryKey, IEnumerable<string> registryValues)
        {
            if (string.IsNullOrEmpty(registryKey))
            {
                return false;
            }

            foreach (var view in new[] { RegistryView.Registry64, RegistryView.Registry32 })
            {
                try
                {
                    using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                    using (var key = baseKey.OpenSubKey(registryKey))
                    {
                        if (key != null && (registryValues == null || !registryValues.Any() || registryValues.Any(value => key.GetValue(value) != null)))
                        {
                            return true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    EvleviaLogger.Instance.Verbose(ex);
                }
            }
            return false;
        }
    }
}
