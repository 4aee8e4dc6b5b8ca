using System;

namespace ExpoExcel.Export
{
    /// <summary>
    /// Errore dell'esportazione da mostrare all'utente con il suo messaggio
    /// </summary>
    public class ExportException : Exception
    {
        public ExportException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
