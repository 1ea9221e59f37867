using System;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Runtime.ConstrainedExecution;
using System.Runtime.CompilerServices;

namespace Intel.EVLEVIA.Common.Unsafe
{
    /// <summary>
    /// Handles encryption / decryption / password strength checking etc.
    /// </summary>
    public static class PasswordProtection
	{
		#region Private Definitions
		// Most password break time calculations wait 30 sec between password tries
		// We wait here one second. It is not statistically significant as we work
		// with really big numbers
		private const int NoHwTrysPerSecond = 100000; // Tries with no ME are slower
		private const int TrysPerSecond = 100000; // As the ME is locked for 30 seconds, no dictionary attack is reasonable and no timeframs has to be mentioned


		// Times for break time calculation
		private enum Times:long
		{
			Second      = 1,
			Minute      = 60,
			Hour        = Minute * 60,
			Day         = Hour * 24,
			Week        = Day * 7,
			Month       = Week * 4, 
			Year        = Month * 12,
			Decade      = Year * 10,
			Century     = Decade * 10,
			Millenium   = Century * 10
		}

		/// <summary>
		/// Ascending thresholds in seconds that CalculateStrengthScale walks in order; six entries
		/// give scores 0 to 6, and the order must stay ascending or the scale breaks.
		/// </summary>
		private static readonly long[] BreakTime = new long[]
		{
			(long)Times.Hour,
			(long)Times.Day * 2,
			(long)Times.Week * 4,
			(long)Times.Year,
			(long)Times.Decade,
			(long)Times.Year * 1000
		};

		// Characters count for diversity calculation
		private const int Spaces    = 1;
		private const int Numerals  = 10;
		private const int Lowercase = 26;
		private const int Uppercase = 26;
		private const int Symbols   = 33;
		private static int _passwordStrength = 0;

		#endregion

        /// <summary>
        /// Calculates the strength of the password
        /// </summary>
        /// <param name="password">Input password which is checked</param>
        /// <returns>Value in the range between 0 (weak) and 6 (strong)</returns>
        /// <remarks>Algorithm was developed according to recommendations found on page
        /// http://www.microsoft.com/intlkb/maintain/executive_advice_strong_passwords.mspx </remarks>
        public static PasswordStrengths CalculatePasswordStrength(SecureString password)
        {
            int diversity = CalculateDiversity(password);
            double complexity = CalculateComplexity(password.Length, diversity);
            double breakTime = CalculateBreakTime(complexity);

            // Stored in a static field so CheckRemediationAnswersStrength can compare against it;
            // the field is shared by all callers and threads, and it is 0 until a password has
            // been rated.
            _passwordStrength = CalculateStrengthScale(breakTime);

            return (PasswordStrengths)_passwordStrength;
        }

