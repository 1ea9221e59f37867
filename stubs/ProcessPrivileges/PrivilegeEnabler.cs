// Stand-in for the ProcessPrivileges library: a PrivilegeEnabler enables the given privileges in
// the access token of a process and, when disposed, disables again those it turned on. On systems
// without Windows access tokens there is nothing to adjust and it does nothing.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace ProcessPrivileges
{
    /// <summary>
    /// This stub's enum names only TakeOwnership, while the library's enum lists the Windows
    /// privileges.
    /// </summary>
    public enum Privilege
    {
        TakeOwnership
    }

    public sealed class PrivilegeEnabler : IDisposable
    {
        private static readonly Dictionary<Privilege, string> PrivilegeNames = new Dictionary<Privilege, string>
        {
            { Privilege.TakeOwnership, "SeTakeOwnershipPrivilege" }
        };

        private const uint TokenAdjustPrivileges = 0x20;
        private const uint TokenQuery = 0x8;
        private const uint SePrivilegeEnabled = 0x2;
        private const int ErrorNotAllAssigned = 1300;

        private readonly IntPtr _token;
        private readonly List<Luid> _enabled = new List<Luid>();

        public PrivilegeEnabler(Process process, params Privilege[] privileges)
        {
            // Off Windows NT this stub returns before opening a token, so the handle stays zero
            // and Dispose returns at once; the library itself works only on Windows.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return;
            }

            if (!NativeMethods.OpenProcessToken(process.Handle, TokenAdjustPrivileges | TokenQuery, out _token))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            foreach (var privilege in privileges)
            {
                Luid luid;
                if (!NativeMethods.LookupPrivilegeValue(null, PrivilegeNames[privilege], out luid))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
                if (Adjust(luid, SePrivilegeEnabled))
                {
                    _enabled.Add(luid);
                }
            }
        }

        public void Dispose()
        {
            if (_token == IntPtr.Zero)
            {
                return;
            }

            foreach (var luid in _enabled)
            {
                Adjust(luid, 0);
            }
            NativeMethods.CloseHandle(_token);
        }

        /// <summary>
        /// Returns false when the token does not hold the privilege at all.
        /// </summary>
        private bool Adjust(Luid luid, uint attributes)
        {
            var state = new TokenPrivileges { PrivilegeCount = 1, Luid = luid, Attributes = attributes };
            if (!NativeMethods.AdjustTokenPrivileges(_token, false, ref state, 0, IntPtr.Zero, IntPtr.Zero))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
            return Marshal.GetLastWin32Error() != ErrorNotAllAssigned;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct Luid
        {
            public uint LowPart;
            public int HighPart;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct TokenPrivileges
        {
            public uint PrivilegeCount;
            public Luid Luid;
            public uint Attributes;
        }

        private static class NativeMethods
        {
            [DllImport("advapi32.dll", SetLastError = true)]
            internal static extern bool OpenProcessToken(IntPtr processHandle, uint desiredAccess, out IntPtr tokenHandle);

            [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
            internal static extern bool LookupPrivilegeValue(string systemName, string name, out Luid luid);

            [DllImport("advapi32.dll", SetLastError = true)]
            internal static extern bool AdjustTokenPrivileges(IntPtr tokenHandle, bool disableAllPrivileges, ref TokenPrivileges newState, uint bufferLength, IntPtr previousState, IntPtr returnLength);

            [DllImport("kernel32.dll", SetLastError = true)]
            internal static extern bool CloseHandle(IntPtr handle);
        }
    }
}
