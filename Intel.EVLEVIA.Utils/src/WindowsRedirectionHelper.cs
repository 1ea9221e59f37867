/*
 * Turns the WOW64 file-system redirection of the calling thread off and back on, so that a 32-bit
 * process reaches the native System32. Where there is no such redirection (a 64-bit process on
 * an old system, or no Windows at all) the calls do nothing and return false.
 */
using System;
using System.Runtime.InteropServices;

namespace Intel.EVLEVIA.Utils
{
    public static class WindowsRedirectionHelper
    {
        public static bool Wow64DisableWow64FsRedirection(ref IntPtr oldValue)
        {
            try
            {
                return NativeMethods.Wow64DisableWow64FsRedirection(ref oldValue);
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                return false;
            }
        }

        public static bool Wow64RevertWow64FsRedirection(IntPtr oldValue)
        {
            try
            {
                return NativeMethods.Wow64RevertWow64FsRedirection(oldValue);
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                return false;
            }
        }

        private static class NativeMethods
        {
            [DllImport("kernel32.dll", SetLastError = true)]
            internal static extern bool Wow64DisableWow64FsRedirection(ref IntPtr oldValue);

            [DllImport("kernel32.dll", SetLastError = true)]
            internal static extern bool Wow64RevertWow64FsRedirection(IntPtr oldValue);
        }
    }
}
