/*
 * Disposable logging front end. Level flags report which levels are enabled; Append takes a ready
 * ILogItem, while the per-level Append methods take a message with string parameters, and the
 * Error and Fatal ones also take an exception. AddAppender registers sinks, Flush takes a flushAll
 * flag, and CleanExpiredLogs returns a bool.
 */
namespace Braranex.SDK.Logging
{
    using System;

    public interface ILoggingService : IDisposable
    {
        #region Properties

        bool DebugLogEnabled { get; }
        bool InfoLogEnabled { get; }
        bool AlertLogEnabled { get; }
        bool ErrorLogEnabled { get; }
        bool FatalLogEnabled { get; }
        LoggingServiceSettings Settings { get; }

        #endregion Properties

        #region Method

        void Append(ILogItem log);
        void AppendDebug(string msg, params string[] paramsList);
        void AppendInfo(string msg, params string[] paramsList);
        void AppendAlert(string msg, params string[] paramsList);
        void AppendError(string msg, params string[] paramsList);
        void AppendError(Exception exception);
        void AppendError(string msg, Exception exception, params string[] paramsList);
        void AppendFatal(string msg, params string[] paramsList);
        void AppendFatal(Exception exception);
        void AppendFatal(string msg, Exception exception, params string[] paramsList);

        bool AddAppender(ILogAppender appender);
        void Flush(bool flushAll);
        bool CleanExpiredLogs();

        #endregion Methods

    }
}
