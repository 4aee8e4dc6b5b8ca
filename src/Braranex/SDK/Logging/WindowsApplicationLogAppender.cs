/*
 * Writes log items to a Windows event log through an EventLogWriter. A settings object, validated
 * when it is constructed, supplies the event source, size limit and overflow policy. Initialize,
 * which LoggingService.AddAppender calls, links the appender to its service and creates the
 * writer, so PersistLog and ClearExpiredLogs depend on it having run first. PersistLog drops items
 * whose severity the service has disabled, maps the rest to event log entry types and writes them
 * under a read lock, while ClearExpiredLogs takes the write lock to reapply the overflow policy.
 */
namespace Braranex.SDK.Logging {
  using System;
  using System.Diagnostics;
  using System.Threading;

  using Braranex.SDK.CommonsUtils;

  public class EventLogAppender : ILogAppender {

    #region Properties

    protected bool _Initialized;
    protected string _ID;
    protected ILoggingService parentLoggingService;

    protected EventLogAppenderSettings _Settings;

    /// <summary>
    /// Writes share the read lock so they can proceed together, while ClearExpiredLogs takes the
    /// write lock to change the writer's policy with no write in progress.
    /// </summary>
    protected ReaderWriterLockSlim loggerLock = new ReaderWriterLockSlim();
    protected EventLogWriter logger;

    public string ID {
      get { return this._ID; }
    }

    public bool Initialized {
      get { return this._Initialized; }
    }

    public EventLogAppenderSettings Settings {
      get { return this._Settings; }
    }

    #endregion

    #region Static Methods

    public static EventLogAppender GetNew(string eventLogName, string eventSource) {
      var settings = EventLogAppenderSettings.GetNew(eventLogName, eventSource);
      return new EventLogAppender(settings);
    }

    #endregion

    #region ctor and Dtor

    /// <summary>
    /// Private, so instances come only from GetNew, which builds and validates the settings first.
    /// </summary>
    private EventLogAppender(EventLogAppenderSettings settings) {
      if (settings == null) {
        throw new ArgumentException("settings parameter cannot be null");
      }
      this._Settings = settings;
    }

    #endregion
    ///////////////////////////////////////////

    #region Methods (Interface)

    public bool Initialize(ILoggingService loggingService, string appenderID) { // Implements ILogAppender.Initialize
      this._Initialized = true;
      this.parentLoggingService = loggingService;
      this._ID = appenderID;
      // Converts the size from bytes to kilobytes by integer division, so the default 50 × 1048576
      // bytes becomes 51200. Retention days come from the parent service's settings, not from this
      // appender's.
      this.logger = new EventLogWriter(this.Settings.MaximumEventLogSizeInBytes / 1024, this.Settings.OverflowPolicy, this.parentLoggingService.Settings.LogsRetentionsDays);
      // Returns true whenever nothing above throws, and AddAppender then registers the appender
      // under its ID.
      return true;
    }


    public bool PersistLog(ILogItem logInfo) { // Implements ILogAppender.PersistLog
      // This first switch only filters: a disabled severity returns false without touching the
      // writer, and unlisted types pass through to be written.
      switch (logInfo.LogType) {
        case LogTypes.Fatal:
          if (this.parentLoggingService.FatalLogEnabled == false) {
            return false;
          }
          break;
        case LogTypes.Error:
          if (this.parentLoggingService.ErrorLogEnabled == false) {
            return false;
          }
          break;
        case LogTypes.Info:
          if (this.parentLoggingService.InfoLogEnabled == false) {
            return false;
          }
          break;
        case LogTypes.Warning:
          if (this.parentLoggingService.AlertLogEnabled == false) {
            return false;
          }
          break;
        case LogTypes.Debug:
          if (this.parentLoggingService.DebugLogEnabled == false) {
            return false;
          }
          break;
        default:
          break;
      }

      try {
        this.loggerLock.EnterReadLock();

        EventLogEntryType logEntryType;
        // Fatal and Error both become Error entries, and Debug and unlisted types become
        // Information, so the event log cannot tell Fatal from Error or Debug from Info.
        switch (logInfo.LogType) {
          case LogTypes.Fatal:
            logEntryType = EventLogEntryType.Error;
            break;

          case LogTypes.Error:
            logEntryType = EventLogEntryType.Error;
            break;

          case LogTypes.Info:
            logEntryType = EventLogEntryType.Information;
            break;

          case LogTypes.Warning:
            logEntryType = EventLogEntryType.Warning;
            break;

          case LogTypes.Debug:
            logEntryType = EventLogEntryType.Information;
            break;

          default:
            logEntryType = EventLogEntryType.Information;
            break;
        }

        // Only Message is written; the item's context data, time, username and hostname are not
        // passed on. Any exception from the writer becomes a false return.
        this.logger.Write(this.Settings.EventSource, logInfo.Message, logEntryType);
        return true;
      } catch (Exception) {
        return false;
      } finally {
        this.loggerLock.ExitReadLock();
      }
    }

