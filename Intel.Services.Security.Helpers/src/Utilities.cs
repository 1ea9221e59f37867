#region Using Directives

using System;

#endregion Using Directives

namespace Intel.Services.Security.Helpers
{
	#region Utilities - class

	/// <summary>
	/// Helper checks shared by the password policy classes.
	/// </summary>
	internal static class Utilities
	{
		#region ValidatePasswordPolicySettingsConsistency - method

		/// <summary>
		/// A policy is consistent when it allows at least one length and the required capitals, digits
		/// and special characters fit into the maximum length.
		/// </summary>
		public static bool ValidatePasswordPolicySettingsConsistency(UInt32 minLength, UInt32 maxLength, UInt32 minNumCaps, UInt32 minNumDigits, UInt32 minNumSpecialChars)
		{
			return maxLength > 0
				&& minLength <= maxLength
				&& (UInt64)minNumCaps + minNumDigits + minNumSpecialChars <= maxLength;
		}

		#endregion ValidatePasswordPolicySettingsConsistency - method
	}

	#endregion Utilities - class
}
