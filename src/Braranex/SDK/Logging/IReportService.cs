/*
 * Disposable report front end taking ready items or plain Info and Error messages, with sinks
 * added through AddAppender and Flush taking a flushAll flag.
 */
namespace Braranex.SDK.Logging
{
    using System;
    using System.ComponentModel;

    public interface IReportService : IDisposable
    {
        #region Properties

        ReportServiceSettings Settings { get; }
        #endregion Properties

        #region Method

        void Append(IReportItem log);
        /// <summary>
        /// Hidden from editor completion and property browsers; new calls should use AppendInfo.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false), Obsolete("Use AppendInfo Method")]
        void AppendText(string msg);
        void AppendInfo(string msg);
        void AppendError(string msg);

        bool AddAppender(IReportAppender appender);
        void Flush(bool flushAll);

        #endregion Methods

    }
}
