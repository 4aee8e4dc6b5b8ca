/*
 * Disposable file logging contract. Each level has a plain Append and an AppendFormat taking
 * string parameters; Error and Fatal also accept an exception alone or with a message, and
 * AppendDebug can take a logMethodName flag. Flush takes a flushAll flag, and
 * GetCurrentLogFilePath returns the path of the file in use.
 */
namespace Braranex.SDK.Logging.Legacy
{
    using System;

    public interface IFileLoggingService : IDisposable
    {
        #region Properties

        bool DebugLogEnabled { get; }
        bool InfoLogEnabled { get; }
        bool AlertLogEnabled { get; }
        bool ErrorLogEnabled { get; }
        bool FatalLogEnabled { get; }
        #endregion Properties

        #region Method

        void AppendDebug(string msg, bool logMethodName);
        void AppendDebug(string msg);
        void AppendFormatDebug(string msg, params string[] paramsList);
        void AppendInfo(string msg);
        void AppendFormatInfo(string msg, params string[] paramsList);
        void AppendAlert(string msg);
        void AppendFormatAlert(string msg, params string[] paramsList);
        void AppendError(string msg);
        void AppendFormatError(string msg, params string[] paramsList);
        void AppendError(Exception ex);
        void AppendError(string msg, Exception Ex);
        void AppendFatal(string msg);
        void AppendFormatFatal(string msg, params string[] paramsList);
        void AppendFatal(Exception ex);
        void AppendFatal(string msg, Exception Ex);
        void Flush(bool flushAll);
        string GetCurrentLogFilePath();

        #endregion Methods

    }
}
