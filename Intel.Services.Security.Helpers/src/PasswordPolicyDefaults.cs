using System;

namespace Intel.Services.Security.Helpers
{
    /// <summary>
    /// Default password policy values.
    /// </summary>
    public class PasswordPolicyDefaults
    {
        /// <summary>
        /// The default minimum length.
        /// </summary>
        public const UInt32 _defaultMinLength = 8;

        /// <summary>
        /// The default maximum length.
        /// </summary>
        public const UInt32 _defaultMaxLength = 100;

        /// <summary>
        /// The default minimum number of uppercase characters.
        /// </summary>
        public const UInt32 _defaultMinNumCaps = 1;

        /// <summary>
        /// The default minimum number of digits.
        /// </summary>
        public const UInt32 _defaultMinNumDigits = 1;

        /// <summary>
        /// The default minimum number of special chars.
        /// </summary>
        public const UInt32 _defaultMinNumSpecialChars = 1;

        /// <summary>
        /// The default value to disallow username in the password.
        /// </summary>
        public const bool _defaultDisallowUsername = true;

        /// <summary>
        /// The default value to disallow spaces in the password.
        /// </summary>
        public const bool _defaultDisallowSpaces = true;

        /// <summary>
        /// The default value of the number of characters to ignore from the beginning
        /// of the username string when comparing username and password for similarity.
        /// </summary>
        public const UInt32 _defaultUsernamePrefixIgnoreCharCount = 0;
    }
}
