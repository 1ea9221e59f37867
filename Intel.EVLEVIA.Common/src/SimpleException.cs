/*
 * Exception that carries a numeric code, a description and details next to the base Source.
 * ToString formats all four into a two-line message.
 */
using System;
using System.Runtime.Serialization;

namespace Intel.EVLEVIA.Common
{
    sealed class SimpleException : Exception
    {
        public int Code;
        public string Description;
        public string Details;

        /// <summary>
        /// Defaults to code 1 with empty text fields, so a default instance formats with blanks.
        /// </summary>
        public SimpleException()
        {
            Code = 1;
            Description = "";
            Details = "";
            Source = String.Empty;
        }

        SimpleException(SerializationInfo si, StreamingContext sc) : base(si, sc)
        {
        }

        public SimpleException(int code, string source, string description, string details)
        {
            Source = source;
            Code = code;
            // Null or empty input becomes an empty string, so neither field is null after this
            // constructor runs.
            Description = !String.IsNullOrEmpty(description) ? description : "";
            Details = !String.IsNullOrEmpty(details) ? details : "";
        }

        public override string ToString()
        {
            // For code 5, source "Db", description "Timeout" and details "x", this gives
            // "Exception Timeout (5).\n  Source: Db, Details: x\n".
            var s = String.Format("Exception {0} ({1}).\n  Source: {2}, Details: {3}\n",
                                  Description, Code, Source, Details);
            return s;
        }
    }
}
