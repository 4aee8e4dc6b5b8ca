/*
 * Disposable monitoring front end. Append takes a ready item; the other Append calls take a
 * context, data text and string parameters, and status checks and operations also take a
 * MonitoringStatuses value. AddAppender registers sinks, Flush takes a flushAll flag, and
 * CleanExpired returns a bool.
 */
namespace Braranex.SDK.Monitoring
{
    using Braranex.SDK.Logging;
    using System;

    public interface IMonitoringService : IDisposable
    {
        #region Properties

        MonitoringServiceSettings Settings { get; }
        #endregion Properties

        #region Method

        void Append(IMonitoringItem item);
        void AppendStatusCheck(MonitoringStatuses status, string context, string data, params string[] @params);
        void AppendWarning(string context, string data, params string[] @params);
        void AppendError(string context, string data, params string[] @params);
        void AppendAlert(string context, string data, params string[] @params);
        void AppendOperation(MonitoringStatuses status, string context, string data, params string[] @params);

        bool AddAppender(IMonitorAppender appender);
        void Flush(bool flushAll);
        bool CleanExpired();

        #endregion Methods

    }
}
