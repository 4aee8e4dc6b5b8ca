using System;
using System.Collections.Generic;
using System.Threading;


namespace Braranex.SDK.Localization
{
    /// <summary>
    /// Rappresenta un'implementazione base della servizio di traduzione. 
    /// </summary>
    public abstract class BaseTranslator : ITranslator
    {
        #region Variabili di classe


        /// <summary> Metodo utilizzato per la gestione dell'accesso concorrente al metodo Translate() e Load(). </summary>
        protected ReaderWriterLockSlim _locking = new ReaderWriterLockSlim();
        /// <summary> Lingue disponibili. </summary>
        protected List<ILanguageInfo> _languages = new List<ILanguageInfo>();
        /// <summary> The incoming lanaguages. </summary>
        protected Dictionary<String, Dictionary<String, String>> _data = new Dictionary<String, Dictionary<String, String>>(StringComparer.InvariantCultureIgnoreCase);


        /// <summary>
        /// Translate returns these markers instead of throwing, so callers have to compare the
        /// result against them.
        /// </summary>
        protected const String INVALID_VALUE = "#NotFound#";
        protected const String ERROR_VALUE = "#Error#";


        #endregion


        #region Costruttori


        public BaseTranslator() 
        { 
        }


        #endregion


        #region ITranslator - Proprietà

        
        /// <summary>
        /// Restituisce la collezione delle lingue gestite.
        /// </summary>
        public ILanguageInfo[] Languages { get { return this._languages.ToArray(); } }


        #endregion


        #region ITranslator - Metodi


        /// <summary>
        /// Metodo che svolge la traduzione delle risorse.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="cultureCode"></param>
        /// <param name="params"></param>
        /// <returns>Restituisce una stringa contenente il valore tradotto, 
        /// oppure '#NotFound#' se non è stato possibile reperire il valore
        /// per il linguaggio richiesto, oppure '#Error#' se si è verificato
        /// un problema nel processare la traduzione.</returns>
        public String Translate(String key, String cultureCode, params String[] @params)
        {
            // An empty culture code returns the not-found marker before the lock is taken.
            if (cultureCode.IsEmpty()) { return INVALID_VALUE; }

            try
            {
                // Translate only reads _data under the read lock, so many translations can run at
                // once. Code that fills _data must hold the write lock to exclude them.
                this._locking.EnterReadLock();

                // Falls back to the neutral language: "it-IT" becomes "it" when no "it-IT" entry
                // is loaded. Culture keys ignore case.
                if (!this._data.ContainsKey(cultureCode))
                {
                    cultureCode = cultureCode.Split('-')[0];
                }

                if (this._data.ContainsKey(cultureCode) && this._data[cultureCode].ContainsKey(key))
                {
                    try
                    {
                        // The parameters fill {0}, {1} and so on. A text containing "{1}" given
                        // only one parameter throws FormatException and yields the error marker.
                        return String.Format(this._data[cultureCode][key], @params);
                    }
                    catch (FormatException)
                    {
                        return ERROR_VALUE;
                    }
                }
            }
            finally
            {
                // Releasing in finally keeps the lock balanced even when the return inside the try
                // is taken.
                this._locking.ExitReadLock();
            }

            return INVALID_VALUE;
        }


        /// <summary>
        /// Metodo che svolge il caricamento delle risorse.
        /// </summary>
        public abstract void Load(params string[] languages);


        #endregion
    }
}
