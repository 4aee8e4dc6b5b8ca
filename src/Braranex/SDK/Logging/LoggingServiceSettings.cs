/*
 * Holds the configuration a logging service reads: flush batch size and timer interval, date and
 * time formats, retention and cleaning schedule, and one enable flag per severity. SetLogVerbosity
 * sets the five flags together from either a level or a case-insensitive name. GetLogVerbosity
 * maps the flag combination back to a level. The class is serializable, and Clone delegates to
 * ObjectsUtils.CloneObject so that a consumer such as LoggingService can keep its own instance.
 */
namespace Braranex.SDK.Logging {
  using System;
  using Braranex.SDK.CommonsUtils;

  [Serializable()]
  public class LoggingServiceSettings : ICloneable<LoggingServiceSettings>, ICloneable {
    /// <summary>
    /// Starting value for both _MaxDequeuedLogsPerFlush and _DequeuedLogsPerFlush.
    /// </summary>
    internal const int DEFAULT__DEQUEUED_LOGS_PER_FLUSH = 1000; // default 1000
    /// <summary>
    /// Starting value of _LogsQueueExpiration, which LoggingService passes to System.Timers.Timer
    /// as its interval in milliseconds, so the default flushes about once per second.
    /// </summary>
    internal const int DEFAULT__TRACING_QUEUE_EXPIRATION = 1000; // default 1000
    /// <summary>
    /// Backslashes escape the hyphens so a .NET custom format emits them literally: a four-digit
    /// year, two-digit month and two-digit day joined by hyphens.
    /// </summary>
    internal const string DEFAULT__LOG_DATE_FORMAT = @"yyyy\-MM\-dd";
    /// <summary>
    /// Colons and the dot are escaped to stay literal; HH is 24-hour and fff adds milliseconds,
    /// giving times such as 14:05:09.123.
    /// </summary>
    internal const string DEFAULT__LOG_TIME_FORMAT = @"HH\:mm\:ss\.fff";
    internal const int DEFAULT__LOGS_RETENTION_DAYS = 15; // default 15

    #region Properties

    /// <summary>
    /// Backs the DoNotUseQueue property despite its different name.
    /// </summary>
    protected bool _DisableCache;
    protected string _ReplacementStringWhenEqualToFieldsSeparator;

    // flusher
    protected int _MaxDequeuedLogsPerFlush = DEFAULT__DEQUEUED_LOGS_PER_FLUSH;
    protected bool _AutoFlush = true;

    // LogContextData format 
    protected string _LogDateFormat = DEFAULT__LOG_DATE_FORMAT;
    protected string _LogTimeFormat = DEFAULT__LOG_TIME_FORMAT;

    // disposizione delle voci di log
    protected int _LogsRetentionDays = DEFAULT__LOGS_RETENTION_DAYS;
    /// <summary>
    /// 360 hours is 15 × 24, the same span as DEFAULT__LOGS_RETENTION_DAYS.
    /// </summary>
    protected int _LogsExpirationTimeInHours = 360;

    // pulitura
    protected CleanModalities _CleanModality = CleanModalities.OnDispose;
    /// <summary>
    /// Measured in minutes, so 480 is eight hours. LoggingService compares the minutes elapsed
    /// since the last cleaning against this value on an hourly check, so a clean runs at the first
    /// check after the interval has passed.
    /// </summary>
    protected int _CleanOnTimerInterval = 480; // 8 ore

    // flusher
    protected int _DequeuedLogsPerFlush = DEFAULT__DEQUEUED_LOGS_PER_FLUSH;

    // logs queue
    protected int _LogsQueueExpiration = DEFAULT__TRACING_QUEUE_EXPIRATION;

    public string ReplacementStringWhenEqualToFieldsSeparator {
      get { return this._ReplacementStringWhenEqualToFieldsSeparator; }
      set {
        this._ReplacementStringWhenEqualToFieldsSeparator = value;
      }
    }

    public string LogDateFormat {
      get { return this._LogDateFormat; }
      set { this._LogDateFormat = value; }
    }

    public string LogTimeFormat {
      get { return this._LogTimeFormat; }
      set { this._LogTimeFormat = value; }
    }

    // Log-Retention days
    public int LogsRetentionsDays {
      get { return this._LogsRetentionDays; }
      set {
        // Accepts 1 to 9999 inclusive, so 0 or 10000 throws. EventLogAppender hands this value to
        // its EventLogWriter both when it initializes and when it cleans.
        if (value < 1 || value > 9999) {
          throw new ArgumentException("Value must be included between 1 and 9999");
        }
        this._LogsRetentionDays = value;
      }
    }

    // cleaning
    public CleanModalities CleanModality {
      get { return this._CleanModality; }
      set { this._CleanModality = value; }
    }
    public int CleanOnTimerInterval {
      get { return this._CleanOnTimerInterval; }
      set { this._CleanOnTimerInterval = value; }
    }

    // flusher
    public int MaxDequeuedLogPerFlush {
      // Flush caps the logs it dequeues per timer tick with this value unless flushAll is set.
      // Unlike DequeuedLogsPerFlush, it has no lower-bound check.
      get { return this._MaxDequeuedLogsPerFlush; }
      set { this._MaxDequeuedLogsPerFlush = value; }
    }
    /// <summary>
    /// When false, LoggingService still creates its flush timer but never starts it, so queued logs
    /// go out only through explicit Flush calls or Dispose.
    /// </summary>
    public bool AutoFlush {
      get { return this._AutoFlush; }
      set { this._AutoFlush = value; }
    }

