/*
 * Builds and holds the settings of the indented, tabbed file log appender: the base directory, an
 * optional subfolder format, the file name split into name and extension, which columns each line
 * carries, the date and time formats and a size limit. Outside subclasses, instances come only
 * from the GetNew factories, because the constructor is protected. The constructor rejects an
 * empty base directory or file name and then sets the defaults. The path and name parts are
 * read-only after construction; the other settings have public setters.
 */
using System;

namespace Braranex.SDK.Logging
{
    /// <summary>
    /// Use this class for configuring the IndentedTabbedFileLogAppender behavior.
    /// <para><see cref="IndentedTabbedFileLogAppender"/></para>
    /// </summary>
    [Serializable]
    public class IndentedTabbedFileLogAppenderSettings : ILogAppenderSettings
    {
        /// <summary>
        /// 50 × 1,048,576 = 52,428,800 bytes; it is used as MaximumFileSizeInBytes until that
        /// property is changed.
        /// </summary>
        internal const long DEFAULT__MAXIMUM_FILE_SIZE_IN_BYTES = 50 * 1048576; // 50Mb

        protected string _BaseLogsDirectoryPath;
        protected string _LogsSubFolderPathFormat;
        protected string _FileNameWithoutExtension;
        protected string _FileExtension;

        /// <summary>
        /// Passes null as the subfolder format, which the constructor runs through NotNull before
        /// storing it.
        /// </summary>
        public static IndentedTabbedFileLogAppenderSettings GetNew(string baseLogsDirectoryPath, string formattedFileName)
        {
            return new IndentedTabbedFileLogAppenderSettings(baseLogsDirectoryPath, null, formattedFileName);
        }

        public static IndentedTabbedFileLogAppenderSettings GetNew(string baseLogsDirectoryPath, string logFormattedSubFolderPath, string formattedFileName)
        {
            return new IndentedTabbedFileLogAppenderSettings(baseLogsDirectoryPath, logFormattedSubFolderPath, formattedFileName);
        }

        protected IndentedTabbedFileLogAppenderSettings(string baseLogsDirectoryPath, string logFormattedSubFolderPath, string formattedFileName)
        {
            if (baseLogsDirectoryPath.IsEmpty())
            { throw new ArgumentException("The parameter 'baseLogsDirectoryPath' cannot be empty"); }

            if (formattedFileName.IsEmpty())
            { throw new ArgumentException("The parameter 'formattedFileName' cannot be empty"); }

            this._BaseLogsDirectoryPath = baseLogsDirectoryPath;
            this._LogsSubFolderPathFormat = logFormattedSubFolderPath.NotNull();

            this.WriteLID = false;
            this.WriteDate = true;
            this.WriteTime = true;
            this.WriteSeverity = true;
            this.WriteUsername = false;
            this.WriteHostname = false;

            this.LogDateFormat = LoggingServiceSettings.DEFAULT__LOG_DATE_FORMAT;
            this.LogTimeFormat = LoggingServiceSettings.DEFAULT__LOG_TIME_FORMAT;
            this.MaximumFileSizeInBytes = DEFAULT__MAXIMUM_FILE_SIZE_IN_BYTES;

            // The name part is everything before the last dot:
            // "<LOG_DATE|yyyy-MM-dd>_SdkExample.log" gives "<LOG_DATE|yyyy-MM-dd>_SdkExample", and
            // the remaining Length − index characters, dot included, go to RightPart. A name with
            // no dot, or with its only dot at position 0 as in ".log", is kept whole as the name,
            // with an empty extension.
            int extensionStartIndex = formattedFileName.LastIndexOf('.');
            if (extensionStartIndex > 0)
            {
                this._FileExtension = formattedFileName.RightPart(formattedFileName.Length - extensionStartIndex);
                this._FileNameWithoutExtension = formattedFileName.Substring(0, extensionStartIndex);
            }
            else
            {
                this._FileExtension = string.Empty;
                this._FileNameWithoutExtension = formattedFileName;
            }
        }

        public string BaseLogsDirectoryPath { get { return this._BaseLogsDirectoryPath; } }
        public string LogsSubFolderPathFormat { get { return this._LogsSubFolderPathFormat; } }
        public string FileNameWithoutExtension { get { return this._FileNameWithoutExtension; } }
        public string FileExtension { get { return this._FileExtension; } }

        public string LogDateFormat { get; set; }
        public string LogTimeFormat { get; set; }
        public long MaximumFileSizeInBytes { get; set; }

        /// <summary>
        /// The constructor turns on only WriteDate, WriteTime and WriteSeverity.
        /// </summary>
        public bool WriteLID { get; set; }
        public bool WriteDate { get; set; }
        public bool WriteTime { get; set; }
        public bool WriteSeverity { get; set; }
        public bool WriteUsername { get; set; }
        public bool WriteHostname { get; set; }

        /// <summary>
        /// Nome utente scritto al posto di quello del sistema operativo, se indicato.
        /// </summary>
        public string CustomUserName { get; set; }
    }
}
