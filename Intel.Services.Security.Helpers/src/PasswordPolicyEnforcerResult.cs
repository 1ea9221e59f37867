namespace Intel.Services.Security.Helpers
{
    /// <summary>
    /// Contains results of a password validation. 
    /// </summary>
    public class PasswordPolicyEnforcerResult
    {
        /// <summary>
        /// The current password policy.
        /// </summary>
        private PasswordPolicySet _currentPolicy;

        /// <summary>
        /// Initializes a new instance of the <see cref="PasswordPolicyEnforcerResult"/> class.
        /// </summary>
        /// <param name="currentPolicy">The current password policy to apply.</param>
        public PasswordPolicyEnforcerResult(PasswordPolicySet currentPolicy)
        {
            this.MinLengthPolicySuccess = false;
            this.Success = false;
            this.MaxLengthPolicySuccess = false;
            this.MinNumCapsPolicySuccess = false;
            this.MinNumDigitsPolicySuccess = false;
            this.MinNumSpecialCharsPolicySuccess = false;
            this.DisallowUsernamePolicySuccess = false;
            this.DisallowSpacesPolicySuccess = false;
            this._currentPolicy = currentPolicy;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the password validation was successful.
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// Gets a value indicating whether all compliance criteria were met.
        /// </summary>
        public bool ValidationSuccess
        {
            get
            {
                return this.MinLengthPolicySuccess &&
                       this.MaxLengthPolicySuccess &&
                       this.MinNumCapsPolicySuccess &&
                       this.MinNumDigitsPolicySuccess &&
                       this.MinNumSpecialCharsPolicySuccess &&
                       this.DisallowUsernamePolicySuccess &&
                       this.DisallowSpacesPolicySuccess;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether password has sufficient length.
        /// </summary>
        public bool MinLengthPolicySuccess { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether password is within the maximum length constraints.
        /// </summary>
        public bool MaxLengthPolicySuccess { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether password has the correct number of uppercase characters.
        /// </summary>
        public bool MinNumCapsPolicySuccess { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether password has the correct number of digits.
        /// </summary>
        public bool MinNumDigitsPolicySuccess { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether password has the correct number of special characters.
        /// </summary>
        public bool MinNumSpecialCharsPolicySuccess { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether password has the correct level of complexity with respect to the username.
        /// </summary>
        public bool DisallowUsernamePolicySuccess { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether password has the correct number of spaces.
        /// </summary>
        public bool DisallowSpacesPolicySuccess { get; set; }

        /// <summary>
        /// Gets the minimum password length.
        /// </summary>
        public uint PasswordPolicyMinLength
        {
            get
            {
                return _currentPolicy.PasswordPolicyMinLength;
            }
        }

        /// <summary>
        /// Gets the maximum password length.
        /// </summary>
        public uint PasswordPolicyMaxLength
        {
            get
            {
                return _currentPolicy.PasswordPolicyMaxLength;
            }
        }
        
        /// <summary>
        /// Gets the minimum number of uppercase characters present in the password.
        /// </summary>
        public uint PasswordPolicyMinNumCaps
        {
            get
            {
                return _currentPolicy.PasswordPolicyMinNumCaps;
            }
        }

        /// <summary>
        /// Gets the minimum number of digits in the password.
        /// </summary>
        public uint PasswordPolicyMinNumDigits
        {
            get
            {
                return _currentPolicy.PasswordPolicyMinNumDigits;
            }
        }

        /// <summary>
        /// Gets the minimum number of special characters in the password.
        /// </summary>
        public uint PasswordPolicyMinNumSpecialChars
        {
            get
            {
                return _currentPolicy.PasswordPolicyMinNumSpecialChars;
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether username should be disallowed as part of the password.
        /// </summary>
        public bool PasswordPolicyDisallowUsername
        {
            get
            {
                return _currentPolicy.PasswordPolicyDisallowUsername;
            }
        }

        /// <summary>
        /// Gets a value indicating whether spaces should be disallowed in the password.
        /// </summary>
        public bool PasswordPolicyDisallowSpaces
        {
            get
            {
                return _currentPolicy.PasswordPolicyDisallowSpaces;
            }
        }
    }
}
