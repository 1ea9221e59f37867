/*
 * Firewall exception that can carry a numeric error code, which Message appends in hex.
 * Constructors without a code leave ErrorCode null, and Message is then the base text unchanged.
 */
using System;
using System.Runtime.Serialization;

namespace Intel.EVLEVIA.Utils
{
    public class FwException : EVLEVIAException
    {
        public uint? ErrorCode { get; private set; }

        public FwException()
            : base(MessagesId.FwUnknownError)
        {
            this.ErrorCode = null;
        }

        /// <summary>
        /// Uses MessagesId.FwError as the base text, and Message then appends this code.
        /// </summary>
        public FwException(uint errorCode):base(MessagesId.FwError)
        {
            this.ErrorCode = errorCode;
        }

        public FwException(string s):base(s)
        {
            this.ErrorCode = null;
        }

        public FwException(string s, Exception innerException)
            : base(s,innerException)
        {
            this.ErrorCode = null;
        }

        public FwException(Exception innerException)
            : base(null, innerException)
        {
            this.ErrorCode = null;
        }

        public override string ToString()
        {
            // Returns only Message. The type name, stack trace and inner exception that
            // Exception.ToString would add are left out.
            return this.Message;
        }

        public override string Message
        {
            get
            {
                if (this.ErrorCode == null)
                {
                    return base.Message;
                }
                // For ErrorCode 255 and base text "T", this gives "T: FF".
                return string.Format("{0}: {1:X}", base.Message, this.ErrorCode);
            }
        }

        #region Serialization

        protected FwException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
}
