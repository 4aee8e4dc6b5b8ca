/*
 * Holds the options ReportService reads: AutoFlush starts its flush timer, LogsQueueExpiration is
 * that timer's interval in milliseconds, and MaxDequeuedLogPerFlush caps how many items a timed
 * Flush(false) passes to the appenders. ReportService keeps a Clone taken at construction, so
 * changes to the object passed in do not reach the service.
 */
using System;
using Braranex.SDK.CommonsUtils;

namespace Braranex.SDK.Logging
{
    [Serializable]
    public class ReportServiceSettings
        : ICloneable<ReportServiceSettings>
    {
        internal const int DEFAULT__DEQUEUED_LOGS_PER_FLUSH = 1000;
        internal const int DEFAULT__TRACING_QUEUE_EXPIRATION = 1000;

        protected int _LogsQueueExpiration = DEFAULT__TRACING_QUEUE_EXPIRATION;

        public ReportServiceSettings()
        {
            this.AutoFlush = true;
            this.MaxDequeuedLogPerFlush = DEFAULT__DEQUEUED_LOGS_PER_FLUSH;
        }

        /// <summary>
        /// Consente di impostare il numero massimo di informazioni di log che possono essere "dequeuate", 
        /// scaricate, dalla coda di tracciamento verso gli appenders in ogni iterazione.
        /// </summary>
        public int MaxDequeuedLogPerFlush { get; set; }

        public bool AutoFlush { get; set; }

        public int LogsQueueExpiration
        {
            get { return this._LogsQueueExpiration; }
            set
            {
                // Values under 100 are rejected with ArgumentException, so the flush timer cannot
                // fire more often than ten times a second.
                if (value < 100)
                { throw new ArgumentException("Il valore della proprietà non può essere inferiore a 100"); }
                this._LogsQueueExpiration = value;
            }
        }


        #region ICloneable<ReportServiceSettings> Implementazione


        public ReportServiceSettings Clone()
        {
            return CommonsUtils.ObjectsUtils.CloneObject<ReportServiceSettings>(this);
        }
        object ICloneable.Clone()
        {
            return this.Clone();
        }
        #endregion
    }
}
