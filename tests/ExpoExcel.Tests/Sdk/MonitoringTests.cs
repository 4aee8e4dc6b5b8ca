/*
 * Checks that the monitoring service filters items by verbosity and formats their text. With
 * AutoFlush off it hands the items to the appenders only when disposed, and each appender receives
 * the same list. On dispose it also asks each appender to clear expired items once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Braranex.SDK.Monitoring;
using Xunit;

namespace ExpoExcel.Tests.Sdk
{
    public class MonitoringTests
    {
        /// <summary>
        /// Recorder keeps each item it is given and counts clean-up calls; Initialized turns true
        /// once the service has given it an ID.
        /// </summary>
        sealed class Recorder : IMonitorAppender
        {
            public readonly List<IMonitoringItem> Items = new List<IMonitoringItem>();
            public int Cleanings;
            public string ID { get; private set; }
            public bool Initialized => ID != null;
            public bool Initialize(IMonitoringService monitoringService, string appenderID) { ID = appenderID; return true; }
            public bool PersistItem(IMonitoringItem item) { Items.Add(item); return true; }
            public bool ClearExpired(DateTime referenceDate) { Cleanings++; return true; }
        }

        [Fact]
        public void ServiceHandsTheItemsItsVerbosityKeepsToEveryAppenderAndCleansOnDispose()
        {
            var settings = new MonitoringServiceSettings(MonitoringVerbosityLevels.Low) { AutoFlush = false };
            var service = MonitoringService.GetNew(settings);
            var first = new Recorder();
            var second = new Recorder();
            Assert.True(service.AddAppender(first));
            Assert.True(service.AddAppender(second));
            // The service gives each added appender an ID five characters long.
            Assert.Equal(5, first.ID.Length);

            // At Low, warnings and operations are dropped, while errors, alerts and status checks
            // are kept.
            service.AppendWarning("ctx", "dropped at Low");
            service.AppendOperation(MonitoringStatuses.Ok, "ctx", "dropped: operations need Info");
            service.AppendError("export", "row {0} failed", "7");
            service.AppendAlert("export", "slow");
            service.AppendStatusCheck(MonitoringStatuses.Warning, "disk", "always kept");
            service.AppendError("export", "bad format {1}", "x"); // dropped: the format fails
            // Nothing has reached the appenders yet, since AutoFlush is off and the service has
            // not been disposed.
            Assert.Empty(first.Items);
            service.Dispose();

            Assert.Equal(new[] { "row 7 failed", "slow", "always kept" }, first.Items.Select(i => i.Data).ToArray());
            Assert.Equal(new[] { MonitoringTypes.Error, MonitoringTypes.Alert, MonitoringTypes.Check }, first.Items.Select(i => i.MonitoringType).ToArray());
            // An error item is stored with the Alert status.
            Assert.Equal(MonitoringStatuses.Alert, first.Items[0].Status);
            // The second appender receives a list equal to the first one's.
            Assert.Equal(first.Items, second.Items);
            Assert.Equal(1, first.Cleanings);
        }
    }
}
