namespace Braranex.SDK.Logging {
  using System;
  using System.Reflection;
  using System.Diagnostics;
  using System.Threading;
  using System.Timers;


  using System.Collections.Generic;
  using System.Collections.Concurrent;

  using Braranex.SDK;
  using Braranex.SDK.CommonsUtils;

  public class LoggingService : ILoggingService, IDisposable {
    private const uint CLEANING_CHECK_INTERVAL = 3600 * 1000; // equivalent to 1 hour

    #region Properties

    protected DateTime _lastCleaningExecution = DateTime.Now;
    protected Dictionary<string, ILogAppender> appenders = new Dictionary<string, ILogAppender>();
    protected ConcurrentQueue<ILogItem> logsCache = new ConcurrentQueue<ILogItem>();

    protected bool isDisposed, isDisposing;
    protected LoggingServiceSettings _Settings;

    protected bool flushInProgress, archivingInProgress;
    protected System.Timers.Timer FlushTimer;
    protected System.Threading.Timer _CleaningTimer;
    protected bool _cleaningInProgress;
    protected string replacementStringWhenEqualToFieldsSeparator;

    public LoggingServiceSettings Settings {
      get { return _Settings; }
    }

    public bool DebugLogEnabled {
      get {
        return this._Settings.AppendDebugLogs;
      }
    }

    public bool InfoLogEnabled {
      get {
        return this._Settings.AppendInfoLog;
      }
    }

    public bool AlertLogEnabled {
      get {
        return this._Settings.AppendAlertLog;
      }
    }

    public bool ErrorLogEnabled {
      get {
        return this._Settings.AppendErrorLog;
      }
    }

    public bool FatalLogEnabled {
      get {
        return this._Settings.AppendFatalLog;
      }
    }

    #endregion

    # region Static Methods

    public static LoggingService GetNew(LogVerbosityLevels logVerbosity) {
      LoggingServiceSettings settings = new LoggingServiceSettings();
      settings.SetLogVerbosity(logVerbosity);

      return new LoggingService(settings);
    }

    public static LoggingService GetNew(LoggingServiceSettings settings) {
      return new LoggingService(settings);
    }

    #endregion

    #region ctor and Dtor

    protected LoggingService(LoggingServiceSettings settings) {
      if (settings == null) {
        throw new ArgumentException("The parameter 'settings' cannot be null");
      }

      this._Settings = settings.Clone();

      this.FlushTimer = new System.Timers.Timer(this._Settings.LogsQueueExpiration);

      if (this._Settings.AutoFlush) {
        this.FlushTimer.Elapsed += new ElapsedEventHandler(this.FlushTimer_Elapsed);
        this.FlushTimer.Start();
      }

      if (this._Settings.CleanModality == CleanModalities.OnTimer) {
        this._CleaningTimer = new System.Threading.Timer(
          x => {

            // avoid multiple executions of the cleaning task
            if (DateTime.Now.Subtract(this._lastCleaningExecution).TotalMinutes < settings.CleanOnTimerInterval) {
              return;
            }

            this.CleanExpiredLogs();
          },
          null,
          60 * 1000, // wait 1 minute before sending the first event
          (int)CLEANING_CHECK_INTERVAL
        );
      }
    }

    #endregion
    ///////////////////////////////////////////

    #region Methods (Interface)

    public void Dispose() {
      if (this.isDisposing) {
        return;
      }

      if (this.isDisposed) {
        return;
      }
      this.isDisposing = true;

      this.FlushTimer.Stop();

      while (this.flushInProgress) {
        Thread.Sleep(250);
      }

      this.Flush(true);


      if (this._Settings.CleanModality == CleanModalities.OnDispose) {
        this.CleanExpiredLogs();
      }


      this.logsCache = null;
      this.isDisposed = true;
      this.isDisposing = true;
    }

    public void Append(ILogItem log) {
      try {
        if (log == null) {
          return;
        }
        this.logsCache.Enqueue(log);
      } catch (Exception) {
#       if DEBUG
        if (Debugger.IsAttached) {
          Debugger.Break();
        }
#       endif
      }
    }

    public void AppendDebug(string msg, params string[] paramsList) {
      try {
        string prevMethod = this.GetPreviousMethodName(System.Reflection.MethodBase.GetCurrentMethod());
        this.logsCache.Enqueue(LogItem.GetNewAsDebug(prevMethod, FormatMessage(msg, paramsList)));
      } catch (Exception) {
#       if DEBUG
        if (Debugger.IsAttached) {
          Debugger.Break();
        }
#       endif
      }
    }

