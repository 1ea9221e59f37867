/*
 * Exception type that logs itself at Debug level while it is being built. The compiler fills in
 * the calling member, file and line, which are passed to the logger with the exception.
 */
using System;
using System.Runtime.CompilerServices;

namespace EvleviaCommon
{
    public class EvleviaException : Exception
    {
        #region constructors

        public EvleviaException(string messsage, [CallerMemberName] string memberName = "",
                                [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) : base(messsage)
        {
            // Logs this new exception, which has its message but no stack trace yet because it has
            // not been thrown.
            Logger.WriteEvleviaException(this, memberName, sourceFilePath, sourceLineNumber);
        }

        public EvleviaException(Exception ex, [CallerMemberName] string memberName = "",
                            [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
            : base("EvleviaException: " + ex.Message, ex)
        {
            // Logs the wrapped exception rather than this one, so the prefixed message text is not
            // what gets written.
            Logger.WriteEvleviaException(ex, memberName, sourceFilePath, sourceLineNumber);
        }

        public EvleviaException(string messsage, Exception innerException, [CallerMemberName] string memberName = "",
                                [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) : base(messsage, innerException)
        {
            Logger.WriteEvleviaException(innerException, memberName, sourceFilePath, sourceLineNumber);
        }

        #endregion
    }
}
