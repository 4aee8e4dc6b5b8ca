/*
 * One monitoring entry: its type, status, timestamp, and free-text context and data strings.
 */
namespace Braranex.SDK.Monitoring
{
    using Braranex.SDK.Logging;
    using System;

    public interface IMonitoringItem
    {
        MonitoringTypes MonitoringType { get; }
        MonitoringStatuses Status { get; }
        DateTime DateAndTime { get; }
        string Context { get; }
        string Data { get; }
    }
}
