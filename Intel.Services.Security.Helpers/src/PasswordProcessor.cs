/*
 * Derives PBKDF2 password hashes and checks passwords against them, using a salt size, iteration
 * count and algorithm held in static fields. Initialize or ConfigurePasswordProcessor must run
 * first: they set the fields under a lock and mark the class initialized, and
 * SaltHashAndEncodePassword throws until then. ValidatePassword needs no configuration, because it
 * reads every setting back from the encoded string and recomputes through the same ComputeHash.
 * ComputeHash turns the SecureString into UTF-8 bytes and clears those copies afterwards.
 */
#region Using Directives

using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;

#endregion Using Directives

namespace Intel.Services.Security.Helpers
{
	#region PasswordProcessor - class

	/// <summary>
	/// Salts, hashes (PBKDF2 with the configured hash algorithm) and encodes passwords, and validates a
	/// password against an encoded hash. The encoding is "algorithm:iterations:salt:hash", salt and hash
	/// in Base64, so a hash stays verifiable after the settings change.
	/// </summary>
	public static class PasswordProcessor
	{
		#region Private Member Variables

		private const char _separator = ':';
		/// <summary>
		/// Guards the four settings fields so that a caller never reads a half-applied
		/// configuration.
		/// </summary>
		private static readonly object _syncObject = new object();
		private static uint _saltSizeBytes;
		private static uint _numIterations;
		private static HashAlgorithmType _hashAlgorithm;
		private static bool _initialized;

		#endregion Private Member Variables

		#region Public Methods

		/// <summary>
		/// Sets the default settings: 16 salt bytes, 10000 iterations, SHA256.
		/// </summary>
		public static void Initialize()
		{
			ConfigurePasswordProcessor(16, 10000, HashAlgorithmType.SHA256);
		}

		/// <summary>
		/// Sets the salt size, iteration count and hash algorithm used by SaltHashAndEncodePassword.
		/// </summary>
		public static void ConfigurePasswordProcessor(uint saltSizeBytes, uint numIterations, HashAlgorithmType hashAlgorithm)
		{
			// MinHash and MaxHash only mark the bounds of the enum, so both are rejected; SHA384,
			// for example, passes while MaxHash throws.
			if (saltSizeBytes == 0 || numIterations == 0 || hashAlgorithm <= HashAlgorithmType.MinHash || hashAlgorithm >= HashAlgorithmType.MaxHash)
			{
				throw new PasswordProcessorException(UserMessages._inputValidationFailedMessage);
			}

			lock (_syncObject)
			{
				_saltSizeBytes = saltSizeBytes;
				_numIterations = numIterations;
				_hashAlgorithm = hashAlgorithm;
				_initialized = true;
			}
		}

		/// <summary>
		/// Salts and hashes the password and returns the encoded result.
		/// </summary>
		public static string SaltHashAndEncodePassword(SecureString password)
		{
			if (password == null || password.Length == 0)
			{
				throw new PasswordProcessorException(UserMessages._inputValidationFailedMessage);
			}

			// The settings are copied under the lock so that the salt, the hash and the encoded
			// prefix all use one consistent set even if another thread reconfigures meanwhile.
			uint saltSize, iterations;
			HashAlgorithmType algorithm;
			lock (_syncObject)
			{
				if (!_initialized)
				{
					throw new PasswordProcessorException("The password processor is not configured.");
				}

				saltSize = _saltSizeBytes;
				iterations = _numIterations;
				algorithm = _hashAlgorithm;
			}

			byte[] salt = new byte[saltSize];
			using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
			{
				rng.GetBytes(salt);
			}

			byte[] hash = ComputeHash(password, salt, iterations, algorithm);
			// With the defaults this gives the algorithm name, then 10000, then 24 Base64
			// characters for the 16 salt bytes and 44 for the 32 hash bytes, joined by colons.
			return string.Join(_separator.ToString(), algorithm.ToString(), iterations.ToString(), Convert.ToBase64String(salt), Convert.ToBase64String(hash));
		}

		/// <summary>
		/// Returns true when the password hashes to the given encoded hash.
		/// </summary>
		public static bool ValidatePassword(SecureString password, string encodedHash)
		{
			if (password == null || string.IsNullOrEmpty(encodedHash))
			{
				return false;
			}

			string[] parts = encodedHash.Split(_separator);
			HashAlgorithmType algorithm;
			uint iterations;
			// A wrong field count, an unparsable algorithm or a zero or non-numeric iteration
			// count is treated as a mismatch, not an error.
			if (parts.Length != 4 || !Enum.TryParse(parts[0], out algorithm) || !uint.TryParse(parts[1], out iterations) || iterations == 0)
			{
				return false;
			}

			byte[] salt, expected;
			try
			{
				salt = Convert.FromBase64String(parts[2]);
				expected = Convert.FromBase64String(parts[3]);
			}
			catch (FormatException)
			{
				return false;
			}

			byte[] actual = ComputeHash(password, salt, iterations, algorithm);
			// Starts nonzero when the lengths differ, then ORs in every byte difference over the
			// shorter length, so the result is true only for equal lengths and equal bytes,
			// whatever position differs first.
			int difference = actual.Length ^ expected.Length;
			for (int i = 0; i < actual.Length && i < expected.Length; i++)
			{
				difference |= actual[i] ^ expected[i];
			}

			return difference == 0;
		}

		#endregion Public Methods

		#region Private Methods

		private static byte[] ComputeHash(SecureString password, byte[] salt, uint iterations, HashAlgorithmType algorithm)
		{
			HashAlgorithmName name;
			int size;
			switch (algorithm)
			{
				// Each output size equals the digest length of its algorithm.
				case HashAlgorithmType.SHA256: name = HashAlgorithmName.SHA256; size = 32; break;
				case HashAlgorithmType.SHA384: name = HashAlgorithmName.SHA384; size = 48; break;
				case HashAlgorithmType.SHA512: name = HashAlgorithmName.SHA512; size = 64; break;
				default: throw new PasswordProcessorException(UserMessages._inputValidationFailedMessage);
			}

			byte[] passwordBytes = SecureStringToBytes(password);
			try
			{
				using (var pbkdf2 = new Rfc2898DeriveBytes(passwordBytes, salt, (int)iterations, name))
				{
					return pbkdf2.GetBytes(size);
				}
			}
			finally
			{
				// Clears the plaintext bytes even when derivation throws.
				Array.Clear(passwordBytes, 0, passwordBytes.Length);
			}
		}

		private static byte[] SecureStringToBytes(SecureString password)
		{
			IntPtr ptr = Marshal.SecureStringToGlobalAllocUnicode(password);
			char[] chars = new char[password.Length];
			try
			{
				// Copies Length UTF-16 characters out of the unmanaged buffer; the finally block
				// zeroes both the managed copy and the unmanaged buffer.
				Marshal.Copy(ptr, chars, 0, chars.Length);
				return Encoding.UTF8.GetBytes(chars);
			}
			finally
			{
				Array.Clear(chars, 0, chars.Length);
				Marshal.ZeroFreeGlobalAllocUnicode(ptr);
			}
		}

		#endregion Private Methods
	}

	#endregion PasswordProcessor - class
}