        /// <summary>
        /// Calculates remediation answers strength.
        /// </summary>
        /// <param name="s1">First answer.</param>
        /// <param name="s2">Second answer.</param>
        /// <param name="s3">Third answer.</param>
        /// <remarks>
        /// The answers are joined in the order s1, s2, s3 and compared with the strength of the last checked password.
        /// </remarks>
        /// <returns>true in case of success, false - otherwise.</returns>
        /// <see cref="CalculatePasswordStrength"/>
        public static bool CheckRemediationAnswersStrength(string s1, string s2, string s3)
        {
            // A null answer joins as an empty string; if all three are null the result is empty,
            // the diversity is 0 and the strength is 0.
            string str = s1 + s2 + s3;
            int diversity = CalculateDiversity(str);
            double complexity = CalculateComplexity(str.Length, diversity);
            double breakTime = CalculateBreakTime(complexity);
            int pwdStrength = CalculateStrengthScale(breakTime);
            // Answers pass when they rate at least as strong as the last password rated by
            // CalculatePasswordStrength, whichever caller rated it.
            if (pwdStrength < _passwordStrength) return false;
            return true;
        }
		/// <summary>
		/// Calculates the diversity of the password based on the usage
		/// of spaces, alphanumerics  and symbols
		/// </summary>
		/// <param name="passwordToCheck">Input password</param>
		/// <returns></returns>
        private static int CalculateDiversity(SecureString passwordToCheck)
        {
            if (passwordToCheck == null) return 0;
            int nDiversity = 0;
            IntPtr passPtr = IntPtr.Zero;
            // The cleanup delegate runs even if the body throws, so the unmanaged BSTR copy is
            // zeroed and freed in every case.
            GuaranteedCleanup.ExecuteCodeWithGuaranteedCleanup(
                (_) =>
                {
                    passPtr = Marshal.SecureStringToBSTR(passwordToCheck);
                    if (passPtr == IntPtr.Zero)
                    {
                        nDiversity = 0;
                        return;
                    }
                    bool hasDigit = false, hasSymbol = false, hasUCLetter = false, hasLCLetter = false, hasSpace = false;
                    unsafe
                    {
                        char* ptr;
                        // Scanning stops at the first NUL, so characters after an embedded NUL are
                        // not counted.
                        for (ptr = (char*)passPtr.ToPointer(); *ptr != '\0'; ptr += 1)
                        {
                            // Branches are exclusive and checked in order: a character counts
                            // toward only the first class it matches, and characters outside all
                            // five classes add nothing.
                            if (char.IsDigit(*ptr)) hasDigit = true;
                            else if (char.IsUpper(*ptr)) hasUCLetter = true;
                            else if (char.IsLower(*ptr)) hasLCLetter = true;
                            else if (*ptr == ' ') hasSpace = true;
                            else if (".,;:<>{}[]`!@#$%^&*()-_=+-*/".IndexOf(*ptr) >= 0) hasSymbol = true;
                        }
                    }
                    if (hasUCLetter)
                    {
                        nDiversity += PasswordProtection.Uppercase;
                    }
                    if (hasLCLetter)
                    {
                        nDiversity += PasswordProtection.Lowercase;
                    }
                    if (hasSpace)
                    {
                        nDiversity += PasswordProtection.Spaces;
                    }
                    if (hasDigit)
                    {
                        nDiversity += PasswordProtection.Numerals;
                    }
                    if (hasSymbol)
                    {
                        nDiversity += PasswordProtection.Symbols;
                    }
                },
                (_, __) =>
                {
                    if (passPtr != IntPtr.Zero)
                    {
                        Marshal.ZeroFreeBSTR(passPtr);
                    }
                }, null);
            // Range is 0 to 96, for example letters of both cases plus digits give 26 + 26 + 10 =
            // 62.
            return nDiversity;
        }

		/// <summary>
		/// Calculates the diversity of the password based on the usage
		/// of spaces, alphanumerics  and symbols
		/// </summary>
		/// <param name="str">Input password</param>
		/// <returns></returns>
		private static int CalculateDiversity(string str)
		{
			int nDiversity = 0;
		    // Unlike the SecureString overload, any letter that is not upper case counts here,
		    // including caseless letters.
		    if (HasLowerLetter(str))
		    {
		        nDiversity += PasswordProtection.Lowercase;
		    }

		    // Check if we have upper letters
			if (Regex.Match(str, @"[\p{Lu}]").Success)
			{
				nDiversity += PasswordProtection.Uppercase;
			}

			// Check for spaces
			if (Regex.Match(str, @"[\p{Zs}]").Success)
			{
				nDiversity += PasswordProtection.Spaces;
			}

			// Check for numerical values
			if (Regex.Match(str, @"[\p{Nd}\p{No}]").Success)
			{
				nDiversity += PasswordProtection.Numerals;
			}

			// Check for punctuation and symbols
			if (Regex.Match(str, @"[\p{P}\p{S}]").Success)
			{
				nDiversity += PasswordProtection.Symbols;
			}

			return nDiversity;
		}

        private static bool HasLowerLetter(string str)
        {
            foreach (char c in str)
            {
                if (char.IsLetter(c) && !char.IsUpper(c)) return true;
            }
            return false;
        }

		/// <summary>
		/// Calculates complexity of the password
		/// </summary>
		/// <param name="nLength">Length of password</param>
		/// <param name="nDiversity">Diversity of password (use <see cref="CalculateDiversity(string)"/>)</param>
		/// <returns></returns>
		/// <remarks>Complexity equals to nDiversity^nLength = 95^8</remarks>
		private static double CalculateComplexity(int nLength, int nDiversity) 
		{
			// 0^0 is 1, so an empty password gets complexity 1. Large inputs reach double infinity
			// rather than overflowing, and infinity still lands in the top score. Example: 62^8 is
			// about 2.18e14.
			return Math.Pow((double)nDiversity, (double)nLength);
		}

