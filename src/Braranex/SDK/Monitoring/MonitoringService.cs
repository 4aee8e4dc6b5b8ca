using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Timers;
using Timer = System.Timers.Timer;
using Braranex.SDK;
using Braranex.SDK.CommonsUtils;
using Braranex.SDK.Security;
using System.Threading;

namespace Braranex.SDK.Monitoring
{
    /// <summary>
    /// Fornisce servizi di monitoring tramite gli appender registrati.
    /// NON è thread-safe.
    /// </summary>
    public class MonitoringService : IMonitoringService, IDisposable
    {
        #region CONSTANTS ##########################################################################################

        /// <summary>
        /// 3600000 ms is one hour, the period between the cleaning timer's checks.
        /// </summary>
        private const uint CLEANING_CHECK_INTERVAL = 3600000;

        #endregion

        #region MEMBERS ############################################################################################

        // BASICS ##################################
        protected bool isDisposed;
        /// <summary>
        /// Set as soon as Dispose starts, so a second Dispose call returns at once.
        /// </summary>
        protected bool isDisposing;

        // CACHE ###################################
        protected ConcurrentQueue<IMonitoringItem> cache;

        // SERVICE SETTINGS ##################################
        protected MonitoringServiceSettings _Settings;

        // APPENDER #################################
        protected Dictionary<string, IMonitorAppender> appenders;

        // FLUSH ####################################
        protected bool flushInProgress;

        // ARCHIVING ################################
        protected bool archivingInProgress;

        // TIMER #########################
        protected Timer FlushTimer;

        // CLEANING #################################
        protected System.Threading.Timer _CleaningTimer;
        protected bool _cleaningInProgress;
        /// <summary>
        /// Starts at construction time, so under OnTimer the first clean waits a full
        /// CleanOnTimerInterval from creation.
        /// </summary>
        protected DateTime _lastCleaningExecution = DateTime.Now;

        // REPLACEMENT STRINGS #################################
        protected string replacementStringWhenEqualToFieldsSeparator;

        #endregion

        #region INTERFACE IMPLEMENTATION ############################################################################

        public MonitoringServiceSettings Settings { get { return _Settings; } }

        /// <summary>
        /// Restituisce una nuova istanza dell'oggetto di logging
        /// </summary>
        /// <param name="settings">impostazioni del servizio</param>
        /// <returns>nuova istanza dell'oggetto di logging</returns>
        public static MonitoringService GetNew(MonitoringServiceSettings settings)
        { return new MonitoringService(settings); }

        /// <summary>
        /// Inizializza una nuova istanza della classe
        /// </summary>
        /// <param name="settings">impostazioni del servizio</param>
        protected MonitoringService(MonitoringServiceSettings settings)
        {
            // Throws ArgumentException, not ArgumentNullException, for a null argument.
            if (settings == null)
                throw new ArgumentException("The parameter 'settings' cannot be null");

            _Settings = settings.Clone();
            
            cache = new ConcurrentQueue<IMonitoringItem>();
            appenders = new Dictionary<string, IMonitorAppender>();

            // The interval is QueueExpiration in milliseconds (default 1000, at least 100). With
            // AutoFlush off the timer is never started, and items leave the queue only through
            // Flush or Dispose.
            FlushTimer = new Timer(_Settings.QueueExpiration);
            if (_Settings.AutoFlush)
            {
                FlushTimer.Elapsed += FlushTimer_Elapsed;
                FlushTimer.Start();
            }

            if (_Settings.CleanModality == CleanModalities.OnTimer)
            {
                // The first check runs after 60000 ms and later ones every hour. Cleaning runs
                // only when at least CleanOnTimerInterval minutes have passed since the last
                // clean. With 480 minutes, that is on the first hourly check past 8 hours, so 8 to
                // 9 hours apart.
                _CleaningTimer = new System.Threading.Timer(state => {
                    if (DateTime.Now.Subtract(_lastCleaningExecution).TotalMinutes < settings.CleanOnTimerInterval)
                        return;
                    CleanExpired();
                }, null, 60000, CLEANING_CHECK_INTERVAL);
            }
        }

