namespace Intel.Services.Security.Helpers
{
	#region HashAlgorithmType - enum

	/// <summary>
	/// HashAlgorithms that can be used by the member functions of this utility class.
	/// </summary>
	public enum HashAlgorithmType { MinHash, SHA256, SHA384, SHA512, MaxHash, Sha256 = SHA256 }

	#endregion HashAlgorithmType - enum
}