		/// <summary>
		/// Calculates the break time of the password
		/// </summary>
		/// <param name="nComplexity">Complexity of password (use <see cref="CalculateComplexity"/>)</param>
		/// <returns>Normalized value of break time in seconds according to breakTime calculations</returns>
		private static double CalculateBreakTime(double nComplexity)
		{
			// Most password break time calculations wait 30 sec between password tries
			// We wait here one second. It is not statistically significant as we work
			// with really big numbers
			return nComplexity / PasswordProtection.TrysPerSecond;
		}

        /// <summary>
        /// Calculates a scale for break time
        /// </summary>
        /// <param name="nBreakTime"></param>
        /// <returns>Value in the range between 0 (weak) and 6 (strong)</returns>
		private static int CalculateStrengthScale(double nBreakTime)
		{
			int nLastItem = BreakTime.Length;

			int i = 0;
			// Returns the index of the first threshold not below the time, or BreakTime.Length (6)
			// when the time exceeds them all.
			for (; i < nLastItem; i++)
			{
				if (nBreakTime <= BreakTime[i])
				{
					break;
				}
			}
			return i;
		}

		#region Obsolete code.
		/// <summary>
		/// Calculate strength of user credentials
		/// </summary>
		/// <remarks>
		/// To dear maintainer!
		/// At this moment function looks suspicious. It would be better to test it prior(!) using in code.
		/// </remarks>
        [Obsolete("This method is not used anywhere. Please use strong algorithm")]
		public static PasswordStrengths CalculateStrength(string password)
		{
			if (string.IsNullOrEmpty(password))
				return PasswordStrengths.Weak;

			if (password.Length <= 4)
				return PasswordStrengths.WeakMedium;

			int levelCheck = 0;

			// Check password length
			if (password.Length >= 8)
				levelCheck++;
			if (password.Length >= 12)
				levelCheck++;

			// Look for digits
			if (Regex.IsMatch(password, @"\d"))
				levelCheck++;

			// Look for lower case letters
			if (Regex.IsMatch(password, @"[a-z]"))
				levelCheck++;

			// Look for upper case letters
			if (Regex.IsMatch(password, @"[A-Z]"))
				levelCheck++;

			// Look for special characters...
			if (Regex.IsMatch(password, @"[!,@,#,$,%,^,&,*,?,_,~,-,(,)]"))
				levelCheck++;

			// The count runs from 0 to 6 and maps directly onto PasswordStrengths.
			return (PasswordStrengths)levelCheck;
		}

		/// <summary>
		/// Check password for suspicious content
		/// </summary>
		/// <param name="input">Input</param>
		/// <returns>true in case of success, false otherwise</returns>
		/// <remarks>Check to see if user is using Space character password</remarks>
        [Obsolete("This method is not used anywhere. Consider to use more effective and up-to-date implementation")]
		public static bool CheckSuspiciousPassword(SecureString input)
		{
			if (input == null || input.Length == 0)
				return false;

			// A string of spaces of the same length, so the equality check is true only when the
			// input is all spaces.
			SecureString space = new SecureString();

			for (int i = 0, length = input.Length; i < length; i++)
			{
				space.AppendChar(' ');
			}
			space.MakeReadOnly();

			return SecurityUtilsUnsafe.SecureStringEqual(input, space);
		}
		#endregion
	}

	/// <summary>
	/// Various security helper functions
	/// </summary>
	public static class SecurityUtilsUnsafe
	{
		/// <summary>
		/// Grouped as 10 digits, 26 upper case, 26 lower case and 28 symbols; the order and sizes
		/// must match CharsGroupSizes, because an index is built by adding the sizes of the earlier
		/// groups.
		/// </summary>
		private static readonly char[] AllChars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz~!@#$%^&*()-+=[]{}\\|;'`<>./?".ToCharArray();
		private static readonly int[] CharsGroupSizes = new int[] { 10, 26, 26, 28 };

