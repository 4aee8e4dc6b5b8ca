using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Braranex.SDK.CommonsUtils;
using System.Timers;

namespace Braranex.SDK.Logging
{
    /// <summary>
    /// Rappresenta il servizion di coordinamento centralizzato per il logging dei messaggi di tracciato.
    /// <para>In questa classe viene coordinata l'aggregazione degli elementi di trace successivamente emessi
    /// attraverso i servizi di logging aggiuntivi aggiunti con il metodo <see cref="AddAppender"/>.</para>
    /// 
    /// Nella gestione innerna di questa classe viene gestita una struttura dati in memoria che riceve "logs" ovvero le
    /// informazioni da tracciare; queste "logs" vengono dequeuate (quindi smaltite) verso il servizio di tracing tramite due possibilità:
    /// 
    /// - Quando è attiva la modalità AUTOFLUSH (e quindi viene utilizzato un timer ogni secondo per verificare se ci sono informazioni da riportare verso gli appender collegati)
    /// - Oppure in modo "selettivo" o "amministrativo" chiamando da codice applicativo il metodo <see cref="Flush"/>.
    /// </summary>
    public class ReportService
        : IReportService, IDisposable
    {
        private const uint CLEANING_CHECK_INTERVAL = 3600000u;

        #region Constructors

        protected bool isDisposed;
        protected bool isDisposing;

        /// <summary>
        /// Permette di costruire una nuova istanza della classe  <see cref="ReportService"/>.
        /// Dall'esterno questa classe può essere istanziata solo tramite <see cref="GetNew"/>.
        /// </summary>
        /// <param name="settings"></param>
        /// <exception cref="ArgumentException">Se il parametro "settings" è a null</exception>
        protected ReportService(ReportServiceSettings settings)
        {
            if (settings == null)
            { throw new ArgumentException("The parameter 'settings' cannot be null"); }

            this._Settings = settings.Clone();

            this.FlushTimer = new System.Timers.Timer(this._Settings.LogsQueueExpiration);

            if (this._Settings.AutoFlush)
            {
                this.FlushTimer.Elapsed += new ElapsedEventHandler(FlushTimer_Elapsed);
                this.FlushTimer.Start();
            }
        }

        public static ReportService GetNew(ReportServiceSettings settings)
        { return new ReportService(settings); }
        #endregion
        #region Properities

        /// <summary>
        /// Consente di ottene le informazioni di configurazione correnti.
        /// </summary>
        protected ReportServiceSettings _Settings;
        public ReportServiceSettings Settings { get { return this._Settings; } }
        #endregion
        #region Destructors

        public void Dispose()
        {
            if (this.isDisposing) return;
            if (this.isDisposed) return;
            this.isDisposing = true;

            FlushTimer.Stop();
            while (this.flushInProgress == true)
            { System.Threading.Thread.Sleep(250); }
            this.Flush(true);

            this.logsCache = null;


            this.isDisposed = true;
            this.isDisposing = true;
        }

        #endregion
        #region Methods

        /// <summary>
        /// Consente di accodare un'informazione (<see cref="IReportItem"/>) 
        /// verso il sistema di logging perchè venga tracciata.
        /// </summary>
        /// <param name="log"></param>
        public void Append(IReportItem log)
        {
            try
            {
                if (log == null) { return; }
                this.logsCache.Enqueue(log);
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached) { }
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never), System.ComponentModel.Browsable(false)]
        [Obsolete("Use AppendInfo Method")]
        public void AppendText(string msg) { this.AppendInfo(msg); }
        public void AppendInfo(string msg)
        {
            try
            {
                ReportItem logInfo = ReportItem.GetNewAsInfo(msg.NotNull());
                this.logsCache.Enqueue(logInfo);
            }
            catch (Exception ex)
            { if (System.Diagnostics.Debugger.IsAttached) { } }
        }
        public void AppendError(string msg)
        {
            try
            {
                ReportItem logInfo = ReportItem.GetNewAsError(msg.NotNull());
                this.logsCache.Enqueue(logInfo);
            }
            catch (Exception ex)
            { if (System.Diagnostics.Debugger.IsAttached) { } }
        }

        /// <summary>
        /// Consente di aggiungere un Appender definito in un'istanza valorizzata di <see cref="IReportAppender"/>
        /// per la gestione dei logs da tracciare.
        /// </summary>
        /// <param name="appender">L'istanza del <see cref="IReportAppender"/> verso la quale passare i logs da tracciare.</param>
        /// <returns>Restituisce TRUE se l'operazione ha esito positivo; altrimenti FALSE</returns>
        public bool AddAppender(IReportAppender appender)
        {
            try
            {
                if (appender == null)
                { return false; }

                string appenderId = LogAppenderUtils.GenerateInstanceID();
                while (this.appenders.ContainsKey(appenderId))
                { appenderId = LogAppenderUtils.GenerateInstanceID(); }

                if (!appender.Initialize(this, appenderId))
                { return false; }

                lock (this.appenders)
                { this.appenders.Add(appenderId, appender); }
                return true;
            }
            catch (Exception e)
            {
                if (System.Diagnostics.Debugger.IsAttached) { }
                return false;
            }
        }

        protected Dictionary<string, IReportAppender> appenders = new Dictionary<string, IReportAppender>();
        protected ConcurrentQueue<IReportItem> logsCache = new ConcurrentQueue<IReportItem>();

        #region Flush Management

        protected bool flushInProgress = false;
        public void Flush(bool flushAll)
        {
            lock (this.appenders)
            {
                if (this.flushInProgress || this.logsCache.Count == 0)
                { return; }

                this.flushInProgress = true;
            }
            try
            {
                int countDequeueItems = 0;
                while (this.logsCache.Count > 0 && (flushAll || countDequeueItems < this._Settings.MaxDequeuedLogPerFlush))
                {
                    IReportItem logInfo;
                    if (this.logsCache.TryDequeue(out logInfo))
                    {
                        lock (this.appenders)
                        {
                            foreach (IReportAppender item in this.appenders.Values)
                            { item.PersistReport(logInfo); }
                        }
                        countDequeueItems++;
                    }
                }
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached) { }
            }
            finally { this.flushInProgress = false; }
        }

        protected System.Timers.Timer FlushTimer;
        private void FlushTimer_Elapsed(object source, ElapsedEventArgs e)
        {
            this.Flush(false);
        }
        #endregion
        #endregion
    }
}
