/*
 * One report entry: Info or Error type, message and timestamp.
 */
namespace Braranex.SDK.Logging
{
    using System;

    public interface IReportItem
    {
        ReportItemTypes ItemType { get; }
        string Message { get; }
        DateTime DateAndTime { get; }
    }
}