        /// <summary>
        /// Esegue le operazioni di rilascio delle risorse in memoria del servizio di logging
        /// </summary>
        public void Dispose()
        {
            if (isDisposing) return;
            if (isDisposed) return;

            isDisposing = true;

            // The timer is stopped and any running flush is awaited first. Otherwise the
            // flushInProgress guard would make Flush(true) return without draining.
            FlushTimer.Stop();
            FlushTimer.Dispose();
            if (_CleaningTimer != null)
                _CleaningTimer.Dispose();
            while (flushInProgress)
                System.Threading.Thread.Sleep(250);

            // Flush(true) ignores MaxDequeuedForFlush and drains the whole queue.
            Flush(true);
            if (_Settings.CleanModality == CleanModalities.OnDispose)
                CleanExpired();

            // From here on, any Append call throws inside its try block and the item is silently
            // dropped.
            cache = null;
            
            isDisposed = true;
            isDisposing = true;
        }

        /// <summary>
        /// Aggiunge l'appender di monitoring specificato al servizio corrente
        /// </summary>
        /// <param name="appender">appender da aggiungere</param>
        /// <returns>vero se l'appender viene aggiunto correttamente, falso in caso contrario</returns>
        public bool AddAppender(IMonitorAppender appender)
        {
            try
            {
                if (appender == null)
                    return false;

                // IDs are 5 random characters, so a clash is possible. A new one is drawn until
                // the key is free.
                var newID = InternalMonitorAppenderHelpers.GenerateInstanceID();

                while (appenders.ContainsKey(newID))
                    newID = InternalMonitorAppenderHelpers.GenerateInstanceID();

                // The appender is stored only after Initialize succeeds, so every stored appender
                // already knows this service and its ID.
                if (!appender.Initialize(this, newID))
                    return false;

                appenders.Add(newID, appender);

                return true;
            }
            catch (Exception)
            {
                if (Debugger.IsAttached)
                { }
                return false;
            }
        }

        /// <summary>
        /// Accoda il monitoring informativo specificato alla lista corrente
        /// </summary>
        /// <param name="item">item di monitoring da accodare</param>
        public void Append(IMonitoringItem item)
        {
            try
            {
                if (item == null)
                    return;
            
                // Filtering uses the item's own MonitoringType. Types that CheckLevel does not
                // list are always queued.
                if (CheckLevel(item.MonitoringType))
                    cache.Enqueue(item);
            }
            catch (Exception)
            {
                if (Debugger.IsAttached)
                { }
            }
        }

        /// <summary>
        /// Accoda un monitoring di check con i parametri specificati
        /// </summary>
        /// <param name="status">stato del monitoring</param>
        /// <param name="context">contesto del monitoring</param>
        /// <param name="data">testo del monitoring</param>
        /// <param name="params">ulteriori parametri</param>
        public void AppendStatusCheck(MonitoringStatuses status, string context, string data, params string[] @params)
        {
            try
            {
                // Check items skip CheckLevel and are always queued. In every Append method, a bad
                // format string (e.g. "{1}" with one parameter) throws FormatException, which is
                // caught, and the item is dropped.
                cache.Enqueue(MonitoringItem.GetNew(MonitoringTypes.Check, status, context, string.Format(data.NotNull(), @params)));
            }
            catch (Exception)
            {
                if (Debugger.IsAttached)
                { }
            }
        }

        /// <summary>
        /// Accoda un monitoring di Avviso con i parametri specificati
        /// </summary>
        /// <param name="context">contesto del monitoring</param>
        /// <param name="data">testo del monitoring</param>
        /// <param name="params">ulteriori parametri</param>
        public void AppendWarning(string context, string data, params string[] @params)
        {
            try
            {
                if (CheckLevel(MonitoringTypes.Warning))
                {
                    cache.Enqueue(MonitoringItem.GetNewAsWarning(context, string.Format(data.NotNull(), @params)));
                }
            }
            catch (Exception)
            {
                if (Debugger.IsAttached)
                { }
            }
        }

        /// <summary>
        /// Accoda un monitoring di errore con i parametri specificati
        /// </summary>
        /// <param name="context">contesto del monitoring</param>
        /// <param name="data">testo del monitoring</param>
        /// <param name="params">ulteriori parametri</param>
        public void AppendError(string context, string data, params string[] @params)
        {
            try
            {
                if (CheckLevel(MonitoringTypes.Error))
                {
                    cache.Enqueue(MonitoringItem.GetNewAsError(context, string.Format(data.NotNull(), @params)));
                }
            }
            catch (Exception)
            {
                if (Debugger.IsAttached)
                { }
            }
        }