    public void AppendInfo(string msg, params string[] paramsList) {
      try {
        string prevMethod = this.GetPreviousMethodName(System.Reflection.MethodBase.GetCurrentMethod());

        this.logsCache.Enqueue(LogItem.GetNewAsInfo(prevMethod, FormatMessage(msg, paramsList)));
      } catch (Exception) {
#       if DEBUG
        if (Debugger.IsAttached) {
          Debugger.Break();
        }
#       endif
      }
    }

    public void AppendAlert(string msg, params string[] paramsList) {
      try {
        string prevMethod = this.GetPreviousMethodName(System.Reflection.MethodBase.GetCurrentMethod());

        this.logsCache.Enqueue(LogItem.GetNewAsAlert(prevMethod, FormatMessage(msg, paramsList)));
      } catch (Exception) {
#       if DEBUG
        if (Debugger.IsAttached) {
          Debugger.Break();
        }
#       endif
      }
    }

    public void AppendError(string msg, params string[] paramsList) {
      try {
        string prevMethod = this.GetPreviousMethodName(System.Reflection.MethodBase.GetCurrentMethod());

        this.logsCache.Enqueue(LogItem.GetNewAsError(prevMethod, FormatMessage(msg, paramsList)));
      } catch (Exception) {
#       if DEBUG
        if (Debugger.IsAttached) {
          Debugger.Break();
        }
#       endif
      }
    }

    public void AppendError(System.Exception exception) {
      try {
        string exceptionString = exception == null ? string.Empty : exception.ToString();
        string method = this.GetPreviousMethodName(System.Reflection.MethodBase.GetCurrentMethod());

        this.logsCache.Enqueue(LogItem.GetNewAsError(method, exceptionString));
      } catch (Exception) {
#       if DEBUG
        if (Debugger.IsAttached) {
          Debugger.Break();
        }
#       endif
      }
    }

    public void AppendError(string msg, System.Exception exception, params string[] paramsList) {
      try {
        string description;
        if (paramsList != null && paramsList.Length != 0) {
          description = (string.Format((msg.NotNull()), paramsList) + "\r\n") + (exception == null ? string.Empty : exception.ToString());
        } else {
          description = (msg.NotNull() + "\r\n") + (exception == null ? string.Empty : exception.ToString());
        }

        string method = this.GetPreviousMethodName(System.Reflection.MethodBase.GetCurrentMethod());
        this.logsCache.Enqueue(LogItem.GetNewAsError(method, description));
      } catch (Exception) {
#       if DEBUG
        if (Debugger.IsAttached) {
          Debugger.Break();
        }
#       endif
      }
    }

    public void AppendFatal(string msg, params string[] paramsList) {
      try {
        string prevMethod = this.GetPreviousMethodName(System.Reflection.MethodBase.GetCurrentMethod());

        this.logsCache.Enqueue(LogItem.GetNewAsFatal(prevMethod, FormatMessage(msg, paramsList)));
      } catch (Exception) {
#       if DEBUG
        if (Debugger.IsAttached) {
          Debugger.Break();
        }
#       endif
      }
    }

    public void AppendFatal(System.Exception exception) {
      try {
        string exceptionString = exception == null ? string.Empty : exception.ToString();
        string method = this.GetPreviousMethodName(System.Reflection.MethodBase.GetCurrentMethod());

        this.logsCache.Enqueue(LogItem.GetNewAsFatal(method, exceptionString));
      } catch (Exception) {
#       if DEBUG
        if (Debugger.IsAttached) {
          Debugger.Break();
        }
#       endif
      }
    }

    public void AppendFatal(string msg, System.Exception exception, params string[] paramsList) {
      try {
        string description = FormatMessage(msg, paramsList) + "\r\n" + (exception == null ? string.Empty : exception.ToString());

        string method = this.GetPreviousMethodName(System.Reflection.MethodBase.GetCurrentMethod());
        this.logsCache.Enqueue(LogItem.GetNewAsFatal(method, description));

      } catch (Exception) {
#       if DEBUG
        if (Debugger.IsAttached) {
          Debugger.Break();
        }
#       endif
      }
    }