        /// <summary>
		/// Generate strong random password
		/// </summary>
		/// <param name="len">Generated string length</param>
		/// <returns>Randomized string</returns>
		public static SecureString GenerateRandomStrongPassword(int len)
		{
			RNGCryptoServiceProvider cryptoProvider = new RNGCryptoServiceProvider();
			SecureString password = new SecureString();
			// One random byte is used per output character, plus extra bytes read from the end for
			// the shuffle. A negative len throws here.
			byte[] bytes = new byte[len + CharsGroupSizes.Length * 2];
		    GuaranteedCleanup.ExecuteCodeWithGuaranteedCleanup(
		        (_) =>
		        {
                    cryptoProvider.GetBytes(bytes);
                    // Creating an array of possible letter types like: [a/A/#/*]
                    int[] groupIndexes = new int[Math.Max(len, CharsGroupSizes.Length)];
                    for (int i = 0; i < CharsGroupSizes.Length; i++)
                    {
                        groupIndexes[i] = i;
                    }

                    // Filling the rest of the array with a randomly chosen letter type                
                    for (int i = CharsGroupSizes.Length; i < groupIndexes.Length; i++)
                    {
                        // Bytes at these same indices are reused later to pick the character
                        // inside each group, so the group choice and the character choice are tied
                        // together.
                        groupIndexes[i] = (int)bytes[i] % CharsGroupSizes.Length;
                    }

                    // Shuffle the values for a random order
                    if (groupIndexes.Length > 1 && bytes.Length >= groupIndexes.Length)
                    {
                        for (int i = 0; i < groupIndexes.Length; i++)
                        {
                            int swap = groupIndexes[i];
                            // Indexes from the end of the byte array so the shuffle draws on the
                            // trailing extra bytes first.
                            int j = (int)bytes[bytes.Length - 1 - i] % groupIndexes.Length;
                            groupIndexes[i] = groupIndexes[j];
                            groupIndexes[j] = swap;
                        }
                    }

                    for (int i = 0; i < len; i++)
                    {
                        int sz = CharsGroupSizes[groupIndexes[i]];
                        int idx = (int)bytes[i] % sz;
                        // Moves the in-group index up to the start of the chosen group in
                        // AllChars. Example: group 2 (lower case) with idx 3 becomes 3 + 10 + 26 =
                        // 39, which is 'd'.
                        if (groupIndexes[i] > 0)
                        {
                            for (int j = 0; j < groupIndexes[i]; j++) idx += CharsGroupSizes[j];
                        }
                        password.AppendChar((char)(AllChars[idx]));
                    }
                    password.MakeReadOnly();
                },
                (_, __) => Array.Clear(bytes, 0, bytes.Length), null);
		    return password;
		}

        public static SecureString ComputeSHA256Hash(SecureString input)
        {
            return ComputeSHA256Hash(input, false);
        }

