/*
 * Monitoring sink contract: Initialize binds it to a monitoring service under an appender id,
 * PersistItem stores one item, and ClearExpired takes a reference date.
 */
namespace Braranex.SDK.Monitoring
{
    using Braranex.SDK.Logging;
    using System;

    public interface IMonitorAppender
    {
        #region Properties

        string ID { get; }
        bool Initialized { get; }
        #endregion Properties

        #region Method

        bool Initialize(IMonitoringService monitoringService, string appenderID);
        bool PersistItem(IMonitoringItem item);
        bool ClearExpired(DateTime referenceDate);

        #endregion Methods

    }
}
