using System;
using Braranex.SDK.Security;
using Braranex.SDK.CommonsUtils;

namespace Braranex.SDK.Monitoring
{
    /// <summary>
    /// Rappresenta le impostazioni utili per la preparazione dell'appender di logging 'NagiosMonitorAppender'
    /// </summary>
    [Serializable]
    public class NagiosMonitorAppenderSettings : IMonitorAppenderSettings, ICloneable, ICloneable<NagiosMonitorAppenderSettings>
    {
        /// <summary>
        /// Backslashes make '-', ':' and '.' literal rather than culture-dependent separators. A
        /// time then formats as e.g. 14:05:09.123.
        /// </summary>
        internal const string DEFAULT__TRACE_DATE_FORMAT = @"yyyy\-MM\-dd";
        internal const string DEFAULT__TRACE_TIME_FORMAT = @"HH\:mm\:ss\.fff";

        internal const string FIELD_SEPARATOR_REPLACEMENTSTRING = " ";
        /// <summary>
        /// 5667 is the standard NSCA listening port. The three-argument GetNew uses it.
        /// </summary>
        internal const int DEFAULT_NAGIOS_PORT = 5667;
        internal const EncryptionTypes DEFAULT_NAGIONS_ENCRYPTION = EncryptionTypes.TripleDES;

        #region MEMBERS ##################################################################

        protected string _nagiosAddress = string.Empty;
        protected string _password = string.Empty;
        protected string _LogDateFormat = DEFAULT__TRACE_DATE_FORMAT;
        protected string _LogTimeFormat = DEFAULT__TRACE_TIME_FORMAT;
        private string _hostName;

        #endregion 

        #region GETTERS AND SETTERS #####################################################

        /// <summary>
        /// Indirizzo del server Nagios
        /// </summary>
        public string NagiosAddress { get { return _nagiosAddress; } }

        /// <summary>
        /// Porta di comunicazione di NSCA su Nagios
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// Password di accesso concordata sul server Nagios
        /// </summary>
        public string Password { get { return _password; } }

        /// <summary>
        /// Nome dell'host (servizio) per il quale generare le traccie
        /// </summary>
        public string HostName { get {return _hostName; } }

        /// <summary>
        /// Tipo di cifratura utilizzato nelle comunicazioni
        /// </summary>
        public EncryptionTypes EncryptionType { get; set; }

        /// <summary>
        /// Formato di rappresentazione della data all'interno del DB delle traccie
        /// </summary>
        public string DateFormat { get; set; }

        /// <summary>
        /// Formato di rappresentazione dell'ora all'interno del DB delle traccie
        /// </summary>
        public string TimeFormat { get; set; }

        #endregion

        /// <summary>
        /// Same checks as the four-argument overload, with the port fixed at DEFAULT_NAGIOS_PORT.
        /// </summary>
        public static NagiosMonitorAppenderSettings GetNew(string nagiosAddress, string password, string hostName)
        {
            return new NagiosMonitorAppenderSettings(nagiosAddress, DEFAULT_NAGIOS_PORT, password, hostName);
        }

        /// <summary>
        /// Restituisce una nuova istanza delle impostazioni per l'appender
        /// </summary>
        /// <param name="nagiosAddress">indirizzo del server Nagios</param>
        /// <param name="port">porta di comunicazione del servizio NSCA</param>
        /// <param name="password">password utilizzata sul server per la comunicazione col service NSCA</param>
        /// <param name="hostName">Nome dell'host (servizio) per il quale generare le traccie</param>
        /// <returns>nuova istanza delle impostazioni per l'appender</returns>
        public static NagiosMonitorAppenderSettings GetNew(string nagiosAddress, int port, string password, string hostName)
        { return new NagiosMonitorAppenderSettings(nagiosAddress, port, password, hostName); }

        /// <summary>
        /// Construction goes through GetNew. Address, password and host name must be non-empty, or
        /// an ArgumentException names the offending parameter. The port is not checked.
        /// </summary>
        protected NagiosMonitorAppenderSettings(string nagiosAddress, int port, string password, string hostName)
            : base()
        {
            if (nagiosAddress.IsEmpty())
                throw new ArgumentException("Parameter cannot be empty", "nagiosAddress");
            if (password.IsEmpty())
                throw new ArgumentException("Parameter cannot be empty", "password");
            if (hostName.IsEmpty())
                throw new ArgumentException("Parameter cannot be empty", "hostName");

            _nagiosAddress = nagiosAddress;
            _password = password;
            _hostName = hostName;

            Port = port;
            // Encryption always starts as TripleDES. Change it afterwards through the setter.
            EncryptionType = EncryptionTypes.TripleDES;
            DateFormat = DEFAULT__TRACE_DATE_FORMAT;
            TimeFormat = DEFAULT__TRACE_TIME_FORMAT;
        }

        #region INTERFACE IMPLEMENTATION ############################################################################

        /// <summary>
        /// The untyped ICloneable.Clone forwards to the typed Clone, so both return the same kind
        /// of copy.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }
        public NagiosMonitorAppenderSettings Clone()
        {
            return ObjectsUtils.CloneObject(this);
        }

        #endregion
    }
}
