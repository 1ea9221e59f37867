/*
 * Wraps a single log4net logger for the application, with a verbosity read once from the registry.
 * The static constructor reads the level and then builds an event log appender and a trace
 * appender whose thresholds are fixed at that moment. The Write methods look up a localized
 * message by id, fill in any arguments and hand the text to the logger at the matching level.
 * ConfigureConsoleLogger adds console output at full detail.
 */
using System;
using System.Runtime.CompilerServices;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using Microsoft.Win32;
using EvleviaCommon.Localization;

namespace EvleviaCommon
{
    /// <summary>
    /// Generic logger
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// Values are the numbers stored in the LoggingLevel registry value, and a higher number
        /// means more output.
        /// </summary>
        private enum VerbosityLevel
        {
            None = 0 ,
            Error = 1,
            Warning = 2,
            Info = 3,
            Debug = 4,
        }

        static Logger()
        {
            Log = LogManager.GetLogger("Intel(R) EVLEVIA");
            try
            {
                // set default
                _currentVerbosityLevel = VerbosityLevel.Warning;
                // Opens the 32-bit registry view, so on 64-bit Windows the key is read from the
                // redirected WOW6432Node branch.
                using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                {
                    using (RegistryKey regKey = hklm.OpenSubKey(Consts.RegistryRoot))
                    {
                        // check subkey
                        if (regKey != null)
                        {
                            // A missing value yields the Warning default. A DWORD unboxes directly
                            // to the enum, and a number outside 0 to 4, such as 7, is kept and
                            // later maps to Level.All. A string value fails the cast and lands in
                            // the catch below.
                            _currentVerbosityLevel = (VerbosityLevel) regKey.GetValue(LogLevelRegValue, DefaultVerbosityLevel);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure, such as missing access rights to the key, falls back to Warning.
                _currentVerbosityLevel = VerbosityLevel.Warning;
            }

            // Must run after the level is known, because the appender thresholds copy it only
            // once.
            ConfigureLogger();
        }

        private static void ConfigureLogger()
        {
            // The root logs everything, so filtering is done only by each appender's threshold.
            log4net.Config.BasicConfigurator.Configure(GetAppenders());
            ((Hierarchy) LogManager.GetRepository()).Root.Level = Level.All;
        }

        private static IAppender[] GetAppenders()
        {
            var eventLogAppender = new EventLogAppender
            {
                LogName = "Application",
                ApplicationName = "SynoLor",
                Layout = new PatternLayout("%message%newline%exception")
            };
            // Debug maps to All, which is lowered to Info here, so debug output reaches the trace
            // appender but never the event log.
            eventLogAppender.Threshold = GetLoggingLevelThreshold(_currentVerbosityLevel);
            if (eventLogAppender.Threshold == Level.All)
            {
                eventLogAppender.Threshold = Level.Info; // All level is dumping Root and ManagedWifiApi DLL traces to window Event Viewer
            }
            eventLogAppender.ActivateOptions();

            var traceAppender = new TraceAppender
            {
                Layout = new PatternLayout("[%-5level] (%thread) - %message%newline%exception")
            };
            // The trace appender keeps the full mapping, so Debug (4) gives All and every call is
            // written.
            traceAppender.Threshold = GetLoggingLevelThreshold(_currentVerbosityLevel);
            traceAppender.ActivateOptions();

            return new IAppender[]
            {
                eventLogAppender,
                traceAppender
            };
        }

        /// <summary>
        /// For example, Warning (2) gives Level.Warn, so Info and Debug calls are dropped by both
        /// appenders.
        /// </summary>
        private static Level GetLoggingLevelThreshold(VerbosityLevel verbosityLevel)
        {
            switch (verbosityLevel)
            {
                case VerbosityLevel.None:
                    return Level.Off;
                case VerbosityLevel.Error:
                    return Level.Error;
                case VerbosityLevel.Warning:
                    return Level.Warn;
                case VerbosityLevel.Info:
                    return Level.Info;
                case VerbosityLevel.Debug:
                    return Level.All;
                default:
                    return Level.All;
            }
        }

        /// <summary>
        /// Touching the static field first runs the static constructor, so the event log and trace
        /// appenders already exist and keep their thresholds. Setting Debug here only affects the
        /// console appender built below.
        /// </summary>
        public static void ConfigureConsoleLogger()
        {
            _currentVerbosityLevel = VerbosityLevel.Debug;

            var consoleAppender = new ConsoleAppender()
            {
                Layout = new PatternLayout("[%date] (%thread) %level - %message%newline%exception")
            };
            consoleAppender.Threshold = GetLoggingLevelThreshold(_currentVerbosityLevel);

            consoleAppender.ActivateOptions();
            // Adds the console appender to the same root logger used by the other appenders.
            log4net.Config.BasicConfigurator.Configure(consoleAppender);
        }

        // -------------------------------//
        //    EVLEVIA logging functions       //
        // -------------------------------//
        #region Logging

        public static void WriteError(LocalizedMessagesId messageId, Exception e = null, [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            var message = LocalizedUtils.GetMessage(messageId);
            Log.Error(GetLogMessage(message, memberName, sourceFilePath, sourceLineNumber), e);
        }

        /// <summary>
        /// When a single Exception is passed, it binds to e in the overload above rather than to
        /// arg1, because Exception is a closer match than object.
        /// </summary>
        public static void WriteError(LocalizedMessagesId messageId,
            object arg1, Exception e = null, [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            // The localized text may use only the {0} placeholder here, since a {1} makes
            // String.Format throw FormatException.
            var message = String.Format(LocalizedUtils.GetMessage(messageId), arg1);
            Log.Error(GetLogMessage(message, memberName, sourceFilePath, sourceLineNumber), e);
        }

        /// <summary>
        /// An array argument binds to this overload, and its elements fill {0}, {1} and so on in
        /// order.
        /// </summary>
        public static void WriteError(LocalizedMessagesId messageId,
            object[] args, Exception e = null, [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            var message = String.Format(LocalizedUtils.GetMessage(messageId), args);
            Log.Error(GetLogMessage(message, memberName, sourceFilePath, sourceLineNumber), e);
        }

        public static void WriteWarning(LocalizedMessagesId messageId, Exception e = null, [CallerMemberName] string memberName = "",
                   [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            var message = LocalizedUtils.GetMessage(messageId);
            Log.Warn(GetLogMessage(message, memberName, sourceFilePath, sourceLineNumber), e);
        }

        public static void WriteWarning(LocalizedMessagesId messageId,
            object arg1, Exception e = null, [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            var message = String.Format(LocalizedUtils.GetMessage(messageId), arg1);
            Log.Warn(GetLogMessage(message, memberName, sourceFilePath, sourceLineNumber), e);
        }

        public static void WriteWarning(LocalizedMessagesId messageId,
            object[] args, Exception e = null, [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            var message = String.Format(LocalizedUtils.GetMessage(messageId), args);
            Log.Warn(GetLogMessage(message, memberName, sourceFilePath, sourceLineNumber), e);
        }

        public static void WriteInfo(LocalizedMessagesId messageId, Exception e = null, [CallerMemberName] string memberName = "",
                    [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            var message = LocalizedUtils.GetMessage(messageId);
            Log.Info(GetLogMessage(message, memberName, sourceFilePath, sourceLineNumber), e);
        }

        public static void WriteInfo(LocalizedMessagesId messageId,
            object arg1, Exception e = null, [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            var message = String.Format(LocalizedUtils.GetMessage(messageId), arg1);
            Log.Info(GetLogMessage(message, memberName, sourceFilePath, sourceLineNumber), e);
        }

        /// <summary>
        /// This two-argument form, which fills {0} and {1}, exists only for Info.
        /// </summary>
        public static void WriteInfo(LocalizedMessagesId messageId,
            object arg1, object arg2, Exception e = null, [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            var message = String.Format(LocalizedUtils.GetMessage(messageId), arg1, arg2);
            Log.Info(GetLogMessage(message, memberName, sourceFilePath, sourceLineNumber), e);
        }

        public static void WriteInfo(LocalizedMessagesId messageId,
            object[] args, Exception e = null, [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            var message = String.Format(LocalizedUtils.GetMessage(messageId), args);
            Log.Info(GetLogMessage(message, memberName, sourceFilePath, sourceLineNumber), e);
        }

        /// <summary>
        /// Debug takes raw text rather than a localized message id.
        /// </summary>
        public static void WriteDebug(string message, Exception e = null, [CallerMemberName] string memberName = "",
                    [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {            
            Log.Debug(GetLogMessage(message, memberName, sourceFilePath, sourceLineNumber), e);
        }

        internal static void WriteEvleviaException(Exception e, string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            // Logs at Debug with empty text, so only the exception part of the pattern appears.
            // The event log never receives it, because that appender's threshold is at most as
            // verbose as Info.
            Log.Debug(GetLogMessage(String.Empty, memberName, sourceFilePath, sourceLineNumber), e);
        }

        // -------------------------------//
        //  Javascript logging            //
        //  functions                     //
        // -------------------------------//
        #region Javascript Logging

        public static void LogJavascriptErrorMessage(string message, string functionName, string file, int line)
        {
            // Messages reported from JavaScript bring their own function, file and line instead of
            // compiler-supplied values, and they pass through the same appender thresholds.
            Log.Error(GetLogMessage(message, functionName, file, line));
        }

        public static void LogJavascriptWarningMessage(string message, string functionName, string file, int line)
        {
            Log.Warn(GetLogMessage(message, functionName, file, line));
        }

        public static void LogJavascriptDebugMessage(string message, string functionName, string file, int line)
        {
            Log.Debug(GetLogMessage(message, functionName, file, line));
        }

        public static void LogJavascriptInfoMessage(string message, string functionName, string file, int line)
        {
            Log.Info(GetLogMessage(message, functionName, file, line));
        }

        #endregion
        #endregion

        #region Constants and Variables

        /// <summary>
        /// Name of the value under RegistryRoot that holds the verbosity number.
        /// </summary>
        private const string LogLevelRegValue = "LoggingLevel";

        /// <summary>
        /// Set in the static constructor and again by ConfigureConsoleLogger, and read only when
        /// appenders are built.
        /// </summary>
        private static VerbosityLevel _currentVerbosityLevel;

        private const VerbosityLevel DefaultVerbosityLevel = VerbosityLevel.Warning;        

        /// <summary>
        /// Assigned once in the static constructor, before any appender is configured.
        /// </summary>
        private static readonly ILog Log;

        #endregion

        #region Helper Methods
        
        /// <summary>
        /// Caller details are accepted, but the text logged is the message alone.
        /// </summary>
        private static string GetLogMessage(string message, string caller, string sourceFilePath, int sourceLineNumber)
        {
            return message;
        }
        #endregion


    }
}
