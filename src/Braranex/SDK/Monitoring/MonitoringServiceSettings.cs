using System;
using Braranex.SDK.CommonsUtils;

namespace Braranex.SDK.Monitoring
{
    /// <summary>
    /// Rappresenta le impostazioni comuni per i servizi di logging
    /// </summary>
    [Serializable]
    public class MonitoringServiceSettings : ICloneable<MonitoringServiceSettings>, ICloneable
    {
        #region CONSTANTS ##################################################################

        /// <summary>
        /// Default number of items sent per timed flush.
        /// </summary>
        internal const int DEFAULT__DEQUEUED_LOGS_PER_FLUSH = 1000;
        /// <summary>
        /// Default flush interval in milliseconds, used directly as the timer period.
        /// </summary>
        internal const int DEFAULT__TRACING_QUEUE_EXPIRATION = 1000;
        internal const string DEFAULT__LOG_DATE_FORMAT = @"yyyy\-MM\-dd";
        internal const string DEFAULT__LOG_TIME_FORMAT = @"HH\:mm\:ss\.fff";
        internal const int DEFAULT__LOGS_RETENTION_DAYS = 15;

        #endregion

        #region MEMBERS ##################################################################

        /// <summary>
        /// All four flags stay false until SetLogVerbosity runs. With the parameterless
        /// constructor, alerts, errors, warnings and operations are all dropped, and only Check
        /// items get through.
        /// </summary>
        private bool _warningMonitorEnabled;
        private bool _errorMonitorEnabled;
        private bool _infoMonitorEnabled;
        private bool _alertMonitorEnabled;

        /// <summary>
        /// Read by MonitoringService.Flush. There is no lower bound: at 0 or below, a timed flush
        /// sends nothing.
        /// </summary>
        protected int _maxDequeuedForFlush = DEFAULT__DEQUEUED_LOGS_PER_FLUSH;
        protected bool _autoFlush = true;
        protected string _dateFormat = DEFAULT__LOG_DATE_FORMAT;
        protected string _timeFormat = DEFAULT__LOG_TIME_FORMAT;
        protected CleanModalities _cleanModality = CleanModalities.OnDispose;
        /// <summary>
        /// 480 minutes, i.e. 8 hours.
        /// </summary>
        protected int _cleanOnTimerInterval = 60 * 8;
        protected int _dequeuedForFlush = DEFAULT__DEQUEUED_LOGS_PER_FLUSH;
        protected int _queueExpiration = DEFAULT__TRACING_QUEUE_EXPIRATION;

        #endregion

        #region GETTERS AND SETTERS #####################################################

        /// <summary>
        /// Modalità di esecuzione dell'svuotamento dei log scaduti
        /// </summary>
        public CleanModalities CleanModality { get { return _cleanModality; } set { _cleanModality = value; } }

        /// <summary>
        /// Se la modalità d'esecuzione di pulitura è della logs è impostata su 'OnTimer', restituisce il numero di minuti dall'ultima esecuzione che devono trascorrere prima di eseguire la pulitura dei log scaduti
        /// </summary>
        public int CleanOnTimerInterval { get { return _cleanOnTimerInterval; } set { _cleanOnTimerInterval = value; } }

        /// <summary>
        /// Restituisce il numero massimo di monitorings che possono essere spediti all'appender della trace, ad ogni richiesta di flushing
        /// </summary>
        public int MaxDequeuedForFlush { get { return _maxDequeuedForFlush; } set { _maxDequeuedForFlush = value; } }

        /// <summary>
        /// Indica se il svuotamento della cache dei log deve avvenire automaticamente and intervalli regolari
        /// se impostato a "falso" il sistema di logging effettuerà lo svuotamento della cache solo al momento di invocare 
        /// il dispose del servizio
        /// </summary>
        public bool AutoFlush { get { return _autoFlush; } set { _autoFlush = value; } }

        /// <summary>
        /// Restituisce il numero massimo di monitorings che possono essere spediti all'appender della trace, ad ogni richiesta di flushing
        /// </summary>
        public int DequeuedForFlush
        {
            get { return _dequeuedForFlush; }
            set {
                // Values below 1 are refused with an ArgumentException.
                if (value < 1)
                    throw new ArgumentException("Il valore della proprietà non può essere inferiore a 1");
                
                _dequeuedForFlush = value;
            }
        }

        /// <summary>
        /// Restituisce il tempo massimo consentito per permanenza dell'oggetto di monitoring nella cache
        /// </summary>
        public int QueueExpiration
        {
            get { return _queueExpiration; }
            set
            {
                // At least 100 ms, so the flush timer fires at most ten times per second.
                if (value < 100)
                    throw new ArgumentException("Il valore della proprietà non può essere inferiore a 100");
                
                _queueExpiration = value;
            }
        }

        /// <summary>
        /// Read-only; the flags change only through SetLogVerbosity.
        /// </summary>
        public bool WarningMonitorEnabled { get { return _warningMonitorEnabled; } }
        public bool ErrorMonitorEnabled { get { return _errorMonitorEnabled; } }
        public bool InfoMonitorEnabled { get { return _infoMonitorEnabled; } }
        public bool AlertMonitorEnabled { get { return _alertMonitorEnabled; } }

        #endregion

        /// <summary>
        /// Inizializza una nuova istanza della classe
        /// </summary>
        public MonitoringServiceSettings() { }

        /// <summary>
        /// Inizializza una nuova istanza della classe
        /// </summary>
        /// <param name="level">Impostazioni valoriali</param>
        public MonitoringServiceSettings(MonitoringVerbosityLevels level) { SetLogVerbosity(level); }

        public void SetLogVerbosity(MonitoringVerbosityLevels level)
        {
            // Minimal enables errors only, Low adds alerts, Normal adds warnings and All adds
            // info. A level not listed leaves the flags as they were.
            switch (level)
            {
                case MonitoringVerbosityLevels.Minimal:
                    _warningMonitorEnabled = false;
                    _errorMonitorEnabled = true;
                    _alertMonitorEnabled = false;
                    _infoMonitorEnabled = false;
                    break;
                case MonitoringVerbosityLevels.Low:
                    _warningMonitorEnabled = false;
                    _errorMonitorEnabled = true;
                    _alertMonitorEnabled = true;
                    _infoMonitorEnabled = false;
                    break;
                case MonitoringVerbosityLevels.Normal:
                    _warningMonitorEnabled = true;
                    _errorMonitorEnabled = true;
                    _alertMonitorEnabled = true;
                    _infoMonitorEnabled = false;
                    break;
                case MonitoringVerbosityLevels.All:
                    _warningMonitorEnabled = true;
                    _errorMonitorEnabled = true;
                    _alertMonitorEnabled = true;
                    _infoMonitorEnabled = true;
                    break;
            }
        }

        #region INTERFACE METHODS ##################################################################################

        /// <summary>
        /// Forwards to the typed Clone, so both interfaces return the same kind of copy.
        /// </summary>
        object ICloneable.Clone()
        { return Clone(); }

        /// <summary>
        /// Restituisce una copia dell'oggetto corrente
        /// </summary>
        /// <returns>copia dell'oggetto corrente</returns>
        public MonitoringServiceSettings Clone()
        {
            return ObjectsUtils.CloneObject(this);
        } 

        #endregion
    }
}
