/*
 * Converts between SecureString, plain strings, char arrays and UTF-8 bytes. Conversions out of a
 * SecureString copy it into an unmanaged buffer, read it, then zero and free that buffer in a
 * finally block. Conversions into a SecureString append one char at a time and usually make the
 * result read-only.
 */
using System;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace Intel.EVLEVIA.Utils
{
    public static class SecurityUtils
    {
        public static string ConvertToString(this SecureString secureString)
        {
            if (secureString == null) return null;
           
            IntPtr valuePtr = IntPtr.Zero;
            try
            {
                valuePtr = Marshal.SecureStringToGlobalAllocUnicode(secureString);
                return Marshal.PtrToStringUni(valuePtr, secureString.Length);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(valuePtr);
            }
        }

        /// <summary>
        /// The result has exactly secureString.Length chars. The BSTR copy is zeroed and freed even
        /// if Marshal.Copy throws. A null argument throws as soon as Length is read.
        /// </summary>
        public static char[] ToCharArray(this SecureString secureString)
        {
            IntPtr intPtr = IntPtr.Zero;
            char[] b = new char[secureString.Length];
            Array.Clear(b, 0, b.Length);

            try
            {
                intPtr = Marshal.SecureStringToBSTR(secureString);
                Marshal.Copy(intPtr, b, 0, b.Length);
            }
            finally
            {
                Marshal.ZeroFreeBSTR(intPtr);
            }
            
            return b;
        }



        public static SecureString ConvertToSecureString(this string str)
        {
            if (str == null) return null;

            SecureString secureString = new SecureString();
            foreach (char ch in str)
                secureString.AppendChar(ch);
            // After this call, any further change to the result throws InvalidOperationException.
            secureString.MakeReadOnly();

            return secureString;
        }
		public static SecureString ConvertToSecureString(this string str, bool readOnly)
		{
			if (str == null) return null;

			SecureString secureString = new SecureString();
			foreach (char ch in str)
				secureString.AppendChar(ch);

			// Passing false leaves the result open to AppendChar and other edits.
			if(readOnly)
				secureString.MakeReadOnly();

			return secureString;
		}

        public static SecureString ConvertToSecureString(ref char[] input)
        {
            SecureString secureString = new SecureString();

            for (int i = 0; i < input.Length; i++)
            {
                secureString.AppendChar(input[i]);
                // Each source char is overwritten with '\0' once it has been copied, so the
                // caller's array is blank afterwards.
                input[i] = '\0';
            }
            secureString.MakeReadOnly();
            return secureString;
        }


        /// <summary>
        /// UTF8Encoding.GetBytes writes no byte-order mark; for example, "ab" gives the two bytes
        /// 0x61 0x62.
        /// </summary>
        public static byte[] StrToByteArray(string str)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            return encoding.GetBytes(str);
        }
        public static string ByteArrayToStr(byte[] encryptedKey)
        {
            return new UTF8Encoding().GetString(encryptedKey);
        }

        public static SecureString ByteArrayToSecureString(this byte[] input)
        {
            string resultStr = ByteArrayToStr(input);
            return resultStr.ConvertToSecureString();
        }
		
        public static byte[] SecureStringToByteArray(this SecureString input)
        {
            // A null input gives a null string here, and StrToByteArray then throws
            // ArgumentNullException.
            string resultStr = input.ConvertToString();
            return StrToByteArray(resultStr);
        }

    }
}
