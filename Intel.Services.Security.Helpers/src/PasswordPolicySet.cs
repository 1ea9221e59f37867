using System;

namespace Intel.Services.Security.Helpers
{
    /// <summary>
    /// Password policy set class.
    /// </summary>
    public sealed class PasswordPolicySet
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PasswordPolicySet" /> class.
        /// </summary>
        /// <param name="passwordPolicyMinLength">Min password length.</param>
        /// <param name="passwordPolicyMaxLength">Max password length.</param>
        /// <param name="passwordPolicyMinNumCaps">Min number of uppercase characters.</param>
        /// <param name="passwordPolicyMinNumDigits">Min number of digits.</param>
        /// <param name="passwordPolicyMinNumSpecialChars">Min number of special characters.</param>
        /// <param name="passwordPolicyDisallowUsername">Disallow usename as part of the password.</param>
        /// <param name="passwordPolicyDisallowSpaces">Dissallow spaces as part of the password.</param>
        /// <param name="passwordPolicyUsernamePrefixIgnoreCount">
        ///   Number of characters to ignore from the beginning
        ///   of the username string when comparing username and password for similarity.
        /// </param>
        public PasswordPolicySet(UInt32 passwordPolicyMinLength = PasswordPolicyDefaults._defaultMinLength,
                                 UInt32 passwordPolicyMaxLength = PasswordPolicyDefaults._defaultMaxLength,
                                 UInt32 passwordPolicyMinNumCaps = PasswordPolicyDefaults._defaultMinNumCaps,
                                 UInt32 passwordPolicyMinNumDigits = PasswordPolicyDefaults._defaultMinNumDigits,
                                 UInt32 passwordPolicyMinNumSpecialChars = PasswordPolicyDefaults._defaultMinNumSpecialChars,
                                 bool passwordPolicyDisallowUsername = PasswordPolicyDefaults._defaultDisallowUsername,
                                 bool passwordPolicyDisallowSpaces = PasswordPolicyDefaults._defaultDisallowSpaces,
                                 UInt32 passwordPolicyUsernamePrefixIgnoreCount = PasswordPolicyDefaults._defaultUsernamePrefixIgnoreCharCount)
        {
            this.PasswordPolicyDisallowSpaces = passwordPolicyDisallowSpaces;
            this.PasswordPolicyDisallowUsername = passwordPolicyDisallowUsername;
            this.PasswordPolicyMaxLength = passwordPolicyMaxLength;
            this.PasswordPolicyMinLength = passwordPolicyMinLength;
            this.PasswordPolicyMinNumCaps = passwordPolicyMinNumCaps;
            this.PasswordPolicyMinNumDigits = passwordPolicyMinNumDigits;
            this.PasswordPolicyMinNumSpecialChars = passwordPolicyMinNumSpecialChars;
            this.PasswordPolicyUsernamePrefixIgnoreCharCount = passwordPolicyUsernamePrefixIgnoreCount;

            // Validate consistency of settings.
            if (!Utilities.ValidatePasswordPolicySettingsConsistency(this.PasswordPolicyMinLength,
                                                                     this.PasswordPolicyMaxLength,
                                                                     this.PasswordPolicyMinNumCaps,
                                                                     this.PasswordPolicyMinNumDigits,
                                                                     this.PasswordPolicyMinNumSpecialChars))
            {
                throw new PasswordPolicyEnforcerException("Password policy values validation failed.");
            }
        }

        /// <summary>
        /// Gets the value of minimum length of a password.
        /// </summary>
        public UInt32 PasswordPolicyMinLength { get; private set; }

        /// <summary>
        /// Gets the value of maximum length of a password.
        /// </summary>
        public UInt32 PasswordPolicyMaxLength { get; private set; }

        /// <summary>
        /// Gets the value indicating the minimum number of uppercase characters in a password.
        /// </summary>
        public UInt32 PasswordPolicyMinNumCaps { get; private set; }

        /// <summary>
        /// Gets the value indicating the minimum number of digits in a password.
        /// </summary>
        public UInt32 PasswordPolicyMinNumDigits { get; private set; }

        /// <summary>
        /// Gets the value indicating the minimum number of special characters in a password.
        /// </summary>
        public UInt32 PasswordPolicyMinNumSpecialChars { get; private set; }

        /// <summary>
        /// Gets a value indicating whether username should be disallowed as part of the password.
        /// </summary>
        public bool PasswordPolicyDisallowUsername { get; private set; }

        /// <summary>
        /// Gets a value indicating whether spaces should be disallowed in a password.
        /// </summary>
        public bool PasswordPolicyDisallowSpaces { get; private set; }

        /// <summary>
        /// Gets the value indicating the number of characters to ignore from the beginning
        /// of the username string when comparing username and password for similarity.
        /// </summary>
        public UInt32 PasswordPolicyUsernamePrefixIgnoreCharCount { get; private set; }
    }
}