        [Obsolete("Please do not use this method any more. It has security issue with unnecessary data.")]
        public static SecureString ComputeSHA256HashLegacy(SecureString input)
        {
            return ComputeSHA256Hash(input, true);
        }
		private static SecureString ComputeSHA256Hash(SecureString input, bool legacy)
		{
			SecureString aSecureString = new SecureString();
            SHA256 sha = new SHA256Cng();

            // The legacy path uses one byte per character; the current path uses the two UTF-16
            // bytes per character, so the two give different hashes for the same input.
            int countXInt = legacy ? input.Length : input.Length * 2;
			byte[] inputBytes = new byte[countXInt];
            byte[] computeHashBytes = new byte[sha.HashSize / 8];
            char[] base64Chars = new char[computeHashBytes.Length * 2];
            IntPtr pstr = IntPtr.Zero;
            GuaranteedCleanup.ExecuteCodeWithGuaranteedCleanup(
                (_) =>
                {
                    if (legacy)
                    {
                        // undesigned bug of original code compatibility
                        for (int i = 0; i + 1 < input.Length; i++)
                        {
                            IntPtr ptr = Marshal.SecureStringToGlobalAllocAnsi(input);
                            char ch;
                            unsafe
                            {
                                ch = *((char*)(ptr.ToPointer()) + i);
                            }
                            Marshal.ZeroFreeGlobalAllocAnsi(ptr);
                            inputBytes[i] = (byte)ch;
                        }
                    }
                    else
                    {
                        pstr = Marshal.SecureStringToGlobalAllocUnicode(input);
                        // Copies exactly Length * 2 bytes and leaves out the terminating NUL.
                        Marshal.Copy(pstr, inputBytes, 0, inputBytes.Length);
                    }

                    sha.ComputeHash(inputBytes, 0, inputBytes.Length).CopyTo(computeHashBytes, 0);

                    var hashStr = Convert.ToBase64String(computeHashBytes);
                    hashStr.ToCharArray().CopyTo(base64Chars, 0);

                    // Base64 of a 32-byte hash is 44 characters, so base64Chars (64 long) ends in
                    // 20 NUL characters, and those become part of the returned SecureString.
                    aSecureString = base64Chars.ConvertToSecureString();
                },
                (_, __) =>
                {
                    Array.Clear(inputBytes, 0, inputBytes.Length);
                    Array.Clear(computeHashBytes, 0, computeHashBytes.Length);
                    Array.Clear(base64Chars, 0, base64Chars.Length);
                    if (pstr != IntPtr.Zero)
                    {
                        if (legacy)
                        {
                            Marshal.ZeroFreeGlobalAllocAnsi(pstr);
                        }
                        else
                        {
                            Marshal.ZeroFreeGlobalAllocUnicode(pstr);
                        }
                    }
                }, null);
			return aSecureString;
		}

		#region RSA encryption

		/// <summary>
		/// Encrypts password using public key of RSA algorithm
		/// </summary>
		/// <param name="input">Password to encrypt</param>
		/// <param name="publicKey">Public key</param>
		/// <returns></returns>
		public static byte[] EncryptSymmetricKeyWithPublicKey(SecureString input, RSAParameters publicKey)
		{
			if (input == null) return null;
			byte[] bytes = new byte[input.Length * 2];
			IntPtr pstr = IntPtr.Zero;
			byte[] output = null;
            GuaranteedCleanup.ExecuteCodeWithGuaranteedCleanup(
                (_) =>
                {
                    pstr = Marshal.SecureStringToGlobalAllocUnicode(input);
                    Marshal.Copy(pstr, bytes, 0, bytes.Length);
                    RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
                    rsa.ImportParameters(publicKey);
                    // Uses OAEP padding; the plaintext is the UTF-16 bytes of the input, which
                    // limits the input length to what the key size allows with OAEP.
                    output = rsa.Encrypt(bytes, true);
                },
                
                (_, __) =>
                {
                    Array.Clear(bytes, 0, bytes.Length);
                    if (pstr != IntPtr.Zero)
                    {
                        Marshal.ZeroFreeGlobalAllocUnicode(pstr);
                    }
                }, null);
            return output;
		}

		/// <summary>
		/// Decrypts password with given RSA instance
		/// </summary>
		/// <param name="input">Password being decrypted</param>
		/// <param name="rsa">RSA algorithm instance</param>
		/// <returns></returns>
		public static SecureString DecryptSymmetricKeyWithRsa(byte[] input,
			RSACryptoServiceProvider rsa)
		{
			if (input == null) return null;
            SecureString aSecureString = new SecureString();
			byte[] decryptedPassword = null;
			char[] chars = null;
            GuaranteedCleanup.ExecuteCodeWithGuaranteedCleanup(
                (_) =>
                {
                    // Must use OAEP to match EncryptSymmetricKeyWithPublicKey. The result is read
                    // as UTF-16, which is how the encrypt side wrote it.
                    decryptedPassword = rsa.Decrypt(input, true);
                    chars = System.Text.Encoding.Unicode.GetChars(decryptedPassword);
                    aSecureString = SecurityUtilsUnsafe.ConvertToSecureString(chars);
                },
                (_, __) =>
                {
                    if (decryptedPassword != null)
                    {
                        Array.Clear(decryptedPassword, 0, decryptedPassword.Length);
                    }
                    if (chars != null)
                    {
                        Array.Clear(chars, 0, chars.Length);
                    }
                }, null);
			return aSecureString;
		}

		#endregion
	
		#region SecureString methods

