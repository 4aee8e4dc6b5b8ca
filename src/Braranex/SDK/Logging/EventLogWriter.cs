/*
 * Writes entries to the Windows event log named "Braranex", creating that log through a source
 * registration when it is missing and applying size and overflow limits to it. The constructor
 * first deletes any event log whose name begins with "Braranex" but is longer, then binds one
 * EventLog instance that every Write call reuses by switching its Source. Each source written
 * through that instance is remembered, and Dispose unregisters those sources and releases the
 * instance, so an instance should be disposed once writing is done.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Braranex.SDK.Logging
{
    public class EventLogWriter
        : IDisposable
    {
        #region Construction methods

        /// <summary>
        /// Defaults are a 512 KB maximum size, overwriting older entries when full, and 30 days of
        /// retention.
        /// </summary>
        public EventLogWriter()
            : this(512, System.Diagnostics.OverflowAction.OverwriteOlder, 30)
        { }
        public EventLogWriter(long maximumKilobytes)
            : this(maximumKilobytes, System.Diagnostics.OverflowAction.OverwriteOlder, 30)
        { }

        public EventLogWriter(long maximumKilobytes, System.Diagnostics.OverflowAction overflowActionPolicy, int retentionDays)
        {
            this._eventSourceLoaded = new List<string>();

            // -- Eliminazione di logs duplicati (che iniziano con il nome di riferimento)
            var eventLogsAlreadyPresent =
                from s in System.Diagnostics.EventLog.GetEventLogs()
                where s.Log.StartsWith(EventLogWriter.EVENT_LOG_NAME)
                select s;
            // Only logs strictly longer than the reference name are deleted, so "Braranex" itself
            // is kept while a log such as "Braranex2" is removed.
            foreach (System.Diagnostics.EventLog item in eventLogsAlreadyPresent)
            {
                if (item.Log.Length > EVENT_LOG_NAME.Length)
                { System.Diagnostics.EventLog.Delete(item.Log); }
            }

            // -- Verifica esistenza del log aziendale con validazione del nome attribuito
            _logger = (from i in System.Diagnostics.EventLog.GetEventLogs() where i.Log == EVENT_LOG_NAME select i).FirstOrDefault();
            // When the log does not exist yet, registering a source bound to it creates it; the
            // EventLog object is then opened by the log name.
            if (_logger == null)
            {
                System.Diagnostics.EventLog.CreateEventSource(new System.Diagnostics.EventSourceCreationData("Default_Braranex_Source", EVENT_LOG_NAME));
                _logger = new System.Diagnostics.EventLog(this.EventLogName);
            }


            // Size and overflow policy are applied to the log itself on every construction, so
            // they replace whatever limits the log had before.
            _logger.MaximumKilobytes = maximumKilobytes;
            _logger.ModifyOverflowPolicy(overflowActionPolicy, retentionDays);

            this._maximumKilobytes = maximumKilobytes;
            this._overflowActionPolicy = overflowActionPolicy;
            this._retentionDays = retentionDays;
        }

        #endregion
        #region Properties

        private const string EVENT_LOG_NAME = "Braranex";

        public string EventLogName { get { return EVENT_LOG_NAME; } }

        private long _maximumKilobytes = (1024 * 16);
        public long MaximumKilobytes { get { return _maximumKilobytes; } }

        private System.Diagnostics.OverflowAction _overflowActionPolicy;
        public System.Diagnostics.OverflowAction OverflowActionPolicy { get { return _overflowActionPolicy; } }

        private int _retentionDays;
        public int RetentionDays { get { return _retentionDays; } }

        #endregion
        #region Methods

        /// <summary>
        /// The policy is changed on the log first and recorded afterwards, so the properties keep
        /// their old values if the event log call throws.
        /// </summary>
        public void ModifyOverflowPolicy(System.Diagnostics.OverflowAction overflowPolicyAction, int retentionDays)
        {
            _logger.ModifyOverflowPolicy(overflowPolicyAction, retentionDays);
            this._overflowActionPolicy = overflowPolicyAction;
            this._retentionDays = retentionDays;
        }

        /// <summary>
        /// Returns false only when the source is already registered to another log that still
        /// exists; Write then falls back to the static WriteEntry, which writes to the log that
        /// source belongs to. If the source points to a log that no longer exists, its registration
        /// is deleted and true is returned. A source that is not registered at all also returns
        /// true.
        /// </summary>
        private bool VerifyCanWriteEventSource(string source)
        {
            if (System.Diagnostics.EventLog.SourceExists(source))
            {
                string logNameSource = System.Diagnostics.EventLog.LogNameFromSourceName(source, ".");
                if (!logNameSource.IsEmpty() && logNameSource != this.EventLogName)
                {
                    var logsRegisterSource =
                    from s in System.Diagnostics.EventLog.GetEventLogs()
                    where s.Log == logNameSource
                    select s;

                    if (logsRegisterSource.Count() > 0)
                    { return false; }

                    System.Diagnostics.EventLog.DeleteEventSource(source);
                }
            }
            return true;
        }

        /// <summary>
        /// The shorter overloads fill in event ID 0, category 0 and no raw data.
        /// </summary>
        public void Write(string source, string message, System.Diagnostics.EventLogEntryType type)
        { this.Write(source, message, type, 0); }
        public void Write(string source, string message, System.Diagnostics.EventLogEntryType type, int eventID)
        { this.Write(source, message, type, eventID, 0); }
        public void Write(string source, string message, System.Diagnostics.EventLogEntryType type, int eventID, short category)
        { this.Write(source, message, type, eventID, category, null); }
        public void Write(string source, string message, System.Diagnostics.EventLogEntryType type, int eventID, short category, byte[] rawData)
        {
            if (this.VerifyCanWriteEventSource(source))
            {
                this._logger.Source = source;
                this._logger.WriteEntry(message, type, eventID, category, rawData);
                // A source is added on every successful write, so the list can hold duplicates;
                // Dispose copes with them because it checks SourceExists before each delete.
                this._eventSourceLoaded.Add(source);
            }
            else
            { System.Diagnostics.EventLog.WriteEntry(source, message, type, eventID, category, rawData); }
        }
        #endregion
        #region Destructors

        private List<string> _eventSourceLoaded;
        private System.Diagnostics.EventLog _logger;

        /// <summary>
        /// Deletes every source registered through Write, then disposes the EventLog; both fields
        /// are set to null, so a second call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (this._eventSourceLoaded != null)
            {
                foreach (string item in this._eventSourceLoaded)
                { if (System.Diagnostics.EventLog.SourceExists(item)) { System.Diagnostics.EventLog.DeleteEventSource(item); } }
                this._eventSourceLoaded.Clear(); this._eventSourceLoaded = null;
            }
            if (this._logger != null)
            {
                this._logger.Dispose();
                this._logger = null;
            }
        }
        #endregion
    }
}
