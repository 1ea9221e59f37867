/*
 * Holds the user-consent display and session timeouts, an optional set of features requiring
 * consent, and an internally set flag. The property setters reject values outside their ranges
 * with `ManageabilityIllegalInputException`, and both constructors go through those setters.
 * Equality and hashing cover all four values, and two nulls in the same nullable property count as
 * equal.
 */
using System;
using Intel.Manageability.Exceptions;

namespace Intel.Manageability.UserConsent
{
    public struct UserConsentSettings : IEquatable<UserConsentSettings>
    {
        uint displayTimeout;
        uint sessionTimeout;

        /// <summary>
        /// `: this()` zeroes every field first, which a struct constructor needs before it may call
        /// property setters. A zeroed `default(UserConsentSettings)` skips the setters, so its
        /// timeouts read 0, below both ranges.
        /// </summary>
        public UserConsentSettings(uint displayTimeout, uint sessionTimeout,
                                     FeaturesRequiringConsent featuresRequiringConsent)
            : this()
        {
            FeaturesRequiringConsent = featuresRequiringConsent;
            DisplayTimeout = displayTimeout;
            SessionTimeout = sessionTimeout;
        }

        public UserConsentSettings(uint displayTimeout, uint sessionTimeout)
            : this()
        {
            // This overload leaves `FeaturesRequiringConsent` null. Its timeouts are still
            // validated, so `new UserConsentSettings(5, 60)` throws on the display timeout.
            FeaturesRequiringConsent = null;
            DisplayTimeout = displayTimeout;
            SessionTimeout = sessionTimeout;
        }

        public FeaturesRequiringConsent? FeaturesRequiringConsent { get; set; }

        public uint DisplayTimeout
        {
            get { return displayTimeout; }
            set
            {
                // Accepts 10 to 4095 inclusive; 9 or 4096 throws, and the field keeps its previous
                // value.
                if (value > 4095 || value < 10)
                    throw new ManageabilityIllegalInputException("The valid range for DisplayTimeout property is 10 to 4095 seconds.");
                displayTimeout = value;
            }
        }

        public uint SessionTimeout
        {
            get { return sessionTimeout; }
            set
            {
                // Accepts 60 to 900 inclusive; for example 59 throws and 900 is stored.
                if (value > 900 || value < 60)
                    throw new ManageabilityIllegalInputException("The valid range for SessionTimeout property is 60 to 900 seconds.");
                sessionTimeout = value;
            }
        }

        public bool? CanDisableUserConsent { get; internal set; }

        public bool Equals(UserConsentSettings other)
        {
            // `Nullable<T>.Equals` treats two nulls as equal and a null as unequal to any value.
            return other.displayTimeout.Equals(displayTimeout) && other.sessionTimeout.Equals(sessionTimeout) &&
                   other.FeaturesRequiringConsent.Equals(FeaturesRequiringConsent) &&
                   other.CanDisableUserConsent.Equals(CanDisableUserConsent);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            // The exact type check rejects anything that is not a boxed `UserConsentSettings`.
            if (obj.GetType() != typeof (UserConsentSettings)) return false;
            return Equals((UserConsentSettings) obj);
        }

        public override int GetHashCode()
        {
            // Unchecked lets the multiplications by 397 wrap on overflow instead of throwing. A
            // null nullable contributes 0, just as an absent `FeaturesRequiringConsent` does.
            unchecked
            {
                int result = displayTimeout.GetHashCode();
                result = (result*397) ^ sessionTimeout.GetHashCode();
                result = (result*397) ^ (FeaturesRequiringConsent.HasValue ? FeaturesRequiringConsent.Value.GetHashCode() : 0);
                result = (result*397) ^ CanDisableUserConsent.GetHashCode();
                return result;
            }
        }

        public static bool operator ==(UserConsentSettings left, UserConsentSettings right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(UserConsentSettings left, UserConsentSettings right)
        {
            return !left.Equals(right);
        }
    }
}
