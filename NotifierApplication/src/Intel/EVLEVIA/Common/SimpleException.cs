namespace Intel.EVLEVIA.Common
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// A simple Exception class carrying a code, a description and details.
    /// </summary>
    internal sealed class SimpleException : Exception
    {
        public int Code;

        public string Description;

        public string Details;

        /// <summary>
        /// The default constructor
        /// </summary>
        public SimpleException()
        {
            this.Code = 1;
            this.Description = "";
            this.Details = "";
            this.Source = string.Empty;
        }

        /// <summary>
        /// Constructor used by the serialization/deserialization infrastructure.
        /// </summary>
        /// <param name="si">The serialization info data.</param>
        /// <param name="sc">The serialization context.</param>
        private SimpleException(SerializationInfo si, StreamingContext sc) : base(si, sc)
        {
        }

        /// <summary>
        /// The constructor used to throw our exception conditions.
        /// </summary>
        /// <param name="code">The exception code.</param>
        /// <param name="source">The facility code and name</param>
        /// <param name="description">The description, if any, of the exception condition.</param>
        /// <param name="details">The details, if any, of the exception condition.</param>
        public SimpleException(
            int code, 
            string source, 
            string description, 
            string details)
        {
            this.Source = source;
            this.Code = code;
            this.Description = !string.IsNullOrEmpty(description) ? description : "";
            this.Details = !string.IsNullOrEmpty(details) ? details : "";
        }

        /// <summary>
        /// Returns a SimpleException in a string format.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            var s = string.Format(
                "Exception {0} ({1}).\n  Source: {2}, Details: {3}\n",
                this.Description,
                this.Code,
                this.Source,
                this.Details);

            return s;
        }
    }
}
