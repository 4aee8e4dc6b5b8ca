/*
 * Tests the logging service with a tab-separated file appender. The file name takes today's date
 * from a pattern, and entries below the chosen verbosity are dropped. Each entry is one header
 * line followed by its message lines, each indented. Because AutoFlush is off, the service is
 * disposed before the file is read, and disposing also deletes log files older than the retention.
 */
using System;
using System.IO;
using System.Linq;
using Braranex.SDK.Logging;
using Xunit;

namespace ExpoExcel.Tests.Sdk
{
    public class LoggingTests
    {
        [Fact]
        public void LogFileIsNamedByDateKeepsEnabledLevelsAndIndentsFollowingLines()
        {
            using (var tmp = new SdkTemp())
            {
                var settings = new LoggingServiceSettings { AutoFlush = false };
                // At Low, info and debug entries are dropped, while alerts and errors are kept.
                settings.SetLogVerbosity(LogVerbosityLevels.Low);
                var logs = LoggingService.GetNew(settings);
                // The <LOG_DATE|yyyy-MM-dd> part becomes today's date in that format; AddAppender
                // returns true once the appender is accepted.
                Assert.True(logs.AddAppender(IndentedTabbedFileLogAppender.GetNew(Path.Combine(tmp.Root, "logs"), "<LOG_DATE|yyyy-MM-dd>_Test.log")));

                logs.AppendInfo("not written at Low");
                logs.AppendDebug("not written either");
                // With arguments the message is formatted, giving "disk C almost full".
                logs.AppendAlert("disk {0} almost full", "C");
                logs.AppendAlert("{\"id\":1}");
                logs.AppendError("first line\r\nsecond line");
                logs.Dispose();

                // WriteLine ends lines with the platform newline ("\r\n" on Windows)
                var lines = tmp.Read("/logs/" + DateTime.Now.ToString("yyyy-MM-dd") + "_Test.log").Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
                Assert.DoesNotContain(lines, l => l.Contains("not written"));
                // Each item: date, time, severity and the calling method on one line, then the message lines indented under it
                var alert = Array.FindIndex(lines, l => l.Contains("\tALERT\t"));
                Assert.StartsWith(DateTime.Now.ToString("yyyy-MM-dd") + "\t", lines[alert]);
                Assert.Contains(nameof(LogFileIsNamedByDateKeepsEnabledLevelsAndIndentsFollowingLines), lines[alert]);
                // The indent is one blank field per header column before the message, 10, 12 and 5
                // spaces, each followed by a tab; 10 is the width of the yyyy-MM-dd date.
                var indent = new string(' ', 10) + "\t" + new string(' ', 12) + "\t" + new string(' ', 5) + "\t";
                Assert.Equal(indent + "disk C almost full", lines[alert + 1]);
                // Without parameters the braces are kept as they are
                Assert.Contains(indent + "{\"id\":1}", lines);
                var error = Array.FindIndex(lines, l => l.Contains("\tERROR\t"));
                // A message with a line break is split, and each line gets the same indent.
                Assert.Equal(new[] { indent + "first line", indent + "second line" }, lines.Skip(error + 1).Take(2));
            }
        }

        [Fact]
        public void DisposeDeletesLogFilesOlderThanTheRetention()
        {
            using (var tmp = new SdkTemp())
            {
                var dir = tmp.Dir("logs");
                // Make writes a small file and moves its last-write time back by daysOld days.
                string Make(string name, int daysOld)
                {
                    var path = Path.Combine(dir, name);
                    File.WriteAllText(path, "x");
                    File.SetLastWriteTime(path, DateTime.Now.AddDays(-daysOld));
                    return path;
                }
                var old = Make("old.log", 3);
                var recent = Make("recent.log", 1);
                var otherKind = Make("old.txt", 3);

                // Retention is 2 days and cleaning runs on Dispose. Traced: old.log at 3 days is
                // deleted and recent.log at 1 day stays. old.txt is as old but is not a .log file,
                // so it stays too.
                var logs = LoggingService.GetNew(new LoggingServiceSettings { AutoFlush = false, LogsRetentionsDays = 2, CleanModality = CleanModalities.OnDispose });
                logs.AddAppender(IndentedTabbedFileLogAppender.GetNew(dir, "app.log"));
                logs.Dispose();

                Assert.False(File.Exists(old));
                Assert.True(File.Exists(recent));
                Assert.True(File.Exists(otherKind));
            }
        }
    }
}
