using System;


namespace Braranex.SDK.Tracing.Performance
{
    /// <summary>
    /// Classe di basso livello utilizzabile a sostituzione del servizio
    /// di tracciamento delle prestazioni, senza dover per questo modificare
    /// tutto il resto del codice. In tal modo quando il servizio di tracciamento
    /// delle prestazioni non è attivato da parte di client è sufficiente 
    /// predisporre l’assegnazione al servizio dell’istanza di questa classe 
    /// affinché non sia svolta nessuna attività inutile di tracciamento 
    /// delle informazioni.
    /// </summary>
    public class NullPerformanceTracingService : IPerfomanceTracingService, IDisposable
    {
        #region IPerfomanceTracingService - Membri


        /// <summary>
        /// Every member does nothing. Swapping this class in for a real service needs no other code
        /// change.
        /// </summary>
        public void StartActivity(String key)
        {
        }


        public void StartActivity(String key, DateTime customStartTime)
        {
        }


        /// <summary>
        /// Always null. Callers of StopActivity must already handle null, which the common service
        /// also returns for unknown keys.
        /// </summary>
        public IActivityPerformanceInfo StopActivity(String key)
        {
            return null;
        }


        public IActivityPerformanceInfo StopActivity(String key, DateTime customStopTime)
        {
            return null;
        }


        public void Persist()
        {
        }


        #endregion


        #region IDisposable - Membri


        public void Dispose()
        {
        }


        #endregion
    }
}
