using System.Runtime.InteropServices;

namespace Intel.Manageability.CimFrameworkSPIImpl.wrapper
{
    /// <summary>
    /// Version of the redirection library, filled in by its Init functions.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ImrSdkVersion
    {
        public ushort major;
        public ushort minor;
    }
}
