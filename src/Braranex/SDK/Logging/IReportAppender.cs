/*
 * Report sink contract: Initialize binds it to a report service under an appender id, and
 * PersistReport stores one report item.
 */
namespace Braranex.SDK.Logging
{
    public interface IReportAppender
    {
        #region Properties

        string ID { get; }
        bool Initialized { get; }
        #endregion Properties

        #region Method

        bool Initialize(IReportService reportService, string appenderID);
        bool PersistReport(IReportItem log);

        #endregion Methods

    }
}
