/*
 * Serves as the common base for the exceptions in this namespace: PasswordProcessorException and
 * UtilitiesException both derive from it, so catching this type catches either of them. Each
 * public constructor passes its arguments unchanged to the matching System.Exception constructor.
 * The Serializable attribute and the protected constructor that takes SerializationInfo and
 * StreamingContext let the runtime rebuild an instance from serialized data.
 */
#region Using Directives

using System;
using System.Runtime.Serialization;

#endregion Using Directives

namespace Intel.Services.Security.Helpers
{
	#region SecurityHelpersException - class

	/// <summary>
	/// Both derived exceptions chain their own protected deserialization constructors to the one
	/// below, so it must stay reachable from subclasses.
	/// </summary>
	[Serializable()]
	public class SecurityHelpersException : Exception
	{
		#region Constructors

		#region SecurityHelpersException(SerializationInfo serInfo, StreamingContext streamingContext) - constructor

		/// <summary>
		/// This constructor is for deserialization purposes.
		/// </summary>
		protected SecurityHelpersException(SerializationInfo serInfo, StreamingContext streamingContext) : base(serInfo, streamingContext) { }

		#endregion SecurityHelpersException(SerializationInfo serInfo, StreamingContext streamingContext) - constructor

		#region SecurityHelpersException() - constructor

		/// <summary>
		/// Default constructor.
		/// </summary>
		public SecurityHelpersException() { }

		#endregion SecurityHelpersException() - constructor

		#region SecurityHelpersException(string message) - constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="message">Message identifying the source and cause of the exception.</param>
		public SecurityHelpersException(string message) : base(message) { }

		#endregion SecurityHelpersException(string message) - constructor

		#region SecurityHelpersException(string message, Exception innerException) - constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public SecurityHelpersException(string message, Exception innerException) : base(message, innerException) { }

		#endregion SecurityHelpersException(string message, Exception innerException) - constructor

		#endregion Constructors
	}

	#endregion SecurityHelpersException - class
}
