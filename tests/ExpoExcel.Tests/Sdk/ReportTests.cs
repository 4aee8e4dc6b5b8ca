/*
 * Checks the report service against two file appenders: a tabbed text appender, here one instance
 * writing every item with its date and one keeping only errors, and a CSV appender with named
 * columns. Each test adds appenders to a service with auto flush off, appends items, and disposes
 * the service. It then reads the files back through Lines and compares their exact text. SdkTemp
 * gives each test its own folder and deletes it at the end.
 */
using System;
using System.IO;
using System.Linq;
using Braranex.SDK.Logging;
using Xunit;

namespace ExpoExcel.Tests.Sdk
{
    public class ReportTests
    {
        /// <summary>
        /// Splits on '\n' and strips any trailing '\r', so CRLF and LF files compare alike. Empty
        /// lines, including the one after a final newline, are dropped.
        /// </summary>
        static string[] Lines(string path) => File.ReadAllText(path).Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Length > 0).ToArray();

        [Fact]
        public void IndentedReportWritesHeaderIndentedLinesAndKeepsOnlyItsWritingMode()
        {
            using (var tmp = new SdkTemp())
            {
                var reports = ReportService.GetNew(new ReportServiceSettings { AutoFlush = false });
                var all = IndentedTabbedFileReportAppender.GetNew(new IndentedTabbedFileReportAppenderSettings(tmp.Dir("r"), "All.txt") { WriteDate = true });
                var errors = IndentedTabbedFileReportAppender.GetNew(new IndentedTabbedFileReportAppenderSettings(tmp.Dir("r"), "Errors.txt") { WritingMode = WritingModes.OnlyError });
                Assert.True(reports.AddAppender(all));
                Assert.True(reports.AddAppender(errors));

                reports.AppendInfo("first\r\nsecond");
                reports.AppendError("failed");
                // The files are read only after Dispose, and the expected text is what they hold
                // at that point.
                reports.Dispose();

                var today = DateTime.Now.ToString("yyyy-MM-dd");
                // The continuation line of a multi-line message starts with 10 spaces, the width
                // of a "yyyy-MM-dd" date. That puts "second" under the message column, after the
                // same tab.
                Assert.Equal(new[] { "[DATE]\t[MESSAGE]", today + "\tfirst", new string(' ', 10) + "\tsecond", today + "\tfailed" }, Lines(all.FilePath));
                // The errors-only file holds no header, no date and no info item, just the error
                // text.
                Assert.Equal(new[] { "failed" }, Lines(errors.FilePath));
            }
        }

        [Fact]
        public void CsvReportWritesColumnsOneLinePerItemAndNeverReusesAFile()
        {
            using (var tmp = new SdkTemp())
            {
                var reports = ReportService.GetNew(new ReportServiceSettings { AutoFlush = false });
                var settings = new CsvFileReportAppenderSettings(tmp.Dir("r"), null, "Report.csv", new[] { "Qty", "Item" });
                var first = CsvFileReportAppender.GetNew(settings);
                // The same settings twice: the file name is already taken, so the second appender
                // gets "Report^1.csv".
                var second = CsvFileReportAppender.GetNew(settings);
                reports.AddAppender(first);
                reports.AddAppender(second);

                // The leading space and trailing CRLF are trimmed, and a ';' is added after the
                // last field, giving "5;apple;". A line already ending in ';' gets no second one.
                reports.AppendInfo(" 5;apple\r\n");
                reports.AppendError("7;pear;");
                reports.Dispose();

                Assert.EndsWith("Report.csv", first.FilePath);
                Assert.EndsWith("Report^1.csv", second.FilePath);
                // The header wraps each column name in brackets, and each is followed by ';'.
                Assert.Equal(new[] { "[Qty];[Item];", "5;apple;", "7;pear;" }, Lines(second.FilePath));
                // A line that cannot be written is not reported as persisted
                using (new FileStream(first.FilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.Read))
                    Assert.False(first.PersistReport(ReportItem.GetNewAsInfo("lost")));
            }
        }
    }
}