    /// <summary>
    /// Instead of deleting entries older than a date, this reapplies the overflow policy and
    /// current retention days to the writer. Exceptions propagate to
    /// LoggingService.CleanExpiredLogs, which turns them into false.
    /// </summary>
    public bool ClearExpiredLogs(DateTime referenceDate) {
      try {
        this.loggerLock.EnterWriteLock();
        this.logger.ModifyOverflowPolicy(this.Settings.OverflowPolicy, this.parentLoggingService.Settings.LogsRetentionsDays);
        return true;
      } finally {
        this.loggerLock.ExitWriteLock();
      }
    }

    #endregion
    ///////////////////////////////////////////

  }

  [Serializable()]
  public class EventLogAppenderSettings : ILogAppenderSettings, ICloneable {
    /// <summary>
    /// Display form of the size; the matching byte count is stored separately and changes only
    /// through the MaximumEventLogSize setter.
    /// </summary>
    internal const string DEFAULT__MAXIMUM_FILE_SIZE = "50Mb";
    /// <summary>
    /// 1048576 is 1024 × 1024, so this is 52,428,800 bytes.
    /// </summary>
    internal const int DEFAULT__MAXIMUM_FILE_SIZE_IN_BYTES = 50 * 1048576; // 50Mb
    internal const int DEFAULT__RETENTIONS_DAYS = 90;

    #region Properties

    protected string _EventLogName = string.Empty;
    protected string _EventSource = string.Empty;
    protected string _MaximumEventLogSize = DEFAULT__MAXIMUM_FILE_SIZE;
    protected long _MaximumEventLogSizeInBytes = DEFAULT__MAXIMUM_FILE_SIZE_IN_BYTES;
    /// <summary>
    /// With OverwriteOlder, a full event log overwrites entries older than its minimum retention
    /// period.
    /// </summary>
    protected OverflowAction _OverflowPolicy = OverflowAction.OverwriteOlder;

    public bool WriteLID {
      get; set;
    }

    public bool WriteDate {
      get; set;
    }

    public bool WriteTime {
      get; set;
    }

    public bool WriteSeverity {
      get; set;
    }

    public bool WriteUsername {
      get; set;
    }

    public bool WriteHostname {
      get; set;
    }

    public string EventSource {
      get { return this._EventSource; }
    }


    public OverflowAction OverflowPolicy {
      get { return this._OverflowPolicy; }
      set { this._OverflowPolicy = value; }
    }

    public string MaximumEventLogSize {
      get { return this._MaximumEventLogSize; }
      set {
        // Bytes are computed from the untrimmed text before the trimmed text is stored; if parsing
        // throws, neither field changes.
        this._MaximumEventLogSizeInBytes = (long)FilesUtils.GetFileSizeInBytes(value);
        this._MaximumEventLogSize = value.Trim();
      }
    }

    public long MaximumEventLogSizeInBytes {
      get { return this._MaximumEventLogSizeInBytes; }
    }

    #endregion

    #region Static Methods

    public static EventLogAppenderSettings GetNew(string eventLogName, string eventSource) {
      return new EventLogAppenderSettings(eventLogName, eventSource);
    }

    #endregion

    #region ctor and Dtor

    protected EventLogAppenderSettings(string eventLogName, string eventSource) {
      // Both names must be non-empty by IsEmpty; the appender later reads only the source.
      if (eventLogName.IsEmpty()) {
        throw new ArgumentException("The parameter 'eventLogName' cannot be empty");
      }

      if (eventSource.IsEmpty()) {
        throw new ArgumentException("The parameter 'eventSource' cannot be empty");
      }

      this._EventLogName = eventLogName;
      this._EventSource = eventSource;

      // Defaults: date, time and severity on; LID, username and hostname off.
      WriteLID = false;
      WriteDate = true;
      WriteTime = true;
      WriteSeverity = true;
      WriteUsername = false;
      WriteHostname = false;
    }

    #endregion
    ///////////////////////////////////////////

    #region Methods

    /// <summary>
    /// Return of a full cloned copy of the issued object
    /// </summary>
    /// <remarks>This operation implements the ICloneable interface.</remarks>
    public object Clone() {
      // Returns object to satisfy ICloneable, so callers cast the result back to
      // EventLogAppenderSettings.
      return ObjectsUtils.CloneObject(this);
    }

    #endregion
    ///////////////////////////////////////////


  }
}
