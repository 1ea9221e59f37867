#region Using Directives

using System;
using System.Runtime.Serialization;

#endregion Using Directives

namespace Intel.Services.Security.Helpers
{
	#region UtilitiesException - class

	/// <summary>
	/// UtilitiesException is a specialized exception class for utility routine errors.
	/// </summary>
	[Serializable()]
	internal class UtilitiesException : SecurityHelpersException
	{
		#region Constructors

		#region UtilitiesException(SerializationInfo serInfo, StreamingContext streamingContext) - constructor

		protected UtilitiesException(SerializationInfo serInfo, StreamingContext streamingContext) : base(serInfo, streamingContext) { }

		#endregion UtilitiesException(SerializationInfo serInfo, StreamingContext streamingContext) - constructor

		#region UtilitiesException() - constructor

		/// <summary>
		/// Default constructor.
		/// </summary>
		public UtilitiesException() { }

		#endregion UtilitiesException() - constructor

		#region UtilitiesException(string message) - constructor

		/// <summary>
		/// Constructor. Sets all the inherited private members to their default values, except the private member m_message; it will be set to the value   passed in.
		/// </summary>
		/// <param name="message">Message identifying the source and cause of the exception.</param>
		public UtilitiesException(string message) : base(message) { }

		#endregion UtilitiesException(string message) - constructor

		#region UtilitiesException(string message, Exception innerException) - constructor

		/// <summary>
		/// Constructor. Sets all the inherited private members to their default values, except the private member m_message; it will be set to the value      passed in.
		/// </summary>
		/// <param name="message">Message identifying the source and cause of the exception.</param>
		/// <param name="innerException">Exception object.</param>
		public UtilitiesException(string message, Exception innerException) : base(message, innerException) { }

		#endregion UtilitiesException(string message, Exception innerException) - constructor

		#endregion Constructors
	}

	#endregion UtilitiesException - class
}
