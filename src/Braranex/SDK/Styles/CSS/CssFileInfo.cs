using System;
using System.IO;
using System.Text;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Classe che rappresenta il file info per un file di stile CSS con tutte le proprietà di gestione dello sheet CSS+
    /// </summary>
    public class CssFileInfo : CssSheet
    {

        #region Proprietà

        /// <summary>
        /// Percorso completo del file css
        /// </summary>
        public string FullPath
        {
            get
            {
                // This and the other path properties return an empty string when no file is
                // wrapped, which happens only for instances built by Empty.
                return (_fi != null) ? _fi.FullName : string.Empty;
            }
        }

        /// <summary>
        /// Ritorna il nome file del file css CSS+
        /// </summary>
        public string FileName
        {
            get
            {
                return (_fi != null) ? _fi.Name : string.Empty;
            }
        }

        /// <summary>
        /// Estensione del file css
        /// </summary>
        public string Extension
        {
            get
            {
                return (_fi != null) ? _fi.Extension : string.Empty;
            }
        }

        /// <summary>
        /// Directory di appartenenza del file css
        /// </summary>
        public string DirectoryPath
        {
            get
            {
                return (_fi != null) ? _fi.DirectoryName : string.Empty;
            }
        }

        #endregion

        #region Costr/Distr

        /// <summary>
        /// Costruttore "default"
        /// </summary>
        private CssFileInfo()
        {
            // Every selector map, including the inside selectors, starts as an empty dictionary,
            // so an empty sheet never exposes a null map.
            _fi = null;
            SetClassSelectors(new System.Collections.Generic.Dictionary<string, CssSelector>());
            SetIdSelectors(new System.Collections.Generic.Dictionary<string, CssSelector>());
            SetTypeSelectors(new System.Collections.Generic.Dictionary<string, CssSelector>());
            SetInsideSelectors(new System.Collections.Generic.Dictionary<string, CssSelector>());
        }

        /// <summary>
        /// Costruttore della classe
        /// </summary>
        /// <param name="filePath"></param>
        public CssFileInfo(string filePath)
        {
            // Created outside the try, so a null or empty path throws straight from FileInfo
            // without being wrapped.
            _fi = new FileInfo(filePath);
            try
            {
                // Carico lo stile del CSS
                string cssFile = System.IO.File.ReadAllText(filePath, Encoding.UTF8);

                // One serializer both parses and collects the errors, so the error list belongs to
                // this file only. Errors it collects rather than throws do not stop loading.
                CssSerializationService serializer = new CssSerializationService();

                // Deserializzo lo file css 
                CssSheet sheet = serializer.DeserializeFragment(cssFile);

                // Se no ho errori di parsing iniziale (EccccetionApiExpo) devo recuperare lo stile
                SetClassSelectors(sheet.ClassSelectors);
                SetTypeSelectors(sheet.TypeSelectors);
                SetIdSelectors(sheet.IdSelectors);
                SetInsideSelectors(sheet.InsideSelectors);

                //Lista degli errori di deserializzazione dello xml
                SetCssSerializationErrors(serializer.CssSerializationErrors);
            }
            catch (Exception ex)
            {
                // Any failure while reading, parsing or copying the selectors, including a missing
                // file, is rethrown as CssParsingFileException built from the original exception.
                throw new CssParsingFileException(ex);
            }
        }

        #endregion

        #region Attributi privati

        /// <summary>
        /// Gestione del FileInfo,file incapsulato
        /// </summary>
        private readonly FileInfo _fi;

        #endregion

        #region Funzioni di supporto

        /// <summary>
        /// Costruisce un fileCSS vuoto in impiego per la FileInfoFactory
        /// </summary>
        /// <returns></returns>
        public static CssFileInfo Empty()
        {
            // The private constructor has already set all four maps to empty dictionaries; these
            // calls replace three of them with fresh empty ones.
            CssFileInfo tmp = new CssFileInfo();
            tmp.SetClassSelectors(new System.Collections.Generic.Dictionary<string, CssSelector>());
            tmp.SetIdSelectors(new System.Collections.Generic.Dictionary<string, CssSelector>());
            tmp.SetTypeSelectors(new System.Collections.Generic.Dictionary<string, CssSelector>());
            return tmp;
        }
        #endregion
    }
}
