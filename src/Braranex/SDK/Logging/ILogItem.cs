/*
 * One log entry: its type, message, timestamp and extra context data.
 */
namespace Braranex.SDK.Logging
{
    using System;

    public interface ILogItem
    {
        LogTypes LogType { get; }
        string Message { get; }
        DateTime DateAndTime { get; }
        string ContextData { get; }
    }
}