		/// <summary>
		/// Compares two secure strings taking into account all the stuff constraints
		/// </summary>
		/// <param name="s1">First secure string</param>
		/// <param name="s2">Second secure string</param>
		/// <returns>true if both strings are equal, false otherwise</returns>
		public static bool SecureStringEqual(SecureString s1, SecureString s2)
		{
			if (s1 == null)
			{
				throw new ArgumentNullException("s1");
			}

			if (s2 == null)
			{
				throw new ArgumentNullException("s2");
			}

			// The lengths are compared first, so the loop below can stop at the first NUL in
			// either string.
			if (s1.Length != s2.Length)
			{
				return false;
			}

            IntPtr bstr1 = IntPtr.Zero, bstr2 = IntPtr.Zero;
			bool eq = true;
            GuaranteedCleanup.ExecuteCodeWithGuaranteedCleanup(
                (_) =>
                {
                    bstr1 = Marshal.SecureStringToBSTR(s1); // Appends (null)
                    bstr2 = Marshal.SecureStringToBSTR(s2); // Appends (null)

                    unsafe
                    {
                        char* p1, p2;
                        // The comparison stops at the first mismatch, so its running time depends
                        // on where the strings differ. Two strings that match up to an embedded
                        // NUL compare as equal.
                        for (p1 = (char*)bstr1.ToPointer(), p2 = (char*)bstr2.ToPointer();
                            *p1 != 0 && *p2 != 0; p1++, p2++)
                        {
                            if (*p1 != *p2)
                            {
                                eq = false;
                                break;
                            }
                        }
                    }
                },
                (_, __) =>
                {
                    if (bstr1 != IntPtr.Zero)
                    {
                        Marshal.ZeroFreeBSTR(bstr1);
                    }
                    if (bstr2 != IntPtr.Zero)
                    {
                        Marshal.ZeroFreeBSTR(bstr2);
                    }
                }, null);
			return eq;
		}
		#endregion

        /// <summary>
        /// Checks if the password matches the password requirements in the SCM SDD.
        /// 
        /// Precondition: Input cannot contain a null character.
        /// </summary>
        public static bool SecurePasswordCheck(System.Security.SecureString passwordToCheck)
        {
            if (passwordToCheck == null) return false;
            IntPtr passPtr = IntPtr.Zero;
            bool ok = false;
            GuaranteedCleanup.ExecuteCodeWithGuaranteedCleanup(
                (_) =>
                {
                    passPtr = Marshal.SecureStringToBSTR(passwordToCheck);
                    if (passPtr == IntPtr.Zero)
                    {
                        ok = false;
                        return;
                    }
                    bool hasDigit = false, hasSymbol = false, hasUCLetter = false, hasLCLetter = false;
                    int passwordSz = 0;
                    unsafe
                    {
                        char* ptr;
                        for (ptr = (char*)passPtr.ToPointer(); *ptr != '\0'; ptr += 1)
                        {
                            passwordSz++;
                            if (Char.IsDigit(*ptr)) hasDigit = true;
                            else if (Char.IsUpper(*ptr)) hasUCLetter = true;
                            else if (Char.IsLower(*ptr)) hasLCLetter = true;
                            else if ("[~!@#$%^&*()-+=\\[\\]{}\\\\|;'`<>./?]".IndexOf(*ptr) >= 0) hasSymbol = true;
                        }
                    }
                    // All four character classes and at least 8 characters before the first NUL
                    // are required.
                    ok = hasDigit && hasSymbol && hasUCLetter && hasLCLetter && passwordSz >= 8;
                },
                (_, __) =>
                {
                    if (passPtr != IntPtr.Zero)
                    {
                        Marshal.ZeroFreeBSTR(passPtr);
                    }
                }, null);
            return ok;
        }

        /// <summary>
        /// Convert char array to secure string
        /// </summary>
        /// <param name="input">Input for conversion</param>
        /// <see cref="SecureString"/>
        public static SecureString ConvertToSecureString(this char[] input)
		{
			SecureString aSecureString = new SecureString();

			foreach (char c in input)
			{
				aSecureString.AppendChar(c);
			}
			// The result is read-only; callers cannot append to it. A null array throws.
			aSecureString.MakeReadOnly();

			return aSecureString;
		}