        /// <summary>
        /// Accoda un monitoring di alert con i parametri specificati
        /// </summary>
        /// <param name="context">contesto del monitoring</param>
        /// <param name="data">testo del monitoring</param>
        /// <param name="params">ulteriori parametri</param>
        public void AppendAlert(string context, string data, params string[] @params)
        {
            try
            {
                if (CheckLevel(MonitoringTypes.Alert))
                {
                    cache.Enqueue(MonitoringItem.GetNewAsAlert(context, string.Format(data.NotNull(), @params)));
                }
            }
            catch (Exception)
            {
                if (Debugger.IsAttached)
                { }
            }
        }

        /// <summary>
        /// Accoda un monitoring di operazione con i parametri specificati
        /// </summary>
        /// <param name="status">stato del monitoring</param>
        /// <param name="context">contesto del monitoring</param>
        /// <param name="data">testo del monitoring</param>
        /// <param name="params">ulteriori parametri</param>
        public void AppendOperation(MonitoringStatuses status, string context, string data, params string[] @params)
        {
            try
            {
                // Operation items are gated by the Info flag, even though they carry type
                // Operation.
                if (CheckLevel(MonitoringTypes.Info))
                {
                    cache.Enqueue(MonitoringItem.GetNew(MonitoringTypes.Operation, status, context, string.Format(data.NotNull(), @params)));
                }
            }
            catch (Exception)
            {
                if (Debugger.IsAttached)
                { }
            }
        }

        /// <summary>
        /// Forza lo svuotamento della cache corrente
        /// </summary>
        /// <param name="flushAll">il parametro vale vero se deve essere forzato lo svuotamento di tutti i monitorings, falso per forzare lo svuotamento del prossimo batch di monitorings</param>
        public void Flush(bool flushAll)
        {
            // A call made while another flush runs returns at once instead of waiting.
            if (flushInProgress || cache.Count == 0) return;

            flushInProgress = true;

            try
            {
                var counter = 0;
                // Without flushAll, at most MaxDequeuedForFlush items go per call. With 1000 per
                // call and 2500 queued, three timer ticks send 1000, 1000 and 500.
                while (cache.Count > 0 && (flushAll || counter < _Settings.MaxDequeuedForFlush))
                {
                    IMonitoringItem itemToFlush;
                    if (cache.TryDequeue(out itemToFlush))
                    {
                        // Every appender receives every item, and the results are ignored. An item
                        // whose send fails is not requeued. An exception here ends the flush, and
                        // the rest of the queue waits for the next call.
                        foreach (var appender in appenders.Values)
                            appender.PersistItem(itemToFlush);
                        counter++;
                    }
                }
            }
            catch (Exception)
            {
                if (Debugger.IsAttached)
                { }
            }
            finally { flushInProgress = false; }
        }

        /// <summary>
        /// Pulisce tutti i monitoring che sono scaduti nella distribuzione temporale
        /// </summary>
        public bool CleanExpired()
        {
            // A clean already in progress makes this call return false without touching the
            // appenders.
            if (_cleaningInProgress) return false;

            try
            {
                _cleaningInProgress = true;
                // One reference time is shared by all appenders in this pass.
                var currDate = DateTime.Now;
                
                foreach (var appender in appenders.Values)
                {
                    appender.ClearExpired(currDate);
                }
                
                // Only updated when every appender returns without throwing. After a failure, the
                // hourly check tries again.
                _lastCleaningExecution = DateTime.Now;
                return true;
            }
            catch (Exception)
            {
                if (Debugger.IsAttached)
                { }
                return false;
            }
            finally
            {
                _cleaningInProgress = false;
            }
        }

        #endregion

        /// <summary>
        /// verifica se un certo tipo di monitoring è attivo
        /// </summary>
        private bool CheckLevel(MonitoringTypes value)
        {
            // Only these four types can be switched off. Any other type, such as Check or
            // Operation passed through Append, returns true.
            switch (value)
            {
                case MonitoringTypes.Alert:
                    if (_Settings.AlertMonitorEnabled) return true;
                    else return false;
                case MonitoringTypes.Error:
                    if (_Settings.ErrorMonitorEnabled) return true;
                    else return false;
                case MonitoringTypes.Info:
                    if (_Settings.InfoMonitorEnabled) return true;
                    else return false;
                case MonitoringTypes.Warning:
                    if (_Settings.WarningMonitorEnabled) return true;
                    else return false;
            }

            return true;
        }

        #region EVENT HANDLERS #####################################################################################

        /// <summary>
        /// Event handler per lo scadere del temporizzatore di flush
        /// </summary>
        /// <param name="source">sorgente dell'evento</param>
        /// <param name="e">argomenti dell'evento</param>
        private void FlushTimer_Elapsed(Object source, ElapsedEventArgs e)
        { Flush(false); }

        #endregion
    }
}
