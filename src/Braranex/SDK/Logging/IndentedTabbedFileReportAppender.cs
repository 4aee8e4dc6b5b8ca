/*
 * Writes report items as tab-separated lines into a text file whose folder and name may contain
 * markers such as <USERNAME>, <HOSTNAME> or <LOG_DATE|format>. Instances come from the GetNew
 * factories; Initialize, which ReportService.AddAppender calls with a generated ID, expands the
 * markers, creates the folder, picks a file name not yet in use, writes the optional header and
 * fixes the path for the appender's lifetime. PersistReport then filters each item by the writing
 * mode, formats it with GenerateReport and appends it to that file, retrying failed writes.
 * Continuation lines of multi-line messages are indented with a cached whitespace template that
 * keeps the tab stops of the enabled columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Braranex.SDK.CommonsUtils;

namespace Braranex.SDK.Logging
{
    public class IndentedTabbedFileReportAppender
        : IReportAppender
    {
        #region Constructors

        public static IndentedTabbedFileReportAppender GetNew(string baseLogsDirectoryPath, string formattedFileName)
        { return new IndentedTabbedFileReportAppender(new IndentedTabbedFileReportAppenderSettings(baseLogsDirectoryPath, formattedFileName)); }

        public static IndentedTabbedFileReportAppender GetNew(string baseLogsDirectoryPath, string logFormattedSubFolderPath, string formattedFileName)
        {
            return new IndentedTabbedFileReportAppender(new IndentedTabbedFileReportAppenderSettings(baseLogsDirectoryPath, logFormattedSubFolderPath, formattedFileName));
        }

        public static IndentedTabbedFileReportAppender GetNew(IndentedTabbedFileReportAppenderSettings settings)
        { return new IndentedTabbedFileReportAppender(settings); }

        /// <summary>
        /// The settings object is kept by reference, so changes made to it later affect how
        /// subsequent reports are formatted and filtered.
        /// </summary>
        private IndentedTabbedFileReportAppender(IndentedTabbedFileReportAppenderSettings settings)
        {
            if (settings == null)
            { throw new ArgumentException("Settings parameter cannot be null"); }

            this._Settings = settings;
        }

        #endregion
        #region Properities

        protected bool _Initialized;
        public string ID { get { return _ID; } }
        public bool Initialized { get { return this._Initialized; } }

        protected IndentedTabbedFileReportAppenderSettings _Settings;
        public IndentedTabbedFileReportAppenderSettings Settings { get { return this._Settings; } }

        private string _filePath;
        /// <summary>
        /// Empty until Initialize succeeds, then the path chosen once by GetLogFilePath.
        /// </summary>
        public string FilePath
        {
            get
            {
                if (this.Initialized)
                { return this._filePath; }
                else
                { return string.Empty; }
            }
        }

        #endregion
        #region Methods

        protected string _IndentedTextFileEmptyLine;
        /// <summary>
        /// Built once from the report of an empty info item: every character of the column prefix
        /// becomes a space and every tab is kept, so text printed after it starts under the message
        /// column. With only WriteDate on and the default date format, the prefix is ten date
        /// characters plus a tab, giving ten spaces plus a tab. Because the result is cached, later
        /// changes to the column settings or to the length of CustomUserName do not update it.
        /// </summary>
        private string indentedTextFileEmptyLine
        {
            get
            {
                if (this._IndentedTextFileEmptyLine == null)
                {
                    // An empty message takes the single-line branch of GenerateReport, so building
                    // the template does not re-enter this property.
                    ReportItem emptyLog = ReportItem.GetNewAsInfo(string.Empty);
                    string templateLine = this.GenerateReport(emptyLog);
                    StringBuilder rValue = new StringBuilder();
                    foreach (char item in templateLine.ToCharArray())
                    {
                        if (item != '\t')
                        { rValue.Append(' '); }
                        else
                        { rValue.Append('\t'); }
                    }
                    this._IndentedTextFileEmptyLine = rValue.ToString();
                }
                return this._IndentedTextFileEmptyLine;
            }
        }

        protected string _ID;

        protected IReportService parentLoggingService;
        /// <summary>
        /// Computing the path creates the folder and the file on disk; any exception there leaves
        /// the appender uninitialized and returns false.
        /// </summary>
        public bool Initialize(IReportService loggingService, string appenderID)
        {
            try
            {
                this.parentLoggingService = loggingService;
                this._ID = appenderID;

                this._filePath = this.GetLogFilePath();

                this._Initialized = true;

                return true;
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached) { }
                return false;
            }
        }

        protected ulong currentFileSize = 0;
        /// <summary>
        /// Items dropped by the writing mode still return true. The report text is built once and
        /// written up to three times, with a 50 ms pause after each failed attempt, so three
        /// failures cost about 150 ms; any exception, including one from formatting, returns false.
        /// </summary>
        public bool PersistReport(IReportItem logInfo)
        {
            try
            {
                if (Settings.WritingMode == WritingModes.OnlyInfo && logInfo.ItemType == ReportItemTypes.Error)
                { return true; }
                else if (Settings.WritingMode == WritingModes.OnlyError && logInfo.ItemType == ReportItemTypes.Info)
                { return true; }

                bool writingComplete = false;
                int countAttempt = 1;

                string contentReport = this.GenerateReport(logInfo);
                while (!writingComplete && countAttempt <= 3)
                {
                    if (this.WriteLogOnFile(this._filePath, contentReport))
                    { writingComplete = true; }
                    else
                    {
                        countAttempt++;
                        System.Threading.Thread.Sleep(50);
                    }
                }
                return writingComplete;
            }
            catch (Exception ex)
            { return false; }
        }
        /// <summary>
        /// Opens with OpenOrCreate and seeks to the end, so each call appends one line after the
        /// existing content; FileShare.Read lets other readers open the file meanwhile. Any IO
        /// exception returns false so PersistReport can retry.
        /// </summary>
        private bool WriteLogOnFile(string filePath, string msg)
        {
            try
            {
                using (System.IO.FileStream fs = new System.IO.FileStream(filePath, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read))
                {
                    System.IO.StreamReader sr = new System.IO.StreamReader(fs);
                    fs.Seek(0, System.IO.SeekOrigin.End);
                    System.IO.StreamWriter sw = new System.IO.StreamWriter(fs, UTF8Encoding.UTF8);
                    sw.WriteLine(msg);
                    sw.Flush();
                }
                return true;
            }
            catch (Exception ex)
            { return false; }
        }

        /// <summary>
        /// The header lists only the enabled columns, in the same order GenerateReport writes them;
        /// "[MESSAGE]" is added only when at least one column is on, so with all columns off the
        /// header is empty and no header line is written. With WriteDate and WriteHostname on, the
        /// header is "[DATE]\t[HOST]\t[MESSAGE]".
        /// </summary>
        protected string getFileHeader()
        {
            StringBuilder sb = new StringBuilder();

            if (this.Settings.WriteDate)
            { sb.Append("[DATE]\t"); }
            if (this.Settings.WriteTime)
            { sb.Append("[TIME]\t"); }
            if (this.Settings.WriteUsername)
            { sb.Append("[USER]\t"); }
            if (this.Settings.WriteHostname)
            { sb.Append("[HOST]\t"); }

            if (sb.Length > 0)
            { sb.Append("[MESSAGE]"); }

            return sb.ToString();
        }

        /// <summary>
        /// One piece of a parsed format string: literal text, or the inside of a &lt;...&gt; marker
        /// when IsFormatted is true.
        /// </summary>
        protected class FormattedStringSection
        {
            public FormattedStringSection(string value, bool isFormatted)
            {
                this.Value = value;
                this.IsFormatted = isFormatted;
            }

            public string Value { get; set; }
            public bool IsFormatted { get; set; }
        }

        /// <summary>
        /// Text closed by '&lt;' becomes a literal section, text closed by '&gt;' a marker section,
        /// and text left at the end a literal one. For "rep_&lt;USERNAME&gt;.x" this gives ("rep_",
        /// literal), ("USERNAME", marker), (".x", literal). A leading '&lt;' yields an empty
        /// literal section, which adds nothing when appended. '&gt;' closes a marker whether or not
        /// a '&lt;' came before, so "a&gt;b" yields marker "a" and literal "b".
        /// </summary>
        protected FormattedStringSection[] parseStringForMarkers(string value)
        {
            if (value.IsEmpty())
            { return new FormattedStringSection[0]; }

            List<FormattedStringSection> rList = new List<FormattedStringSection>();
            StringBuilder sectionValue = new StringBuilder();

            for (int i = 0; i < value.Length; i++)
            {
                char currentChar = value[i];
                if (currentChar == '<')
                {
                    rList.Add(new FormattedStringSection(sectionValue.ToString(), false));
                    sectionValue = new StringBuilder();
                }
                else if (currentChar == '>')
                {
                    rList.Add(new FormattedStringSection(sectionValue.ToString(), true));
                    sectionValue = new StringBuilder();
                }
                else
                {
                    sectionValue.Append(currentChar);
                }
            }

            if (sectionValue.Length > 0)
            { rList.Add(new FormattedStringSection(sectionValue.ToString(), false)); }

            return rList.ToArray();
        }


        #region Gets/Create Reports Directory

        /// <summary>
        /// Without '&lt;' the subfolder format is used as it is; otherwise markers containing '|'
        /// go to the composed resolver and the rest to the simple one. For
        /// "&lt;HOSTNAME&gt;\&lt;LOG_DATE|yyyyMM&gt;" the result is the machine name, a backslash
        /// and the current year and month as six digits, joined under the base directory.
        /// </summary>
        protected string TryCreateAndGetsReportsDirectoryPath()
        {
            string logsFolderPath = null;
            if (this.Settings.ReportSubFolderPathFormat.IndexOf("<") < 0)
            { logsFolderPath = this.Settings.ReportSubFolderPathFormat; }
            else
            {
                FormattedStringSection[] sections = this.parseStringForMarkers(this.Settings.ReportSubFolderPathFormat);
                StringBuilder logsFolderPathSb = new StringBuilder();
                foreach (FormattedStringSection item in sections)
                {
                    if (!item.IsFormatted)
                    { logsFolderPathSb.Append(item.Value); }
                    else
                    {
                        int groupMarkerSeparatorIndex = item.Value.IndexOf("|", StringComparison.OrdinalIgnoreCase);
                        if (groupMarkerSeparatorIndex >= 0)
                        { logsFolderPathSb.Append(this.getComposedMarkerValue(item.Value, groupMarkerSeparatorIndex)); }
                        else
                        { logsFolderPathSb.Append(this.getSimpleMarkerValue(item.Value)); }
                    }
                }
                logsFolderPath = logsFolderPathSb.ToString();
            }

            logsFolderPath = PathsUtils.CombineWinPath(this._Settings.BaseReportsDirectoryPath, logsFolderPath);

            DirectoriesUtils.TryToCreate(logsFolderPath);

            return logsFolderPath;
        }

        /// <summary>
        /// Same marker expansion as the folder path, applied to the file name without its
        /// extension; GetLogFilePath appends the extension unchanged.
        /// </summary>
        protected string getsBaseLogFileName()
        {
            string rValue = null;

            if (this._Settings.FileNameWithoutExtension.IndexOf("<") < 0)
            { rValue = this.Settings.FileNameWithoutExtension; }
            else
            {
                FormattedStringSection[] sections = this.parseStringForMarkers(this.Settings.FileNameWithoutExtension);
                StringBuilder fileNameNoExtensionFormattedSb = new StringBuilder();
                foreach (FormattedStringSection item in sections)
                {
                    if (!item.IsFormatted)
                    { fileNameNoExtensionFormattedSb.Append(item.Value); }
                    else
                    {
                        int groupMarkerSeparatorIndex = item.Value.IndexOf("|", StringComparison.OrdinalIgnoreCase);
                        if (groupMarkerSeparatorIndex >= 0)
                        { fileNameNoExtensionFormattedSb.Append(this.getComposedMarkerValue(item.Value, groupMarkerSeparatorIndex)); }
                        else
                        { fileNameNoExtensionFormattedSb.Append(this.getSimpleMarkerValue(item.Value)); }
                    }
                }
                rValue = fileNameNoExtensionFormattedSb.ToString();
            }

            return rValue;
        }


        /// <summary>
        /// Marker names match case-insensitively through ToUpper. USERNAME gives CustomUserName
        /// when set, otherwise the operating system user name; HOSTNAME gives the machine name; any
        /// other name comes back as its bare text without the angle brackets, so "&lt;FOO&gt;"
        /// becomes "FOO".
        /// </summary>
        protected string getSimpleMarkerValue(string value)
       {
            string rValue;

            switch (value.ToUpper())
            {
                case IndentedTabbedFileReportAppender.SimpleMarkers.USERNAME:
                    rValue = this.Settings.CustomUserName.IsEmpty() ?
                    Environment.UserName : this.Settings.CustomUserName;
                    break;
                case IndentedTabbedFileReportAppender.SimpleMarkers.HOSTNAME:
                    rValue = Environment.MachineName;
                    break;
                default:
                    rValue = value;
                    break;
            }

            return rValue;
        }

        /// <summary>
        /// Splits at the first '|': the part before it names the group, the rest is its parameter.
        /// For LOG_DATE the parameter is a DateTime format applied to the current local time with
        /// the invariant culture, so "log_date|yyyyMMdd" yields eight digits; an unknown group
        /// returns the whole marker text, '|' included.
        /// </summary>
        protected string getComposedMarkerValue(string value, int groupMarkerIndex)
        {
            string groupName = value.Substring(0, groupMarkerIndex);
            string paramentsString = value.Substring(groupMarkerIndex + 1, value.Length - groupMarkerIndex - 1);

            string rValue;

            switch (groupName.ToUpper())
            {
                case IndentedTabbedFileReportAppender.ComposedMarkers.LOG_DATE:
                    DateTime date = DateTime.Now;
                    rValue = date.ToString(paramentsString, System.Globalization.CultureInfo.InvariantCulture);
                    break;
                default:
                    rValue = value;
                    break;
            }

            return rValue;
        }


        /// <summary>
        /// If the expanded name is taken, "^1", "^2" and so on are inserted before the extension
        /// until a free name is found: with "report.txt" and "report^1.txt" present, the new file
        /// is "report^2.txt". The file is then created and receives the header plus CRLF; GetBytes
        /// returns only the encoded text, so no byte-order mark is written even though the encoding
        /// is built with one.
        /// </summary>
        protected string GetLogFilePath()
        {
            string baseFileName = this.getsBaseLogFileName();

            string logsFolderPath = this.TryCreateAndGetsReportsDirectoryPath();

            System.IO.FileInfo logFileInfo = new System.IO.FileInfo(PathsUtils.CombineWinPath(logsFolderPath, string.Format("{0}{1}", baseFileName, this._Settings.FileExtension)));

            int countSameNameFiles = 1;
            while (logFileInfo.Exists)
            {
                logFileInfo = new System.IO.FileInfo(PathsUtils.CombineWinPath(logsFolderPath, string.Format("{0}^{1}{2}", baseFileName, countSameNameFiles.ToString(), this._Settings.FileExtension)));
                countSameNameFiles++;
            }

            using (System.IO.FileStream logFileStream = logFileInfo.Create())
            {
                string headerLine = this.getFileHeader();
                if (!StringExtensions.IsEmpty(headerLine))
                {
                    byte[] line = new UTF8Encoding(true).GetBytes(headerLine + "\r\n");
                    logFileStream.Write(line, 0, line.Length);
                }
            }

            return logFileInfo.FullName;
        }


        /// <summary>
        /// Group names of composed markers, written as &lt;NAME|parameter&gt; in the folder and
        /// file formats.
        /// </summary>
        public static class ComposedMarkers
        {
            public const string LOG_DATE = "LOG_DATE";
        }
        /// <summary>
        /// Names of simple markers, written as &lt;NAME&gt;.
        /// </summary>
        private static class SimpleMarkers
        {
            public const string USERNAME = "USERNAME";
            public const string HOSTNAME = "HOSTNAME";
        }
        #endregion

        /// <summary>
        /// 
        /// <code>
        /// [DATE]   [TIME]   [USER]           [HOST]           [MESSAGE]
        /// XXXXXXXX XXXXXXXX token identifier token identifier Questo è un log info
        ///          XXXXXXXX token identifier token identifier Questo è un log alert
        ///          XXXXXXXX token identifier token identifier Questo è un log info
        ///          XXXXXXXX token identifier token identifier Questo è un log fatal
        /// </code>
        /// </summary>
        /// <param name="log"></param>
        /// <returns></returns>
        protected string GenerateReport(IReportItem log)
        {
            // Enabled columns are written in date, time, user, host order, each followed by a tab,
            // and the message comes last. A message containing CR or LF is split on '\n' with
            // empty lines dropped and CRs removed; the first line follows the columns and each
            // later line starts with the whitespace template so it lines up under the message
            // column, every line ending with a line break. A single-line message is only trimmed.
            StringBuilder logTrace = new StringBuilder();

            // Column dates use the current culture with the settings' formats; the default formats
            // escape their separators, so '-' and ':' stay literal in any culture.
            if (Settings.WriteDate)
            { logTrace.AppendFormat("{0}\t", log.DateAndTime.ToString(Settings.LogDateFormat)); }
            if (Settings.WriteTime)
            { logTrace.AppendFormat("{0}\t", log.DateAndTime.ToString(Settings.LogTimeFormat)); }
            if (this.Settings.WriteUsername)
            {
                if (this.Settings.CustomUserName.IsEmpty())
                { logTrace.AppendFormat("{0}\t", Environment.UserName); }
                else
                { logTrace.AppendFormat("{0}\t", this.Settings.CustomUserName); }
            }
            if (this.Settings.WriteHostname)
            { logTrace.AppendFormat("{0}\t", Environment.MachineName); }

            string message = log.Message;
            if (message.IndexOf("\r") >= 0 || message.IndexOf("\n") >= 0)
            {
               string[] parts = message.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                logTrace.AppendLine(parts[0].Replace("\r", "").Trim());
                for (int i = 1; i <= parts.GetUpperBound(0); i++)
                {
                    parts[i] = parts[i].Replace("\r", "").Trim();
                    logTrace.AppendFormat("{0}{1}\r\n", indentedTextFileEmptyLine, parts[i]);
                }
            }
            else
            { logTrace.Append(message.Trim()); }

            return logTrace.ToString();
        }
        #endregion
    }
}
