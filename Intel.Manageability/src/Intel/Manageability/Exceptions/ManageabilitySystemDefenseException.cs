/*
 * Defines a manageability exception whose failure code is an SDFailures value and which also
 * carries an optional policy name. Every constructor ends in one of the base
 * ManageabilityException constructors. The short forms fill source, machine origin and tip with
 * empty strings. Forms without a policy name chain to a fuller overload, passing null, so
 * PolicyName is null unless a caller supplies one.
 */
namespace Intel.Manageability.Exceptions
{
    using System;

    public class ManageabilitySystemDefenseException : ManageabilityException<SDFailures>
    {
        /// <summary>
        ///   Gets the name of the system's policy.
        /// </summary>
        /// <value>The name of the policy.</value>
        public string PolicyName { get; private set; }

        internal ManageabilitySystemDefenseException(string s, string source, string machineOrigin, SDFailures failure, string tip, uint? ptStatus, Exception inner, string policyName)
            : base(s, source, machineOrigin, failure, tip, ptStatus, inner)
        {
            this.PolicyName = policyName;
        }

        internal ManageabilitySystemDefenseException(string s, string source, string machineOrigin, SDFailures failure, string tip, uint? ptStatus, string policyName)
            : base(s, source, machineOrigin, failure, tip, ptStatus)
        {
            this.PolicyName = policyName;
        }

        internal ManageabilitySystemDefenseException(string s, string source, string machineOrigin, SDFailures failure, string tip, string policyName)
            : base(s, source, machineOrigin, failure, tip)
        {
            this.PolicyName = policyName;
        }

        internal ManageabilitySystemDefenseException(string s, string source, string machineOrigin, SDFailures failure, string tip, Exception inner, string policyName)
            : base(s, source, machineOrigin, failure, tip, inner)
        {
            this.PolicyName = policyName;
        }

        /// <summary>
        /// Keeps the full argument set but forwards to the policy-taking overload with a null
        /// policy name.
        /// </summary>
        internal ManageabilitySystemDefenseException(string s, string source, string machineOrigin, SDFailures failure, string tip, uint? ptStatus, Exception inner)
            : this(s, source, machineOrigin, failure, tip, ptStatus, inner, null)
        {
        }

        /// <summary>
        /// The (string) cast on null picks the policy-name overload over the Exception one, which
        /// would otherwise make the call ambiguous. The result has neither a policy name nor an
        /// inner exception.
        /// </summary>
        internal ManageabilitySystemDefenseException(string s, SDFailures failure)
            : this(s, failure, (string)null)
        {
        }

        /// <summary>
        /// Forwards with a null policy name so the inner exception still reaches the base.
        /// </summary>
        internal ManageabilitySystemDefenseException(string s, SDFailures failure, Exception inner)
            : this(s, failure, null, inner)
        {
        }

        /// <summary>
        /// Source, machine origin and tip become empty strings rather than null.
        /// </summary>
        internal ManageabilitySystemDefenseException(string s, SDFailures failure, string policyName)
            : base(s, string.Empty, string.Empty, failure, string.Empty)
        {
            this.PolicyName = policyName;
        }

        internal ManageabilitySystemDefenseException(string s, SDFailures failure, string policyName, Exception inner)
            : base(s, string.Empty, string.Empty, failure, string.Empty, inner)
        {
            this.PolicyName = policyName;
        }
    }
}
