/*
 * Implements IReportService with no effect: items are discarded, AddAppender reports success
 * without keeping the appender, and Settings returns a default ReportServiceSettings.
 */
using System;

namespace Braranex.SDK.Logging
{
    public class NullReportService
        : IReportService, IDisposable
    {
        #region Properities

        private ReportServiceSettings _settings = new ReportServiceSettings();
        public ReportServiceSettings Settings { get { return _settings; } }

        #endregion
        #region Methods

        public void Append(IReportItem log)
        { }
        public void AppendText(string msg)
        { }
        public void AppendInfo(string msg) { }
        public void AppendError(string msg)
        { }
        /// <summary>
        /// Returns true even for a null appender.
        /// </summary>
        public bool AddAppender(IReportAppender appender) { return true; }

        public void Flush(bool flushAll) { }
        public void Dispose() { }
        #endregion
    }
}
