using System;

namespace Braranex.SDK.Monitoring
{
    /// <summary>
    /// Rappresenta un servizio di monitoraggio "nullo"
    /// </summary>
    public class NullMonitoringService : IMonitoringService, IDisposable
    {

        #region MEMBERS ############################################################################################

        // SERVICE SETTINGS ##################################
        private MonitoringServiceSettings _Settings = new MonitoringServiceSettings();

        #endregion

        #region INTERFACE IMPLEMENTATION ############################################################################

        /// <summary>
        /// A default MonitoringServiceSettings on which no verbosity level has been set, so all
        /// four enabled flags are false. The same instance is returned each time, but nothing in
        /// this class reads it. Changing it has no effect.
        /// </summary>
        public MonitoringServiceSettings Settings { get { return _Settings; } }

        /// <summary>
        /// Aggiunge l'appender di monitoring specificato al servizio corrente
        /// </summary>
        /// <param name="appender">appender da aggiungere</param>
        /// <returns>vero se l'appender viene aggiunto correttamente, falso in caso contrario</returns>
        public bool AddAppender(IMonitorAppender appender)
        {
            // Reports success without keeping or initialising the appender. Code written against
            // IMonitoringService can therefore register appenders unchanged when monitoring is
            // switched off. Every other member likewise accepts its input and does nothing with
            // it.
            return true;
        }

        /// <summary>
        /// Accoda il monitoring informativo specificato alla lista corrente
        /// </summary>
        /// <param name="item">item di monitoring da accodare</param>
        public void Append(IMonitoringItem item) { }

        /// <summary>
        /// Accoda un monitoring di alert con i parametri specificati
        /// </summary>
        /// <param name="context">contesto del monitoring</param>
        /// <param name="data">testo del monitoring</param>
        /// <param name="params">ulteriori parametri</param>
        public void AppendAlert(string context, string data, params string[] @params) { }

        /// <summary>
        /// Accoda un monitoring di errore con i parametri specificati
        /// </summary>
        /// <param name="context">contesto del monitoring</param>
        /// <param name="data">testo del monitoring</param>
        /// <param name="params">ulteriori parametri</param>
        public void AppendError(string context, string data, params string[] @params) { }

        /// <summary>
        /// Accoda un monitoring di operazione con i parametri specificati
        /// </summary>
        /// <param name="status">stato del monitoring</param>
        /// <param name="context">contesto del monitoring</param>
        /// <param name="data">testo del monitoring</param>
        /// <param name="params">ulteriori parametri</param>
        public void AppendOperation(MonitoringStatuses status, string context, string data, params string[] @params) { }

        /// <summary>
        /// Accoda un monitoring di check con i parametri specificati
        /// </summary>
        /// <param name="status">stato del monitoring</param>
        /// <param name="context">contesto del monitoring</param>
        /// <param name="data">testo del monitoring</param>
        /// <param name="params">ulteriori parametri</param>
        public void AppendStatusCheck(MonitoringStatuses status, string context, string data, params string[] @params) { }

        /// <summary>
        /// Accoda un monitoring di Avviso con i parametri specificati
        /// </summary>
        /// <param name="context">contesto del monitoring</param>
        /// <param name="data">testo del monitoring</param>
        /// <param name="params">ulteriori parametri</param>
        public void AppendWarning(string context, string data, params string[] @params) { }

        /// <summary>
        /// Pulisce tutti i monitoring che sono scaduti nella distribuzione temporale
        /// </summary>
        public bool CleanExpired() { return true; }

        /// <summary>
        /// Esegue le operazioni di rilascio delle risorse in memoria del servizio di logging
        /// </summary>
        public void Dispose() {}

        /// <summary>
        /// Forza lo svuotamento della cache corrente
        /// </summary>
        /// <param name="flushAll">il parametro vale vero se deve essere forzato lo svuotamento di tutti i monitorings, falso per forzare lo svuotamento del prossimo batch di monitorings</param>
        public void Flush(bool flushAll) { }

        #endregion
    }
}