        /// <summary>
        /// Serializes user credentials to XML document
        /// </summary>
        /// <param name="input">Secure string representing user's credentials</param>
        /// <param name="writer">XmlWriter associated to XMLDocument and ready to write</param>
        /// <exception cref="Exception"></exception>
        /// <exception cref="ObjectDisposedException"></exception>
        /// <exception cref="ArgumentException"><paramref name="input"/> has more than 1GB</exception>
        /// <remarks>Input is encoded by BASE64 subset</remarks>
        public static void WriteXml(SecureString input, System.Xml.XmlWriter writer)
        {
            if (input == null)
            {
                writer.WriteString("");
                return;
            }

            // Takes one byte per character from the ANSI conversion, so characters outside the
            // ANSI code page are not kept when written. ReadXml decodes the bytes as ASCII.
            byte[] inputBytes = new byte[input.Length];
            char[] base64Chars = new char[inputBytes.Length * 2];
            IntPtr pstr = IntPtr.Zero;
            // I cannot prove that there is no guarantee it would not be executed,
            // so let's do it safe
            GuaranteedCleanup.ExecuteCodeWithGuaranteedCleanup(
                (_) =>
                {
                    pstr = Marshal.SecureStringToGlobalAllocAnsi(input);
                    Marshal.Copy(pstr, inputBytes, 0, inputBytes.Length);
                    var base64 = System.Convert.ToBase64String(inputBytes);
                    writer.WriteString(base64);
                },
                (_, __) =>
                {
                    Array.Clear(inputBytes, 0, inputBytes.Length);
                    Array.Clear(base64Chars, 0, base64Chars.Length);
                    if (pstr != IntPtr.Zero)
                    {
                        Marshal.ZeroFreeGlobalAllocAnsi(pstr);
                    }
                }, null);
        }

        /// <summary>
        /// Reads XML element 
        /// </summary>
        /// <param name="reader">XmlReader associated to input XML document</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">Null value supplied for <paramref name="reader"/></exception>
        /// <exception cref="ArgumentException"><paramref name="reader"/> points to an element which type
        /// is different from {http://www.w3.org/2001/XMLSchema}ASCII.</exception>
        /// <exception cref="FormatException">Element contains invalid base64 character.</exception>
        /// <remarks>Internal XML element contains data encoded BASE64 subset</remarks>
        public static SecureString ReadXml(System.Xml.XmlReader reader)
        {
            // Returns null without advancing the reader when the current node has no value.
            if (!reader.HasValue) return null;
            byte[] chars = null;
            char[] str = null;
            SecureString ret = null;
            GCHandle gchChars = new GCHandle();
            GCHandle gchStr = new GCHandle();
            GuaranteedCleanup.ExecuteCodeWithGuaranteedCleanup(
                (_) =>
                {
                    unsafe
                    {
                        /*
                         * Since we have possibility to get native code exception in the middle of Alloc call,
                         * we have possibility to reflect this allocation in gch object. That's why the
                         * allocations are done inside constrained regions.
                         */
                        System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
                        chars = Convert.FromBase64String(reader.Value);
                        try
                        {
                        }
                        finally
                        {
                            // pin the array, thus it won't be moved
                            gchChars = GCHandle.Alloc(chars, GCHandleType.Pinned);
                        }
                        // Bytes above 127 decode as '?', so only ASCII text round-trips through
                        // WriteXml and ReadXml.
                        str = System.Text.Encoding.ASCII.GetChars(chars);
                        try
                        {
                        }
                        finally
                        {
                            gchStr = GCHandle.Alloc(str, GCHandleType.Pinned);
                        }
                        fixed (char* arr = str)
                        {
                            ret = new SecureString(arr, str.Length);
                        }
                    }
                },
                (_, __) =>
                {
                    if (chars != null) Array.Clear(chars, 0, chars.Length);
                    if (str != null) Array.Clear(str, 0, str.Length);
                    if (gchChars.IsAllocated) gchChars.Free();
                    if (gchStr.IsAllocated) gchStr.Free();
                }, null);
            // Moves the reader past the value node that was just consumed.
            reader.Read();
            return ret;
        }
    }
}
