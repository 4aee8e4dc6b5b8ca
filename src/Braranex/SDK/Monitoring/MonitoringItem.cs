using System;

namespace Braranex.SDK.Monitoring
{
    /// <summary>
    /// Classe predefinita per la rappresentazione e la gestione dei monitorings all'interno del logger
    /// </summary>
    public class MonitoringItem : IMonitoringItem
    {
        protected MonitoringStatuses _status;
        protected DateTime _dateAndTime;
        protected string _data;
        protected string _context;
        private MonitoringTypes _monitoringType;

        public MonitoringStatuses Status { get { return _status; } }
        public DateTime DateAndTime { get { return _dateAndTime; } }
        public string Data { get { return _data; } }
        public string Context { get { return _context; } }
        public MonitoringTypes MonitoringType { get { return _monitoringType; } }

        /// <summary>
        /// Instances are created only through the static factories, which stamp the time
        /// themselves.
        /// </summary>
        protected MonitoringItem(MonitoringTypes monitoringType, DateTime dateAndTime, MonitoringStatuses status, string context, string data)
        {
            _monitoringType = monitoringType;
            _dateAndTime = dateAndTime;
            _data = data;
            _status = status;
            _context = context;
        }

        /// <summary>
        ///  Restituisce una nuova istanza dell'oggetto di monitoring
        /// </summary>
        /// <param name="monitoringType">Tipo di monitoring</param>
        /// <param name="status">stato del monitoring</param>
        /// <param name="context">contesto del monitoring</param>
        /// <param name="data">corpo del monitoring</param>
        public static MonitoringItem GetNew(
            MonitoringTypes monitoringType,
            MonitoringStatuses status, 
            string context, 
            string data)
        {
            // The timestamp is local time (DateTime.Now) at queueing, not the time of sending.
            return new MonitoringItem(monitoringType, DateTime.Now, status, context, data);
        }

        /// <summary>
        /// Restituisce una nuova istanza dell'oggetto di monitoring inizializzandola ad Avviso
        /// </summary>
        /// <param name="context">contesto del monitoring</param>
        /// <param name="data">corpo del monitoring</param>
        public static MonitoringItem GetNewAsWarning(
            string context, 
            string data)
        {
            // Warnings carry both type and status Warning.
            return new MonitoringItem(MonitoringTypes.Warning, DateTime.Now, MonitoringStatuses.Warning, context, data);
        }

        /// <summary>
        /// Restituisce una nuova istanza dell'oggetto di monitoring inizializzandola ad Allarme
        /// </summary>
        /// <param name="context">contesto del monitoring</param>
        /// <param name="data">corpo del monitoring</param>
        public static MonitoringItem GetNewAsAlert(
            string context, 
            string data)
        {
            return new MonitoringItem(MonitoringTypes.Alert, DateTime.Now, MonitoringStatuses.Alert, context, data);
        }

        /// <summary>
        /// Restituisce una nuova istanza dell'oggetto di monitoring inizializzandola ad Errore
        /// </summary>
        /// <param name="context">contesto del monitoring</param>
        /// <param name="data">corpo del monitoring</param>
        public static MonitoringItem GetNewAsError(
            string context, 
            string data)
        {
            // Errors carry status Alert, so appenders see the same status as for alerts. Only
            // MonitoringType, which CheckLevel filters on, tells them apart.
            return new MonitoringItem(MonitoringTypes.Error, DateTime.Now, MonitoringStatuses.Alert, context, data);
        }
    }
}