    public bool DoNotUseQueue {
      get { return this._DisableCache; }
      set { this._DisableCache = value; }
    }

    public int DequeuedLogsPerFlush {
      get { return _DequeuedLogsPerFlush; }
      set {
        if (value < 1) {
          throw new ArgumentException("Il valore della proprietà non può essere inferiore a 1");
        }
        _DequeuedLogsPerFlush = value;
      }
    }

    public int LogsQueueExpiration {
      get { return _LogsQueueExpiration; }
      set {
        // The lower bound is inclusive: 100 is accepted and 99 throws.
        if (value < 100) {
          throw new ArgumentException("Il valore della proprietà non può essere inferiore a 100");
        }
        _LogsQueueExpiration = value;
      }
    }

    /// <summary>
    /// All five severity flags are false until set. LoggingService.GetNew(LogVerbosityLevels)
    /// always calls SetLogVerbosity, while the overload that takes settings uses them as given.
    /// </summary>
    public bool AppendDebugLogs { get; set; }
    public bool AppendErrorLog { get; set; }
    public bool AppendFatalLog { get; set; }

    public bool AppendInfoLog { get; set; }

    public bool AppendAlertLog { get; set; }

    #endregion

    #region ctor and Dtor

    #endregion
    ///////////////////////////////////////////

    #region Methods

    public void SetLogVerbosity(string level) {
      // Null or empty input, as judged by IsEmpty, and unrecognised names both fall back to
      // Normal.
      LogVerbosityLevels targetLevel = LogVerbosityLevels.Normal;
      if (level.IsEmpty() == false) {
        // Upper-casing and trimming make " full ", "Full" and "FULL" all select All.
        switch (level.ToUpper().Trim()) {
          case "DEFAULT":
          case "NORMAL":
          case "MEDIUM":
            targetLevel = LogVerbosityLevels.Normal;
            break;

          case "ALL":
          case "FULL":
          case "HIGH":
            targetLevel = LogVerbosityLevels.All;
            break;

          case "LOW":
            targetLevel = LogVerbosityLevels.Low;
            break;

          case "MINIMAL":
            targetLevel = LogVerbosityLevels.Minimal;
            break;
          default:
            targetLevel = LogVerbosityLevels.Normal;
            break;
        }
      }

      this.SetLogVerbosity(targetLevel);
    }


    public void SetLogVerbosity(LogVerbosityLevels level) {
      // Each level turns on a superset of the one below it: Minimal is fatal and error, Low adds
      // alert, Normal adds info, and All adds debug. A value that matches no case leaves the flags
      // untouched.
      switch (level) {
        case LogVerbosityLevels.Minimal:
          this.AppendFatalLog = true;
          this.AppendErrorLog = true;
          this.AppendAlertLog = false;
          this.AppendInfoLog = false;
          this.AppendDebugLogs = false;
          break;

        case LogVerbosityLevels.Low:
          this.AppendFatalLog = true;
          this.AppendErrorLog = true;
          this.AppendAlertLog = true;
          this.AppendInfoLog = false;
          this.AppendDebugLogs = false;
          break;

        case LogVerbosityLevels.Normal:
          this.AppendFatalLog = true;
          this.AppendErrorLog = true;
          this.AppendAlertLog = true;
          this.AppendInfoLog = true;
          this.AppendDebugLogs = false;
          break;

        case LogVerbosityLevels.All:
          this.AppendFatalLog = true;
          this.AppendErrorLog = true;
          this.AppendAlertLog = true;
          this.AppendInfoLog = true;
          this.AppendDebugLogs = true;
          break;
      }
    }

    public LogVerbosityLevels GetLogVerbosity() {
      // Checks run from most to least verbose. A mix that matches no level, such as debug on with
      // info off, reports Normal.
      if (this.AppendFatalLog && this.AppendErrorLog && this.AppendAlertLog && this.AppendInfoLog && this.AppendDebugLogs) {
        return LogVerbosityLevels.All;
      }

      if (this.AppendFatalLog && this.AppendErrorLog && this.AppendAlertLog && this.AppendInfoLog && (this.AppendDebugLogs == false)) {
        return LogVerbosityLevels.Normal;
      }

      if (this.AppendFatalLog && this.AppendErrorLog && this.AppendAlertLog && (this.AppendInfoLog == false) && (this.AppendDebugLogs == false)) {
        return LogVerbosityLevels.Low;
      }

      if (this.AppendFatalLog && this.AppendErrorLog && (this.AppendAlertLog == false) && (this.AppendInfoLog == false) && (this.AppendDebugLogs == false)) {
        return LogVerbosityLevels.Minimal;
      }

      return LogVerbosityLevels.Normal;
    }

    public LoggingServiceSettings Clone() {
      // The explicit ICloneable.Clone below returns this same copy typed as object.
      return ObjectsUtils.CloneObject(this);
    }

    object ICloneable.Clone() {
      return Clone();
    }
    #endregion
    ///////////////////////////////////////////

  }
}
