using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Globalization;

using Braranex.SDK.CommonsUtils;

namespace Braranex.SDK.Logging
{
    /// <summary>
    /// Defines a log appender that writes log entries into a file.
    /// </summary>
    public class CsvFileReportAppender : IReportAppender
    {
        #region Class Attributes

        protected bool _Initialized;
        protected string _IndentedTextFileEmptyLine;
        protected string _ID;
        private string _filePath;

        protected IReportService parentLoggingService;
        protected ulong currentFileSize;

        protected CsvFileReportAppenderSettings _Settings;

        /// <summary>
        /// Gets the ID of this log appender.
        /// </summary>
        /// <value>The log appender ID.</value>
        public string ID
        {
            get
            {
                return _ID;
            }
        }

        /// <summary>
        /// Gets whether this log appender is controller is intialized.
        /// </summary>
        /// <value>true if intialized, otherwise false.</value>
        public bool Initialized
        {
            get
            {
                return this._Initialized;
            }
        }

        public CsvFileReportAppenderSettings Settings
        {
            get
            {
                return _Settings;
            }
        }

        public string FilePath
        {
            get
            {
                // Empty until Initialize succeeds. The path is fixed then and stays the same for
                // all later reports.
                if(Initialized)
                {
                    return this._filePath;
                }
                return string.Empty;
            }
        }

        #endregion

        #region Factory Static Methods

        public static CsvFileReportAppender GetNew(string baseLogsDirectoryPath, string formattedFileName)
        {
            return new CsvFileReportAppender(new CsvFileReportAppenderSettings(baseLogsDirectoryPath,
                                                                                formattedFileName));

        }

        public static CsvFileReportAppender GetNew(string baseLogsDirectoryPath,
                                                string logFormattedSubFolderPath, string formattedFileName)
        {
            return new CsvFileReportAppender(new CsvFileReportAppenderSettings(baseLogsDirectoryPath,
                                                                                logFormattedSubFolderPath, formattedFileName));
        }

        public static CsvFileReportAppender GetNew(CsvFileReportAppenderSettings settings)
        {
            return new CsvFileReportAppender(settings);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Reachable only through the GetNew factories. A null settings object throws
        /// ArgumentException.
        /// </summary>
        private CsvFileReportAppender(CsvFileReportAppenderSettings settings)
        {
            if(settings == null)
            {
                throw new ArgumentException("Settings parameter cannot be null");
            }
            this._Settings = settings;
        }

        #endregion

        #region Initialize and Post Message methods

        /// <summary>
        /// Initializes this log appender.
        /// </summary>
        /// <param name="loggingService">The parent logging service.</param>
        /// <param name="appenderID">The appender ID into which this appender will be registered.</param>
        /// <returns>true if the initialization succeeds, otherwise false.</returns>
        public bool Initialize(IReportService loggingService, string appenderID)
        {
            // Each call resolves the names and creates the folder and a new file with its header,
            // so calling it again starts another file. On failure _Initialized keeps its old
            // value, but the service and ID are already replaced.
            try
            {
                parentLoggingService = loggingService;
                _ID = appenderID;
                _filePath = GetLogFilePath();
                _Initialized = true;
                return true;
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debug.WriteLine("IndentedTextFileLogAppender.Initialize",
                                    "Couldn't initialize or re-initialize the log appender", ex);
                }
                return false;
            }
        }

        /// <summary>
        /// Posts a log message to the file.
        /// </summary>
        /// <param name="logInfo">The log message.</param>
        /// <returns>true if message is successfully posted, otherwise false.</returns>
        public bool PersistReport(IReportItem logInfo)
        {
            try
            {
                // We try to write in the file 3 times if an exception occurs.
                // Access violations in writing to a file are common as the file
                // may be inside the antivirus (between several other cases)
                Boolean IsWritten = false;
                Int32 Tries = 1;
                // Built once, so every attempt writes the same text.
                String msgToWrite = GenerateReport(logInfo);

                // Up to three attempts, with a 50 ms pause after each failure, the last one
                // included. A report can therefore take about 150 ms longer. An exception while
                // building the line makes the method return false.
                while (IsWritten == false && Tries <= 3)
                {
                    if (WriteLogOnFile(_filePath, msgToWrite))
                    {
                        IsWritten = true;
                    }
                    else
                    {
                        Tries++;
                        // We wait 50ms for the file operation to finish
                        System.Threading.Thread.Sleep(50);
                    }       
                }

                return IsWritten;

            }
            catch (Exception e)
            {
                return false;
            }
        }

