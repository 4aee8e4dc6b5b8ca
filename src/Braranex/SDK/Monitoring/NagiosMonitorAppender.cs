using Braranex.SDK.CommonsUtils;
using Braranex.SDK.Monitoring.Nagios.NSCA.Client;
using System;

namespace Braranex.SDK.Monitoring
{
    /// <summary>
    /// Rappresenta una classe per l'invio del monitoring ad un server Nagios
    /// </summary>
    public class NagiosMonitorAppender : IMonitorAppender
    {
        #region MEMBERS ############################################################################################

        /// <summary>
        /// Indica se l'operazione di inizializzazione del servizio di monitoring è stata portata correttamente a termine
        /// </summary>
        protected bool _initialized;

        /// <summary>
        /// Restituisce l'ID univoco dell'appender corrente
        /// </summary>
        protected string _ID;

        /// <summary>
        /// Impostazioni interne del client Nagios
        /// </summary>
        protected NSCASettings _nagiosNSCASettings;

        /// <summary>
        /// Servizio di monitoring cui l'appender è agganciato
        /// </summary>
        protected IMonitoringService parentLoggingService;

        /// <summary>
        /// Impostazioni specifiche per l'appender corrente
        /// </summary>
        protected NagiosMonitorAppenderSettings _Settings;

        #endregion

        #region INTERFACE IMPLEMENTATION ############################################################################

        /// <summary>
        /// Restituisce l'ID univoco dell'appender corrente
        /// </summary>
        public string ID { get { return _ID; } }

        /// <summary>
        /// Restituisce un valore che indica se l'operazione di inizializzazione del servizio di monitoring è stata portata correttamente a termine
        /// </summary>
        public bool Initialized { get { return _initialized; } }

        /// <summary>
        /// Returns the object built by Clone in the constructor, not the instance the caller passed
        /// in.
        /// </summary>
        public NagiosMonitorAppenderSettings Settings { get { return _Settings; } }

        #endregion
        
        /// <summary>
        /// Restituisce una nuova istanza dell'oggetto di logging
        /// </summary>
        /// <param name="settings">impostazioni dell'appender</param>
        /// <returns>nuova istanza dell'oggetto di logging</returns>
        public static NagiosMonitorAppender GetNew(NagiosMonitorAppenderSettings settings)
        { return new NagiosMonitorAppender(settings); }

        /// <summary>
        /// Inizializza una nuova istanza della classe
        /// </summary>
        /// <param name="settings">impostazioni dell'appender</param>
        private NagiosMonitorAppender(NagiosMonitorAppenderSettings settings)
        {
            // Throws ArgumentException, not ArgumentNullException, for a null argument.
            if (settings == null)
                throw new ArgumentException("Settings parameter cannot be null");
            _Settings = settings.Clone();
        }

        /// <summary>
        /// Inizializza il servizio di monitoring alla classe e consente la preparazione dell'appender
        /// </summary>
        /// <param name="loggingService">servizio di monitoring al quale l'appender dovrà essere agganciato</param>
        /// <param name="appenderID">ID dell'appender</param>
        /// <returns>vero se il servizio viene inizializzato correttamente, falso altrimenti</returns>
        public bool Initialize(IMonitoringService loggingService, string appenderID)
        {
            // Initialize always reports success. Until it runs, _nagiosNSCASettings is null, so it
            // must come before any PersistItem call.
            _initialized = true;
            parentLoggingService = loggingService;
            _ID = appenderID;
            // Only address, port, password and encryption go into the client settings. HostName is
            // passed separately on every check, and DateFormat and TimeFormat are not used here.
            _nagiosNSCASettings = new NSCASettings()
            {
                EncryptionType = _Settings.EncryptionType,
                NSCAAddress = _Settings.NagiosAddress,
                Port = _Settings.Port,
                Password = _Settings.Password
            };
            return true;
        }

        /// <summary>
        /// Invia il monitoring specificato al server Nagios
        /// </summary>
        /// <param name="item">monitoring da persistere</param>
        /// <returns>vero se il monitoring viene salvato correttamente, falso altrimenti</returns>
        public bool PersistItem(IMonitoringItem item)
        {
            try
            {
                if (item == null)
                    return false;

                // A new sender is built for every item, and nothing is reused between calls.
                INSCAClientSender nscaClientSender = new NSCAClientSender(_nagiosNSCASettings);

                // item.Context and item.Data are sent exactly as queued. Only the status is
                // translated to an NSCA level.
                return nscaClientSender.SendPassiveCheck(GetNagiosNSCALevel(item.Status), _Settings.HostName, item.Context, item.Data);
            }
            catch (Exception)
            { return false; }
        }

        private Braranex.SDK.Monitoring.Nagios.NSCA.Client.Level GetNagiosNSCALevel(MonitoringStatuses status)
        {
            // Alert maps to Critical, Warning to Warning and OK to OK. Every other status becomes
            // Unknown. Items made by GetNewAsError carry status Alert, so they are sent as
            // Critical.
            switch (status)
            {
                case MonitoringStatuses.Alert:
                    return Braranex.SDK.Monitoring.Nagios.NSCA.Client.Level.Critical;
                case MonitoringStatuses.Warning:
                    return Braranex.SDK.Monitoring.Nagios.NSCA.Client.Level.Warning;
                case MonitoringStatuses.Ok:
                    return Braranex.SDK.Monitoring.Nagios.NSCA.Client.Level.OK;
            }

            return Braranex.SDK.Monitoring.Nagios.NSCA.Client.Level.Unknown;
        }

        /// <summary>
        /// Recupera i monitorings precedenti alla data indicata e li elimina dal sistema di monitoring persistente
        /// </summary>
        /// <param name="referenceDate">data di riferimento per lo svuotamento del db persistente</param>
        /// <returns>vero se i monitorings vengono cancellati/archiviati correttamente, falso in caso contrario</returns>
        public bool ClearExpired(DateTime referenceDate)
        {
            try
            {
                // This appender keeps no items of its own, so clearing always reports success.
                return true;
            }
            catch { return false; }
        }
    }
}
