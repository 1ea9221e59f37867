using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Intel.EVLEVIA.IsvSdk.Common
{
    /// <summary>
    /// SecureString conversions for the values that WMI methods take as plain characters.
    /// </summary>
    public static class IsvCommomnUtils
    {
        public static string SecureStringToString(SecureString secureString)
        {
            IntPtr bstr = IntPtr.Zero;
            try
            {
                bstr = Marshal.SecureStringToBSTR(secureString);
                return Marshal.PtrToStringBSTR(bstr);
            }
            finally
            {
                if (bstr != IntPtr.Zero)
                {
                    Marshal.ZeroFreeBSTR(bstr);
                }
            }
        }

        /// <summary>
        /// Copies the characters straight from the unmanaged copy, so no managed string holds them
        /// and the caller can clear the array after use.
        /// </summary>
        public static char[] SecureStringToCharArray(this SecureString secureString)
        {
            IntPtr bstr = IntPtr.Zero;
            try
            {
                bstr = Marshal.SecureStringToBSTR(secureString);
                var chars = new char[secureString.Length];
                Marshal.Copy(bstr, chars, 0, chars.Length);
                return chars;
            }
            finally
            {
                if (bstr != IntPtr.Zero)
                {
                    Marshal.ZeroFreeBSTR(bstr);
                }
            }
        }
    }
}
