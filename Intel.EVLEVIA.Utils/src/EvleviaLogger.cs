/*
 * The product log. A line is written when its level is at or above Level, which starts from the
 * "LoggingLevel" setting of the program's configuration file (Info when the setting is absent).
 * Lines go to <name>.log in the Logs folder of the product's data folder under
 * CommonApplicationData; the name is "SynoLor" for the service and the one a program gives to
 * Init. Critical lines and LogStringEventLog messages also go to the Windows event log, under the
 * service source or, after Init, the GUI source that LoggerInstaller registers. A log that cannot
 * be written never stops the program.
 */
using System;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using Intel.EVLEVIA.ServiceManager.Common;

namespace Intel.EVLEVIA.Utils
{
    public class EvleviaLogger : ILogger, IDisposable
    {
        private const string LevelSettingName = "LoggingLevel";
        private const string ServiceLogName = "SynoLor";
        private const string LogFolderName = "Logs";

        private static readonly EvleviaLogger _instance = new EvleviaLogger();

        private readonly object _syncRoot = new object();
        private StreamWriter _writer;
        private string _name = ServiceLogName;
        private bool _isServiceLog = true;

        private EvleviaLogger()
        {
            LoggingLevel level;
            Level = Enum.TryParse(ConfigurationManager.AppSettings[LevelSettingName], true, out level) ? level : LoggingLevel.Info;
        }

        /// <summary>
        /// The one log of the process; MEF hands it to every part that imports an ILogger.
        /// </summary>
        [Export(typeof(ILogger))]
        public static EvleviaLogger Instance
        {
            get { return _instance; }
        }

        public LoggingLevel Level { get; set; }

        private static string LogFolder
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                    LocalizedMessages.GetMessage(NonLocalizedMessagesId.ApplicationDirName),
                                    LocalizedMessages.GetMessage(NonLocalizedMessagesId.ApplicationUiDirName),
                                    LogFolderName);
            }
        }

        private string LogFilePath
        {
            get { return Path.Combine(LogFolder, _name + ".log"); }
        }

        /// <summary>
        /// Names the log of a program other than the service; later lines go to that file.
        /// </summary>
        public void Init(string name)
        {
            lock (_syncRoot)
            {
                CloseWriter();
                _name = name;
                _isServiceLog = false;
            }
        }

        public void Dispose()
        {
            lock (_syncRoot)
            {
                CloseWriter();
            }
        }

        #region ILogger

        public void Log(LoggingLevel level, string format, params object[] args)
        {
            Write(level, args == null || args.Length == 0 ? format : string.Format(format, args));
        }

        public void Log(LoggingLevel level, Exception exception)
        {
            Write(level, Convert.ToString(exception));
        }

        public void Verbose(string message)
        {
            Write(LoggingLevel.Verbose, message);
        }

        public void Verbose(Exception exception)
        {
            Log(LoggingLevel.Verbose, exception);
        }

        public void Verbose(Exception exception, string message)
        {
            Write(LoggingLevel.Verbose, message + Environment.NewLine + exception);
        }

        public void Info(string message)
        {
            Write(LoggingLevel.Info, message);
        }

        public void Info(Exception exception)
        {
            Log(LoggingLevel.Info, exception);
        }

        public void Info(Exception exception, string message)
        {
            Write(LoggingLevel.Info, message + Environment.NewLine + exception);
        }

        public void Warning(string message)
        {
            Write(LoggingLevel.Warning, message);
        }

        public void Warning(Exception exception)
        {
            Log(LoggingLevel.Warning, exception);
        }

        public void Warning(Exception exception, string message)
        {
            Write(LoggingLevel.Warning, message + Environment.NewLine + exception);
        }

        public void Error(string message)
        {
            Write(LoggingLevel.Error, message);
        }

        public void Error(Exception exception)
        {
            Log(LoggingLevel.Error, exception);
        }

        public void Error(Exception exception, string message)
        {
            Write(LoggingLevel.Error, message + Environment.NewLine + exception);
        }

        public void Critical(string message)
        {
            Write(LoggingLevel.Critical, message);
        }

        public void Critical(Exception exception)
        {
            Log(LoggingLevel.Critical, exception);
        }

        public void Critical(Exception exception, string message)
        {
            Write(LoggingLevel.Critical, message + Environment.NewLine + exception);
        }

        /// <summary>
        /// Support information is written at Info level, tagged so that it can be found in the file.
        /// </summary>
        public void SupportInfo(string message)
        {
            Write(LoggingLevel.Info, "SupportInfo: " + message);
        }

        public void SupportInfo(MessagesId messageId)
        {
            SupportInfo(LocalizedMessages.GetUnlocalizedMessage(messageId));
        }

        public void SupportInfo(Exception exception, string message)
        {
            SupportInfo(message + Environment.NewLine + exception);
        }

        public void LogStringEventLog(int eventId, string message, SeverityLevel severityLevel)
        {
            var level = severityLevel >= SeverityLevel.Error ? LoggingLevel.Error
                        : severityLevel == SeverityLevel.Warning ? LoggingLevel.Warning : LoggingLevel.Info;
            Write(level, message);
            WriteEventLog(eventId, message, severityLevel >= SeverityLevel.Error ? EventLogEntryType.Error
                                            : severityLevel == SeverityLevel.Warning ? EventLogEntryType.Warning : EventLogEntryType.Information);
        }

        #endregion

        private void Write(LoggingLevel level, string message)
        {
            if (level < Level)
            {
                return;
            }

            var line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}", DateTime.Now, level, message);
            lock (_syncRoot)
            {
                try
                {
                    if (_writer == null)
                    {
                        Directory.CreateDirectory(LogFolder);
                        _writer = new StreamWriter(new FileStream(LogFilePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite)) { AutoFlush = true };
                    }
                    _writer.WriteLine(line);
                }
                catch (Exception)
                {
                    CloseWriter();
                }
            }

            if (level == LoggingLevel.Critical)
            {
                WriteEventLog(0, message, EventLogEntryType.Error);
            }
        }

        private void WriteEventLog(int eventId, string message, EventLogEntryType entryType)
        {
            try
            {
                var source = LocalizedMessages.GetMessage(_isServiceLog ? NonLocalizedMessagesId.ServiceEventLogName : NonLocalizedMessagesId.GuiEventLogName);
                EventLog.WriteEntry(source, message, entryType, eventId);
            }
            catch (Exception)
            {
                // No event log or no registered source (LoggerInstaller not run): the file has the line.
            }
        }

        private void CloseWriter()
        {
            if (_writer != null)
            {
                try
                {
                    _writer.Dispose();
                }
                catch (Exception)
                {
                }
                _writer = null;
            }
        }
    }
}
