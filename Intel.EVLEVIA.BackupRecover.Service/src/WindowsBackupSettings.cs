/*
 * Reads the display name of the scheduled backup's target device from the local machine registry.
 */
using System;
using Microsoft.Win32;

namespace Intel.EVLEVIA.BackupRecover.Service
{
    class WindowsBackupSettings
    {
        public static string PresentableName
        {
            get
            {
                string key = @"Software\Microsoft\Windows\CurrentVersion\WindowsBackup\ScheduleParams\TargetDevice";

                RegistryKey reg = Registry.LocalMachine.OpenSubKey(key);
                if (reg == null)
                {
                    // A missing key throws rather than returning null, while a missing value
                    // returns null.
                    throw new Exception("Open reg failed");
                }
                string result = (string)reg.GetValue("PresentableName");
                reg.Close();
                return result;
            }
        }
    }
}
