using System;

namespace Braranex.SDK.Logging
{
    /// <summary>
    /// Rappresenta l'elemento di informazione da tracciare all'interno del sistema di logging.
    /// </summary>
    public class ReportItem
        : IReportItem
    {
        #region Constructors

        protected string _Message;
        protected DateTime _DateAndTime;
        protected ReportItemTypes _itemType;

        /// <summary>
        /// Permette di costruire una nuova istanza di <see cref="ReportItem"/> come INFORMATIVA.
        /// <para>A partire dalla data e ora di chiamata e dal messaggio fornito.</para>
        /// </summary>
        /// <param name="message">Il messaggio descrittivo dell'informazione.</param>
        /// <param name="itemType">Il tipo di informazione che l'elemento vuol descrivere.</param>
        protected ReportItem(string message, ReportItemTypes itemType)
        {
            this._DateAndTime = DateTime.Now;
            this._Message = message;
            this._itemType = itemType;
        }

        public static ReportItem GetNewAsInfo(string message)
        { return new ReportItem(message, ReportItemTypes.Info); }
        public static ReportItem GetNewAsError(string message)
        { return new ReportItem(message, ReportItemTypes.Error); }

        #endregion
        #region Properities

        /// <summary>
        /// Permette di ottenere il tipo di elemento tracciato.
        /// </summary>
        public ReportItemTypes ItemType { get { return this._itemType; } }

        /// <summary>
        /// Permette di ottenere la data e l'ora nel quale il dato di tracciato viene generato.
        /// </summary>
        public DateTime DateAndTime { get { return this._DateAndTime; } }

        /// <summary>
        /// Permette di ottenere il messaggio descrittivo di tracciato
        /// </summary>
        public string Message { get { return this._Message; } } 
        #endregion
    }
}