        #endregion

        #region Auxiliary methods

        /// <summary>
        /// FileShare.Read lets other processes read the file while it is open, but a second writer
        /// cannot open it. Any exception here returns false, which sends PersistReport into another
        /// attempt.
        /// </summary>
        private bool WriteLogOnFile(string filePath, String msg)
        {       
            try
            {
                // Accessing a shared file and writing text in it
                using (FileStream _file = new FileStream(filePath, System.IO.FileMode.OpenOrCreate,
                                                        System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read))
                {
                    //read the file and set APPEND property
                    var sr = new StreamReader(_file);

                    // The position moves to the end before the writer exists, so the writer adds a
                    // UTF-8 byte order mark only when the file is still empty.
                    _file.Seek(0, System.IO.SeekOrigin.End);

                    //we use a UTF8 text writer and write the message
                    var sw = new StreamWriter(_file, System.Text.Encoding.UTF8);
                    // The writer is never disposed. Only the Flush below moves its buffered text
                    // into the stream before the using block closes it.
                    sw.WriteLine(msg);

                    //we flush the buffer to end the operation
                    sw.Flush();
                }
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the CSV storage file header.
        /// </summary>
        protected String getFileHeader()
        {
            // Column order must match GenerateReport, and each column ends with ';'. Example:
            // date, time and one additional column "Qty" give "[DATE];[TIME];[Qty];". Additional
            // columns appear only in the header; their values come from the message text.
            StringBuilder header = new StringBuilder();
            if (Settings.WriteDate)
            {
                header.Append("[DATE];");
            }
            if(Settings.WriteTime)
            {
                header.Append("[TIME];");
            }
            if(Settings.WriteUsername)
            {
                header.Append("[USER];");
            }
            if(Settings.WriteHostname)
            {
                header.Append("[HOST];");
            }

            foreach(String addCol in Settings.AdditionalColumns)
            {
                header.Append("[" + addCol + "];");
            }

            return header.ToString();
        }

        /// <summary>
        /// Parses a string, and returns an array of formatted sections.
        /// </summary>
        /// <param name="value">The string to parse.</param>
        /// <returns>The array of formatted sections.</returns>
        protected FormattedStringSection[] parseStringForMarkers(string value)
        {
            // '<' ends the current literal section and '>' ends a marker section; markers do not
            // nest. Example: "Rep_<HOSTNAME>_x" gives "Rep_" (literal), "HOSTNAME" (marker) and
            // "_x" (literal). A leading '<' or two adjacent markers produce empty literal
            // sections, which add nothing. Text after an unclosed '<' is kept as a literal,
            // without the '<'.
            if (value.IsEmpty())
            {
                return new FormattedStringSection[0];
            }

            List<FormattedStringSection> sections = new List<FormattedStringSection>();
            StringBuilder currentSection = new StringBuilder();

            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                if(c == '<')//If the character is a format begin marker
                {
                    sections.Add(new FormattedStringSection(currentSection.ToString(), false));
                    currentSection = new StringBuilder();
                }
                else if(c == '>')//If the character is a format end marker
                {
                    sections.Add(new FormattedStringSection(currentSection.ToString(), true));
                    currentSection = new StringBuilder();
                }
                else
                {
                    currentSection.Append(c);//If the character is a simple character
                }
            }
            if(currentSection.Length>0)
            {
                sections.Add(new FormattedStringSection(currentSection.ToString(), false));
            }

            return sections.ToArray();
        }

        /// <summary>
        /// Returns the sub folder path specified into the settings. It tries to create the directory if it doesn't exist.
        /// </summary>
        protected string TryCreateAndGetsReportsDirectoryPath()
        {
            // A format with no '<' is used as it is. The result is joined under
            // BaseReportsDirectoryPath, and creating the folder is attempted every time a file
            // path is resolved.
            string reportsSubDirectoryPath = null;
            //First we check if we need complex processing for the string
            int indexOfFirstMarker = Settings.ReportSubFolderPathFormat.IndexOf("<");
            if(indexOfFirstMarker<0)
            {
                reportsSubDirectoryPath = Settings.ReportSubFolderPathFormat;
            }
            else
            {
                FormattedStringSection[] sections = parseStringForMarkers(Settings.ReportSubFolderPathFormat);

                StringBuilder tempPath = new StringBuilder();
                foreach(FormattedStringSection section in sections)
                {
                    if(section.IsFormatted)
                    {
                        // '|' splits a composed marker into its name and parameters, e.g.
                        // "LOG_DATE|yyyyMM".
                        int groupMarkerIndex = section.Value.IndexOf("|", StringComparison.OrdinalIgnoreCase);
                        if(groupMarkerIndex>=0)
                        {
                            //The string part has a composed marker
                            tempPath.Append(getComposedMarkerValue(section.Value, groupMarkerIndex));

                        }
                        else
                        {
                            //The string part has a simple marker
                            tempPath.Append(getSimpleMarkerValue(section.Value));
                        }
                    }
                    else
                    {
                        tempPath.Append(section.Value);
                    }
                }
                reportsSubDirectoryPath = tempPath.ToString();
            }

            reportsSubDirectoryPath = PathsUtils.CombineWinPath(new string[] { _Settings.BaseReportsDirectoryPath, reportsSubDirectoryPath });
            DirectoriesUtils.TryToCreate(reportsSubDirectoryPath);
            return reportsSubDirectoryPath;
        }

        /// <summary>
        /// Returns the report file base name.
        /// </summary>
        protected string getsBaseLogFileName()
        {
            string logFileName = null;
            int indexOfFirstMarker = _Settings.FileNameWithoutExtension.IndexOf("<");
            if (indexOfFirstMarker < 0)
            {
                logFileName = Settings.FileNameWithoutExtension;
            }
            else
            {
                FormattedStringSection[] sections = parseStringForMarkers(Settings.FileNameWithoutExtension);

                StringBuilder tempPath = new StringBuilder();
                foreach (FormattedStringSection section in sections)
                {
                    if (section.IsFormatted)
                    {
                        int groupMarkerIndex = section.Value.IndexOf("|", StringComparison.OrdinalIgnoreCase);
                        if (groupMarkerIndex >= 0)
                        {
                            //The string part has a composed marker
                            tempPath.Append(getComposedMarkerValue(section.Value, groupMarkerIndex));

                        }
                        else
                        {
                            //The string part has a simple marker
                            tempPath.Append(getSimpleMarkerValue(section.Value));
                        }
                    }
                    else
                    {
                        tempPath.Append(section.Value);
                    }
                }
                logFileName = tempPath.ToString();
            }
            return logFileName;
        }

        /// <summary>
        /// Gets the value of the specified simple marker.
        /// </summary>
        /// <param name="value">The relative simple marker.</param>
        /// <returns>The simple marker's value.</returns>
        protected string getSimpleMarkerValue(string value)
        {
            // Names match case-insensitively through ToUpper, using the current culture. An
            // unknown marker is inserted as its bare name without brackets: "<FOO>" gives "FOO".
            switch(value.ToUpper())
            {
                case SimpleMarkers.USERNAME:
                    // CustomUserName, when set, replaces the Windows user name, here as in the
                    // report lines.
                    return Settings.CustomUserName.IsEmpty() ? Environment.UserName : Settings.CustomUserName;
                case SimpleMarkers.HOSTNAME:
                    return Environment.MachineName;
                default:
                    return value;
            }
        }

        /// <summary>
        /// Gets the value of the specified composed marker.
        /// </summary>
        /// <param name="value">The relative complex marker.</param>
        /// <param name="groupMarkerIndex">The groupMarker index.</param>
        /// <returns>The composed marker's value.</returns>
        protected string getComposedMarkerValue(string value, int groupMarkerIndex)
        {
            // Only the first '|' splits: "LOG_DATE|yyyyMMdd" gives the name "LOG_DATE" and the
            // format "yyyyMMdd". An unknown name inserts the whole text, '|' included.
            string markerName = value.Substring(0, groupMarkerIndex);
            string markerParams = value.Substring(groupMarkerIndex + 1, value.Length - groupMarkerIndex - 1);
            switch(markerName.ToUpper())
            {
                case ComposedMarkers.LOG_DATE:
                    // The time is read when the path is resolved. A file therefore keeps its name
                    // after the date changes.
                    DateTime now = DateTime.Now;
                    return now.ToString(markerParams, CultureInfo.InvariantCulture);
                default:
                    return value;
            }
        }

        /// <summary>
        /// Returns the compiled log file path where log file is generated.
        /// </summary>
        protected String GetLogFilePath()
        {
            // An existing file is never reused. If "Report.csv" is present the name becomes
            // "Report^1.csv", then "Report^2.csv", and so on.
            String logFileName = getsBaseLogFileName();
            String path = TryCreateAndGetsReportsDirectoryPath();
            FileInfo file = new FileInfo(PathsUtils.CombineWinPath(new string[] { path, string.Format("{0}{1}", logFileName, _Settings.FileExtension) }));

            Int32 index = 1;
            while (file.Exists)
            {
                //we add a "^" with the index to rename the file
                file = new FileInfo(PathsUtils.CombineWinPath(new string[] { path, string.Format("{0}^{1}{2}", logFileName, index.ToString(), _Settings.FileExtension) }));
                index++;
            }

            //we create an empty file
            using (FileStream fs = file.Create())
            {
                String header = getFileHeader();
                if (!header.IsEmpty())
                {
                    //we add a header if is not empty
                    Byte[] bytes = new UTF8Encoding(true).GetBytes(header + "\r\n");
                    fs.Write(bytes, 0, bytes.Length);
                }
            }

            return file.FullName;
        }

        /// <summary>
        /// Builds the report line for the specified item.
        /// </summary>
        /// <param name="log">The item to log.</param>
        protected String GenerateReport(IReportItem log)
        {
            // Columns follow the same order as getFileHeader. Date and time use the configured
            // formats with the current culture.
            StringBuilder logText = new StringBuilder();//log data
            if (Settings.WriteDate)
            {
                logText.AppendFormat("{0};", log.DateAndTime.ToString(Settings.LogDateFormat));
            }
            if (Settings.WriteTime)
            {
                logText.AppendFormat("{0};", log.DateAndTime.ToString(Settings.LogTimeFormat));
            }
            if (Settings.WriteUsername)
            {
                if(Settings.CustomUserName.IsEmpty())
                {
                    logText.AppendFormat("{0};", System.Environment.UserName);
                }
                else
                {
                    logText.AppendFormat("{0};", Settings.CustomUserName);
                }
            }
            if(Settings.WriteHostname)
            {
                logText.AppendFormat("{0};", System.Environment.MachineName);
            }

            // Removing CR and LF keeps each item on one line, and a trailing ';' is always
            // ensured. Example: " a\r\nb " becomes "ab;". A null Message throws here, and
            // PersistReport then returns false.
            string messageText = log.Message.Trim();
            messageText = messageText.Replace("\r", "").Replace("\n", "");
            if (!messageText.EndsWith(";"))
            {
                messageText += ";";
            }
            logText.Append(messageText);

            return logText.ToString();
        }

        #endregion


        #region Structs

        /// <summary>
        /// Defines the markers relative to simple markers.
        /// </summary>
        private static class SimpleMarkers
        {
            /// <summary>
            /// Defines the Username marker.
            /// </summary>
            public const string USERNAME = "USERNAME";
            /// <summary>
            /// Defines the Hostname marker.
            /// </summary>
            public const string HOSTNAME = "HOSTNAME";
        }

        /// <summary>
        /// Defines the markers relative to composed markers.
        /// </summary>
        public static class ComposedMarkers
        {
            /// <summary>
            /// Defines the log's date formatted. First parameter is the C# date format.
            /// </summary>
            public const string LOG_DATE = "LOG_DATE";
        }

        #endregion

        #region Another Structs

        /// <summary>
        /// One piece of a parsed format string. IsFormatted marks text that stood between '&lt;'
        /// and '&gt;'. Value never contains the '&lt;' or '&gt;' characters.
        /// </summary>
        protected class FormattedStringSection
        {
            public FormattedStringSection(string value, bool isFormatted)
            {
                this.Value = value;
                this.IsFormatted = isFormatted;
            }
            /// <summary>
            /// A value indicating whether the section has format formatting or not.
            /// </summary>
            public bool IsFormatted { get; set; }
            /// <summary>
            /// The  section value (including format markers).
            /// </summary>
            public string Value { get; set; }
        }

        #endregion
    }
}
