/*
 * Log sink contract: Initialize binds it to a logging service under an appender id, PersistLog
 * stores one item, and ClearExpiredLogs takes a reference date.
 */
namespace Braranex.SDK.Logging
{
    using System;

    public interface ILogAppender
    {
        #region Properties

        string ID { get; }
        bool Initialized { get; }
        #endregion Properties

        #region Method

        bool Initialize(ILoggingService loggingService, string appenderID);
        bool PersistLog(ILogItem log);
        bool ClearExpiredLogs(DateTime referenceDate);

        #endregion Methods

    }
}
