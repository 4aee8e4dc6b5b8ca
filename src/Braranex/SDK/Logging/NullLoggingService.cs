/*
 * Implements ILoggingService with no effect: every level reports disabled, every Append overload
 * discards its input, and Flush and Dispose do nothing. AddAppender and CleanExpiredLogs return
 * true without storing or removing anything, so callers that check results see success. Settings
 * is a default LoggingServiceSettings created per instance, so code reading configuration from it
 * never gets null.
 */
using System;

namespace Braranex.SDK.Logging
{
    public class NullLoggingService
        : ILoggingService, IDisposable
    {
        #region Properities

        private LoggingServiceSettings _Settings = new LoggingServiceSettings();
        public LoggingServiceSettings Settings { get { return _Settings; } }

        /// <summary>
        /// Callers that test these flags before building a message skip that work entirely.
        /// </summary>
        public bool DebugLogEnabled { get { return false; } }
        public bool InfoLogEnabled { get { return false; } }
        public bool AlertLogEnabled { get { return false; } }
        public bool ErrorLogEnabled { get { return false; } }
        public bool FatalLogEnabled { get { return false; } }
        #endregion
        #region Methods

        public void Append(ILogItem log)
        { }

        public void AppendDebug(string msg, params string[] paramsList)
        { }
        public void AppendInfo(string msg, params string[] paramsList)
        { }
        public void AppendAlert(string msg, params string[] paramsList) { }
        public void AppendError(string msg, params string[] paramsList)
        { }
        public void AppendError(Exception exception) { }
        public void AppendError(string msg, Exception exception, params string[] paramsList)
        { }
        public void AppendFatal(string msg, params string[] paramsList)
        { }
        public void AppendFatal(Exception exception) { }
        public void AppendFatal(string msg, Exception exception, params string[] paramsList)
        { }

        public bool AddAppender(ILogAppender appender) { return true; }

        public void Flush(bool flushAll) { }
        public bool CleanExpiredLogs() { return true; }
        public void Dispose() { }
        #endregion
    }
}
