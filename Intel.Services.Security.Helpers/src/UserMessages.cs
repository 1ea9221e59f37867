/*
 * Holds fixed user-facing message texts as constants for use inside this assembly.
 */
namespace Intel.Services.Security.Helpers
{
	#region UserMessages - class

	/// <summary>
	/// Definitions of user messages.
	/// </summary>
	internal sealed class UserMessages
	{
		#region Public Member Variables

		/// <summary>
		/// Being const, the text is copied into each use site at compile time.
		/// </summary>
		public const string _inputValidationFailedMessage = "Input validation failed.";
		public const string _passwordPolicyValuesValidationFailedMessage = "Password policy values validation failed.";

		#endregion Public Member Variables
	}

	#endregion UserMessages - class
}