    /// <summary>
    /// Aggiunge un appender al log service
    /// </summary>
    /// <param name="appender"></param>
    /// <returns>
    /// TRUE  :  inizializzazione dell'appender avvenuta con successo
    /// FALSE :  errore durante l'inizializzazione dell'appender
    /// </returns>
    /// <remarks></remarks>
    public bool AddAppender(ILogAppender appender) {
      try {
        if (appender == null) {
          return false;
        }

        string appenderID = LogAppenderUtils.GenerateInstanceID();
        while (this.appenders.ContainsKey(appenderID)) {
          // l'ID deve essere univoco
          appenderID = LogAppenderUtils.GenerateInstanceID();
        }

        if (appender.Initialize(this, appenderID) == false) {
          return false;
        }

        lock (this.appenders) {
          this.appenders.Add(appenderID, appender);
        }
        return true;
      } catch (Exception) {
#       if DEBUG
        if (Debugger.IsAttached) {
          Debugger.Break();
        }
#       endif
        return false;
      }
    }

    #endregion
    ///////////////////////////////////////////

    #region Methods

    public void Flush(bool flushAll) {
      lock (this.appenders) {
        if (this.flushInProgress) {
          return;
        }
        if (this.logsCache.Count == 0) {
          return;
        }

        this.flushInProgress = true;
      }

      try {
        // estrae e processa al massimo (di default) N log alla volta
        int iter = 0;

        while ((this.logsCache.Count > 0) && (flushAll || (iter < this._Settings.MaxDequeuedLogPerFlush))) {
          ILogItem log;

          if (this.logsCache.TryDequeue(out log)) {
            lock (this.appenders) {
              foreach (ILogAppender appender in this.appenders.Values) {
                appender.PersistLog(log);
              }
            }
            iter++;
          }
        }
      } catch (Exception) {
#       if DEBUG
        if (Debugger.IsAttached) {
          Debugger.Break();
        }
#       endif
      } finally {
        this.flushInProgress = false;
      }
    }

    public bool CleanExpiredLogs() {
      if (this._cleaningInProgress) {
        return false;
      }

      try {
        this._cleaningInProgress = true;
        DateTime referenceDate = DateTime.Now;

        foreach (ILogAppender appender in this.appenders.Values) {
          appender.ClearExpiredLogs(referenceDate);
        }
        this._lastCleaningExecution = DateTime.Now;
        return true;
      }

      catch (Exception) {
        return false;
      }

      finally {
        this._cleaningInProgress = false;
      }
    }


    // senza parametri il messaggio resta com'è, anche con parentesi graffe
    protected static string FormatMessage(string msg, string[] paramsList) {
      return paramsList != null && paramsList.Length != 0 ? string.Format(msg.NotNull(), paramsList) : msg.NotNull();
    }


    protected string GetPreviousMethodName(System.Reflection.MethodBase currentMethod) {
      return this.GetPreviousMethodName(currentMethod, true);
    }


    /// <summary>
    /// Restituisce il nome della procedura o classe che ha
    /// invocato il metodo chiamante
    /// </summary>
    /// <returns></returns>
    /// <remarks></remarks>
    protected string GetPreviousMethodName(System.Reflection.MethodBase currentMethod, bool includeThreadInfo) {
      string methodName = string.Empty;

      try {
        StackTrace trace = new StackTrace(true);
        for (int i = 0; i < trace.FrameCount; i++) {
          StackFrame frame = trace.GetFrame(i);

          var method = frame.GetMethod();
          if (object.ReferenceEquals(method, currentMethod)) {
            if (i + 1 > trace.FrameCount) {
              break; // exit the loop: i+1 method doesn't exist
            }

            StackFrame callerFrame = trace.GetFrame(i + 1);

            if (includeThreadInfo) {
              // restituisci il metodo chiamante e lo id di dominio e di thread nel sistema
              methodName = string.Format("{0}.{1} [DOMAIN: {2} / THREAD: {3}]", callerFrame.GetMethod().ReflectedType.ToString(), callerFrame.GetMethod().Name.ToString(), AppDomain.CurrentDomain.Id.ToString(), Thread.CurrentThread.ManagedThreadId.ToString());
              break;
            }
            // restituisci solo il metodo chiamante
            methodName = callerFrame.GetMethod().ReflectedType.ToString() + "." + callerFrame.GetMethod().Name.ToString();
            break;
          }
        }
      }

      catch (Exception) {
        return string.Empty;
      }

      return methodName;
    }

    #endregion
    ///////////////////////////////////////////

    #region Event Handlers

    private void FlushTimer_Elapsed(object source, ElapsedEventArgs e) {
      this.Flush(false);
    }

    #endregion
  }
}
