using System;


namespace Braranex.SDK.Tracing.Performance
{
    /// <summary>
    /// Classe espone un insieme di informazioni inerenti le prestazioni di un'attività o processo.
    /// </summary>
    public class CommonActivityPerformanceInfo : IActivityPerformanceInfo
    {
        private String _ID;
        private DateTime? _StartTime;
        private DateTime? _StopTime;


        /// <summary>
        /// With this constructor StartTime is unset, so Elapsed stays null until StartTime is
        /// assigned.
        /// </summary>
        public CommonActivityPerformanceInfo(String id)
        {
            this._ID = id;
        }


        public CommonActivityPerformanceInfo(String id, DateTime startTime)
        {
            this._ID = id;
            this._StartTime = startTime;
        }


        #region IActivityPerformanceInfo - Proprietà


        public String ID { get { return this._ID; } }

        public DateTime? StartTime
        {
            get { return this._StartTime; }
            set { this._StartTime = value; }
        }

        public DateTime? StopTime
        {
            get { return this._StopTime; }
            set { this._StopTime = value; }
        }


        /// <summary>
        /// Restituisce il tempo trascorso tra l'istante di inizio attività 
        /// e l'istante di completamento. L'eventuale problema derivante 
        /// dalla mancata valorizzazione dei campi StartTime o StopTime è 
        /// comunicato tramite valorizzazione nullable della proprietà 'Elapsed'.
        /// </summary>
        public TimeSpan? Elapsed
        {
            get
            {
                // Null rather than a negative span. For example, start 10:00:00 and stop 09:59:59
                // gives null, the same as a missing time.
                if (!this._StartTime.HasValue || !this._StopTime.HasValue 
                    || this._StopTime.Value.CompareTo(this._StartTime.Value) < 0)
                { return null; }

                return this._StopTime.Value.Subtract(this.StartTime.Value);
            }
        }



        public Double ElapsedSeconds
        {
            get
            {
                TimeSpan? toReturn = this.Elapsed;
                // -1 means no valid duration, so test for a negative value before using the
                // result. A valid 1.5 s gives 1.5 here and 1500 from ElapsedMilliseconds.
                if (!toReturn.HasValue) { return -1D; }

                return toReturn.Value.TotalSeconds;
            }
        }


        public Double ElapsedMilliseconds
        {
            get
            {
                TimeSpan? toReturn = this.Elapsed;
                if (!toReturn.HasValue) { return -1D; }

                return toReturn.Value.TotalMilliseconds;
            }
        }


        #endregion
    }
}
