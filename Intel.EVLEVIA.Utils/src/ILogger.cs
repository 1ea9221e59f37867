using System;
using Intel.EVLEVIA.ServiceManager.Common;

namespace Intel.EVLEVIA.Utils
{
    /// <summary>
    /// The product log as the service pieces import it through MEF; EvleviaLogger.Instance is the
    /// one that is exported.
    /// </summary>
    public interface ILogger
    {
        LoggingLevel Level { get; set; }

        void Log(LoggingLevel level, string format, params object[] args);
        void Log(LoggingLevel level, Exception exception);

        void Verbose(string message);
        void Verbose(Exception exception);
        void Verbose(Exception exception, string message);

        void Info(string message);
        void Info(Exception exception);
        void Info(Exception exception, string message);

        void Warning(string message);
        void Warning(Exception exception);
        void Warning(Exception exception, string message);

        void Error(string message);
        void Error(Exception exception);
        void Error(Exception exception, string message);

        void Critical(string message);
        void Critical(Exception exception);
        void Critical(Exception exception, string message);

        void SupportInfo(string message);
        void SupportInfo(MessagesId messageId);
        void SupportInfo(Exception exception, string message);

        /// <summary>
        /// Writes the message to the Windows event log as well, under the given event id.
        /// </summary>
        void LogStringEventLog(int eventId, string message, SeverityLevel severityLevel);
    }
}
