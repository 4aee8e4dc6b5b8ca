/*
 * Represents one log entry: a severity, a message, a context string and the local time when the
 * entry was created. Instances come only from the static GetNewAs factories, and each factory
 * fixes the severity. The factories leave username and hostname unset, so a caller fills them
 * later through the two setters. Every other field can only be read from outside the class.
 */
namespace Braranex.SDK.Logging {
  using System;
  using System.Management;

  public class LogItem : ILogItem {
    protected LogTypes _LogType;
    protected string _Message;
    protected DateTime _DateAndTime;
    protected string _ContextData;
    protected string _Username;
    protected string _Hostname;

    #region Properties

    public LogTypes LogType {
      get { return _LogType; }
    }

    public string Message {
      get { return _Message; }
    }

    public DateTime DateAndTime {
      get { return _DateAndTime; }
    }

    public string ContextData {
      get { return _ContextData; }
    }

    public string Username {
      get { return _Username; }
    }

    public string Hostname {
      get { return _Hostname; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Neither the constructor nor the factories assign the username, so it stays null until this
    /// is called.
    /// </summary>
    public void SetUsername(string v) {
      _Username = v;
    }

    public void SetHostname(string v) {
      _Hostname = v;
    }

    #endregion

    #region ctor and Dtor

    /// <summary>
    /// Stamps the entry with local DateTime.Now when it is built, so the time records when the item
    /// was created, not when an appender later writes it from the queue.
    /// </summary>
    protected LogItem(string contextData, string message, LogTypes logType) {
      _DateAndTime = DateTime.Now;
      _ContextData = contextData;
      _Message = message;
      _LogType = logType;
    }

    #endregion
    ///////////////////////////////////////////


    #region Static Methods

    public static LogItem GetNewAsDebug(string contextData, string message) {
      return new LogItem(contextData, message, LogTypes.Debug);
    }

    public static LogItem GetNewAsError(string contextData, string message) {
      return new LogItem(contextData, message, LogTypes.Error);
    }

    /// <summary>
    /// Alert entries are created with LogTypes.Warning, so anything that filters or maps by
    /// severity treats them as warnings.
    /// </summary>
    public static LogItem GetNewAsAlert(string contextData, string message) {
      return new LogItem(contextData, message, LogTypes.Warning);
    }

    public static LogItem GetNewAsInfo(string contextData, string message) {
      return new LogItem(contextData, message, LogTypes.Info);
    }

    public static LogItem GetNewAsFatal(string contextData, string message) {
      return new LogItem(contextData, message, LogTypes.Fatal);
    }

    #endregion
  }
}
