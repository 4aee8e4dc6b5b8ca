using System;

namespace Braranex.SDK.Logging
{
    /// <summary>
    /// Use this class for configuring the BraranexCsvFileReportAppender behavior.
    /// <para><see cref="ILogAppender"/></para>
    /// <para><see cref="CsvFileReportAppender"/></para>
    /// </summary>
    [Serializable]
    public class CsvFileReportAppenderSettings
    {
        internal const string DEFAULT__TRACE_DATE_FORMAT = @"yyyy\-MM\-dd";
        internal const string DEFAULT__TRACE_TIME_FORMAT = @"HH\:mm\:ss\.fff";
        internal const string FIELD_SEPARATOR_REPLACEMENTSTRING = " ";
        #region Fields

        protected string _FileNameWithoutExtension;
        protected string _FileExtension;

        #endregion
        #region Constructors

        public CsvFileReportAppenderSettings(string baseReportsDirectoryPath, string fileNameFormat)
            : this(baseReportsDirectoryPath, null, fileNameFormat)
        { }

        public CsvFileReportAppenderSettings(string baseReportsDirectoryPath, string reportSubFolderPathFormat, string fileNameFormat)
            : this(baseReportsDirectoryPath, reportSubFolderPathFormat, fileNameFormat, null)
        { }

        #region Constructors kernel

        protected string _baseReportsDirectoryPath = string.Empty;
        protected string _reportSubFolderPathFormat = string.Empty;

        public CsvFileReportAppenderSettings(string baseReportsDirectoryPath, string reportSubFolderPathFormat, string fileNameFormat, string[] additionalColumns)
        {
            if (StringExtensions.IsEmpty(baseReportsDirectoryPath))
            { throw new ArgumentException("The parameter 'baseLogsDirectoryPath' cannot be empty"); }

            if (StringExtensions.IsEmpty(fileNameFormat))
            { throw new ArgumentException("The parameter 'formattedFileName' cannot be empty"); }

            this._baseReportsDirectoryPath = baseReportsDirectoryPath;
            this._reportSubFolderPathFormat = reportSubFolderPathFormat.NotNull();

            this.WriteDate = false;
            this.WriteTime = false;
            this.WriteHostname = false;
            this.WriteUsername = false;

            this.LogDateFormat = DEFAULT__TRACE_DATE_FORMAT;
            this.LogTimeFormat = DEFAULT__TRACE_TIME_FORMAT;

            this.AdditionalColumns = additionalColumns == null ?
                new string[0] : additionalColumns;

            int extensionStartIndex = fileNameFormat.LastIndexOf('.');
            if (extensionStartIndex > 0)
            {
                this._FileExtension = fileNameFormat.RightPart(fileNameFormat.Length - extensionStartIndex);
                this._FileNameWithoutExtension = fileNameFormat.Substring(0, extensionStartIndex);
            }
            else
            {
                this._FileExtension = string.Empty;
                this._FileNameWithoutExtension = fileNameFormat;
            }
        }

        #endregion
        #endregion
        #region Properties

        public string BaseReportsDirectoryPath
        {
            get { return _baseReportsDirectoryPath; }
        }

        public string ReportSubFolderPathFormat
        {
            get { return _reportSubFolderPathFormat; }
        }

        public string FileNameWithoutExtension
        {
            get { return _FileNameWithoutExtension; }
        }

        public string FileExtension
        {
            get { return _FileExtension; }
        }

        /// <summary>
        /// Formato della data da includere nel tracciato; se nullo viene utilizzato il formato di default interno.
        /// <para>Definito come "yyyy-MM-dd".</para>
        /// </summary>
        public string LogDateFormat { get; set; }

        /// <summary>
        /// Formato dell'ora da includere nel tracciato. Se nullo viene utilizzato il formato di default interno.
        /// <para>Definito come "HH:mm:ss.fff".</para>
        /// </summary>
        public string LogTimeFormat { get; set; }

        /// <summary>
        /// Consente di stabilire se i log prodotti devono contere l'indicazione della data o meno.
        /// Il valore di default è impostato a FALSE.
        /// </summary>
        public bool WriteDate { get; set; }

        /// <summary>
        /// Consente di stabilire se i log prodotti devono contere l'indicazione dell'ora o meno.
        /// Il valore di default è impostato a FALSE.
        /// </summary>
        public bool WriteTime { get; set; }

        /// <summary>
        /// Consente di stabilire se i log prodotti devono contere l'indicazione del nome utente o meno.
        /// Il valore di default è impostato a FALSE.
        /// ATTENZIONE: viene utilizzato il nome utente riportato dal sistema operativo; valutare l'uso del <see cref="CustomUserName"/>.
        /// </summary>
        public bool WriteUsername { get; set; }

        /// <summary>
        /// Consente di personalizzare il nome utente reportato nell'attributo "username" del tracciato.
        /// Qualora non diversamente specificato, viene utilizzato il nome utente associato al sistema operativo.
        /// </summary>
        public string CustomUserName { get; set; }

        /// <summary>
        /// Consente di stabilire se i log prodotti devono contere l'indicazione dell'hostname o meno.
        /// Il valore di default è impostato a FALSE.
        /// </summary>
        public bool WriteHostname { get; set; }

        /// <summary>
        /// Consente di aggiungere alla collezione "Columns" del report colonne non obbligatorie.
        /// Ciò consente di aggiungere una o più colonne alle tre obbligatorie.
        /// Per determinare la collezione di Columns di un report.
        /// </summary>
        public string[] AdditionalColumns { get; set; }

        #endregion
        #region Methods

        public object Clone()
        {
            return CommonsUtils.ObjectsUtils.CloneObject<CsvFileReportAppenderSettings>(this);
        }

        #endregion
    }
}
