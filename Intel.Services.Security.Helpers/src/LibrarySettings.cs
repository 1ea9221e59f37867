using System;
using System.Configuration;

namespace Intel.Services.Security.Helpers
{
    /// <summary>
    /// Static library settings class.
    /// </summary>
    public static class LibrarySettings
    {
        /// <summary>
        /// Gets the value of minimum length of a password.
        /// </summary>
        public static UInt32 PasswordPolicyMinLength
        {
            get
            {
                UInt32 retVal = PasswordPolicyDefaults._defaultMinLength;
                string strVal = ConfigurationManager.AppSettings["PasswordPolicyMinLength"];

                if (!string.IsNullOrEmpty(strVal))
                {
                    if (!UInt32.TryParse(strVal.Trim(), out retVal))
                    {
                        retVal = PasswordPolicyDefaults._defaultMinLength;
                    }
                }

                return retVal;
            }
        }

        /// <summary>
        /// Gets the value of maximum length of a password.
        /// </summary>
        public static UInt32 PasswordPolicyMaxLength
        {
            get
            {
                UInt32 retVal = PasswordPolicyDefaults._defaultMaxLength;
                string strVal = ConfigurationManager.AppSettings["PasswordPolicyMaxLength"];

                if (!string.IsNullOrEmpty(strVal))
                {
                    if (!UInt32.TryParse(strVal.Trim(), out retVal))
                    {
                        retVal = PasswordPolicyDefaults._defaultMaxLength;
                    }
                }

                return retVal;
            }
        }

        /// <summary>
        /// Gets the value indicating the minimum number of uppercase characters in a password.
        /// </summary>
        public static UInt32 PasswordPolicyMinNumCaps
        {
            get
            {
                UInt32 retVal = PasswordPolicyDefaults._defaultMinNumCaps;
                string strVal = ConfigurationManager.AppSettings["PasswordPolicyMinNumCaps"];

                if (!string.IsNullOrEmpty(strVal))
                {
                    if (!UInt32.TryParse(strVal.Trim(), out retVal))
                    {
                        retVal = PasswordPolicyDefaults._defaultMinNumCaps;
                    }
                }

                return retVal;
            }
        }

        /// <summary>
        /// Gets the value indicating the minimum number of digits in a password.
        /// </summary>
        public static UInt32 PasswordPolicyMinNumDigits
        {
            get
            {
                UInt32 retVal = PasswordPolicyDefaults._defaultMinNumDigits;
                string strVal = ConfigurationManager.AppSettings["PasswordPolicyMinNumDigits"];

                if (!string.IsNullOrEmpty(strVal))
                {
                    if (!UInt32.TryParse(strVal.Trim(), out retVal))
                    {
                        retVal = PasswordPolicyDefaults._defaultMinNumDigits;
                    }
                }

                return retVal;
            }
        }

        /// <summary>
        /// Gets the value indicating the minimum number of special characters in a password.
        /// </summary>
        public static UInt32 PasswordPolicyMinNumSpecialChars
        {
            get
            {
                UInt32 retVal = PasswordPolicyDefaults._defaultMinNumSpecialChars;
                string strVal = ConfigurationManager.AppSettings["PasswordPolicyMinNumSpecialChars"];

                if (!string.IsNullOrEmpty(strVal))
                {
                    if (!UInt32.TryParse(strVal.Trim(), out retVal))
                    {
                        retVal = PasswordPolicyDefaults._defaultMinNumSpecialChars;
                    }
                }

                return retVal;
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether username should be disallowed as part of the password.
        /// </summary>
        public static bool PasswordPolicyDisallowUsername
        {
            get
            {
                bool retVal = PasswordPolicyDefaults._defaultDisallowUsername;
                string strVal = ConfigurationManager.AppSettings["PasswordPolicyDisallowUsername"];

                if (!string.IsNullOrEmpty(strVal))
                {
                    if (!bool.TryParse(strVal.Trim(), out retVal))
                    {
                        retVal = PasswordPolicyDefaults._defaultDisallowUsername;
                    }
                }

                return retVal;
            }
        }

        /// <summary>
        /// Gets a value indicating whether spaces should be disallowed in a password.
        /// </summary>
        public static bool PasswordPolicyDisallowSpaces
        {
            get
            {
                bool retVal = PasswordPolicyDefaults._defaultDisallowSpaces;
                string strVal = ConfigurationManager.AppSettings["PasswordPolicyDisallowSpaces"];

                if (!string.IsNullOrEmpty(strVal))
                {
                    if (!bool.TryParse(strVal.Trim(), out retVal))
                    {
                        retVal = PasswordPolicyDefaults._defaultDisallowSpaces;
                    }
                }

                return retVal;
            }
        }
        
        /// <summary>
        /// Gets the value indicating the number of characters to ignore from the beginning
        /// of the username string when comparing username and password for similarity.
        /// </summary>
        public static UInt32 PasswordPolicyUsernamePrefixIgnoreCharCount
        {
            get
            {
                UInt32 retVal = PasswordPolicyDefaults._defaultUsernamePrefixIgnoreCharCount;
                string strVal = ConfigurationManager.AppSettings["PasswordPolicyUsernamePrefixIgnoreCharCount"];

                if (!string.IsNullOrEmpty(strVal))
                {
                    if (!UInt32.TryParse(strVal.Trim(), out retVal))
                    {
                        retVal = PasswordPolicyDefaults._defaultUsernamePrefixIgnoreCharCount;
                    }
                }

                return retVal;
            }
        }
    }
}
