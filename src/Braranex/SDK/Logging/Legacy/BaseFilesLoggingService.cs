/*
 * Abstract base for a file logger: the Append* methods build LogInfo entries, filter them by the
 * enabled levels, render them through the derived GenerateLog, and either write them at once or
 * queue them. Queued entries are written by Flush, which runs on the AutoFlush timer, on Dispose,
 * or whenever the running size estimate passes the maximum or the date-based file path changes.
 * After writing, Flush may call ArchiveLogs, which renames oversized files with a '^' marker and
 * points currentFile at a fresh path. The state shared across these calls is currentFile,
 * currentFileSize, the queue and the in-progress flags. Derived classes supply the header and the
 * text of each line.
 */
using Braranex.SDK.CommonsUtils;
using Braranex.SDK.Logging.Legacy;

using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Timers;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;

using Timer = System.Timers.Timer;

namespace Braranex.SDK.Logging.Legacy
{
    public abstract class BaseFilesLoggingService
                          : IFileLoggingService, IDisposable
    {
        /// <summary>
        /// Set by Dispose; isDisposing makes a second or concurrent Dispose call return early.
        /// </summary>
        protected bool isDisposed;
        protected bool isDisposing;

        protected BaseFilesLoggingServiceSettings _Settings;
        /// <summary>
        /// True while a Flush pass is running; Flush checks and sets it under flushLock so that two
        /// passes never run at once. Dispose waits on it before its final flush.
        /// </summary>
        protected bool flushInProgress;
        /// <summary>
        /// Guards only the check-and-set of flushInProgress, so the dequeue and write work itself
        /// runs outside the lock.
        /// </summary>
        private readonly object flushLock = new object();
        /// <summary>
        /// Stops ArchiveLogs from running again while a pass is still renaming files.
        /// </summary>
        protected bool archivingInProgress;

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so timed flushes can overlap
        /// with callers that are appending.
        /// </summary>
        protected Timer FlushTimer;

        protected DirectoryInfo logFilesDirectory;

        protected string _LoggerIdentifier;

        protected string _FileHeader;

        protected string _IndentedTextFileEmptyLine;

        protected ConcurrentQueue<LogInfo> logsCache = new ConcurrentQueue<LogInfo>();

        protected FileInfo currentFile;
        /// <summary>
        /// Byte estimate for the current file. It starts from the file length on disk and grows by
        /// the UTF-8 size of each rendered entry when the entry is accepted, not when it is
        /// written, and it does not count line breaks or the header.
        /// </summary>
        protected ulong currentFileSize;
        /// <summary>
        /// Written once at the top of any file that WriteLogOnFile has to create.
        /// </summary>
        protected string currentFileHeader;

        protected string replacementStringWhenEqualToFieldsSeparator;

        protected BaseFilesLoggingService(BaseFilesLoggingServiceSettings settings)
        {
            if (settings == null)
                throw new ArgumentException("The parameter settings cannot be null");
            // The logger works on the object returned by settings.Clone() and not on the caller's
            // instance.
            _Settings = (BaseFilesLoggingServiceSettings)(settings.Clone());
            _LoggerIdentifier = GetLoggerIdentifier();

            // Runs before the timer and directory setup. It calls the abstract GenerateFileHeader,
            // so a derived override runs here before the derived constructor body has run.
            InitializeCurrentFile();

            // The interval is LogsQueueExpiration in milliseconds. The timer is always created,
            // because Dispose stops it, but it is only wired and started when AutoFlush is on.
            FlushTimer = new Timer(_Settings.LogsQueueExpiration);

            if (_Settings.AutoFlush)
            {
                FlushTimer.Elapsed += new ElapsedEventHandler(this.FlushTimer_Elapsed);
                FlushTimer.Start();
            }

            try
            {
                // A failure to create the directory is swallowed on purpose. Later writes then
                // fail inside WriteLogOnFile, and ArchiveLogs and ClearOldLogs see a directory
                // that does not exist.
                if (!_Settings.LogDirPath.IsEmpty() && !Directory.Exists(_Settings.LogDirPath))
                    Directory.CreateDirectory(_Settings.LogDirPath);
            }

            catch    // eh nothing to do, we'll try to handle this error later.
            {
            }

            logFilesDirectory = new DirectoryInfo(_Settings.LogDirPath);
            // OnInitialization cleanup runs here; OnDispose cleanup runs in Dispose.
            if (_Settings.CleanModality == CleanModalities.OnInitialization)
                ClearOldLogs();
        }

        public void Dispose()
        {
            if (isDisposing) return;
            if (isDisposed) return;
            isDisposing = true;

            // The timer is stopped first so it cannot start a new Flush while Dispose drains the
            // queue.
            FlushTimer.Stop();

            // Polls every 250 ms until a timer-driven flush that is already running finishes.
            // Otherwise Flush(true) below would see flushInProgress set and return without writing
            // the rest of the queue.
            while (flushInProgress)
            {
                Thread.Sleep(250);
            }

            // Passing true drains the whole queue and, if archiving is needed, scans the whole
            // folder.
            Flush(true);

            if (_Settings.CleanModality == CleanModalities.OnDispose)
                ClearOldLogs();

            // From here on, members that read logsCache, such as CachePendingLogs, Flush and
            // queued Append, must not be called.
            logsCache = null;

            isDisposed = true;
            isDisposing = true;
        }

        public string LoggerIdentifier
        {
            get { return _LoggerIdentifier; }
        }

        public int CachePendingLogs
        {
            // The count of entries accepted but not yet written. It stays at zero when
            // DoNotUseQueue is set, because entries then go straight to the file.
            get { return logsCache.Count; }
        }

        public bool DebugLogEnabled
        {
            get
            {
                return _Settings.AppendDebugLogs;
            }
        }

        public bool InfoLogEnabled
        {
            get
            {
                return _Settings.AppendInfoLogs;
            }
        }

        public bool AlertLogEnabled
        {
            get
            {
                // The Alert API maps to the WarnLog level and its AppendWarnLogs switch.
                return _Settings.AppendWarnLogs;
            }
        }

        public bool ErrorLogEnabled
        {
            get
            {
                return _Settings.AppendErrorLogs;
            }
        }

        public bool FatalLogEnabled
        {
            get
            {
                return _Settings.AppendFatalLogs;
            }
        }

        public virtual void AppendDebug(string msg)
        {
            Append(new LogInfo(LogTypes.DebugLog, msg));
        }

        public virtual void AppendFormatDebug(string msg, params string[] paramsList)
        {
            // string.Format runs before any level filtering, so a mismatched placeholder throws a
            // FormatException even when debug logging is off.
            Append(new LogInfo(LogTypes.DebugLog, string.Format(msg, paramsList)));
        }

        public virtual void AppendDebug(string msg, bool logMethodName)
        {
            string msgToLog;
            if (logMethodName)
                msgToLog = string.Format("[{0}]\r\n{1}", GetPreviousMethodName(MethodBase.GetCurrentMethod()), msg);
            else
                msgToLog = msg;
            Append(new LogInfo(LogTypes.DebugLog, msgToLog));
        }

        public virtual void AppendInfo(string msg)
        {
            Append(new LogInfo(LogTypes.InfoLog, msg));
            return;
        }

        public virtual void AppendFormatInfo(string msg, params string[] paramsList)
        {
            Append(new LogInfo(LogTypes.InfoLog, string.Format(msg, paramsList)));
        }

        public virtual void AppendAlert(string msg)
        {
            Append(new LogInfo(LogTypes.WarnLog, msg));
        }


        /// <summary>
        /// Formats the message
        /// </summary>
        /// <param name="msg">string message</param>
        /// <param name="paramsList">Params list</param>
        public virtual void AppendFormatAlert(string msg, params string[] paramsList)
        {
            Append(new LogInfo(LogTypes.WarnLog, string.Format(msg, paramsList)));
        }

        public virtual void AppendError(string msg)
        {
            // Plain Error and Fatal messages always carry the caller prefix; the Format variants
            // never do.
            string msgToLog = string.Format("[{0}]\r\n{1}", GetPreviousMethodName(MethodBase.GetCurrentMethod()), msg);
            Append(new LogInfo(LogTypes.ErrorLog, msgToLog));
        }

        public virtual void AppendFormatError(string msg, params string[] paramsList)
        {
            Append(new LogInfo(LogTypes.ErrorLog, string.Format(msg, paramsList)));
        }


        public virtual void AppendError(Exception Ex)
        {
            // A null exception adds nothing. The overload that takes a message and an exception
            // still logs the message when the exception is null.
            if (Ex == null) return;
            string methodName = GetPreviousMethodName(MethodBase.GetCurrentMethod());
            string msg = string.Format("[{0}]\r\n{1}", methodName, Ex.ToString());
            Append(new LogInfo(LogTypes.ErrorLog, msg));
        }

        public virtual void AppendError(string msg, Exception Ex)
        {
            string methodName = GetPreviousMethodName(MethodBase.GetCurrentMethod());
            // The exception text goes on its own line after the prefixed message, or is left out
            // when Ex is null.
            string msgToLog = string.Format("[{0}]\r\n{1}", methodName, msg) + (Ex == null ? string.Empty : "\r\n" + Ex.ToString());
            Append(new LogInfo(LogTypes.ErrorLog, msgToLog));
        }

        public virtual void AppendFatal(string msg)
        {
            string msgToLog = string.Format("[{0}]\r\n{1}", GetPreviousMethodName(MethodBase.GetCurrentMethod()), msg);
            Append(new LogInfo(LogTypes.FatalError, msgToLog));
        }

        public virtual void AppendFormatFatal(string msg, params string[] paramsList)
        {
            Append(new LogInfo(LogTypes.FatalError, string.Format(msg, paramsList)));
        }

        public virtual void AppendFatal(Exception Ex)
        {
            if (Ex == null) return;
            string methodName = GetPreviousMethodName(MethodBase.GetCurrentMethod());
            string msg = string.Format("[{0}]\r\n{1}", methodName, Ex.ToString());
            Append(new LogInfo(LogTypes.FatalError, msg));
        }

        public virtual void AppendFatal(string msg, Exception Ex)
        {
            string methodName = GetPreviousMethodName(MethodBase.GetCurrentMethod());
            string msgToLog = string.Format("[{0}]\r\n{1}", methodName, msg) + (Ex == null ? string.Empty : "\r\n" + Ex.ToString());
            Append(new LogInfo(LogTypes.FatalError, msgToLog));
        }

        /// <summary>
        /// Splits the text at its first non-digit character: the digits before it are the number
        /// and the trimmed rest is the unit, matched without regard to case. For example "10kb"
        /// gives 10 and "kb", so the result is 10240, and "5" with no unit defaults to Mb, giving
        /// 5242880. The number must start at index 0: " 5mb" or "-5" leave an empty number part and
        /// throw. An unknown unit such as "tb" also throws ArgumentException.
        /// </summary>
        public static ulong GetFileSizeInBytes(string FileSize)
        {
            ulong bytes = 0;
            FileSizeFormats format = FileSizeFormats.Mb;

            if (FileSize == null || FileSize.Trim().Length == 0)
                throw new ArgumentException("FileSize parameter cannot be null or empty");

            char[] chars = FileSize.ToCharArray();
            // Stays -1 when every character is a digit, which selects the default Mb unit below.
            int formatStartingIndex = -1;
            for (int index = 0; index < chars.Length; index++)
            {
                if (!Char.IsDigit(chars[index]))
                {
                    formatStartingIndex = index;
                    break;
                }
            }

            string fileSizeString;
            string fileSizeFormatString;
            if (formatStartingIndex < 0)
            {
                fileSizeString = FileSize;
                fileSizeFormatString = "Mb";
            }

            else
            {
                fileSizeString = FileSize.Substring(0, formatStartingIndex).Trim();
                fileSizeFormatString = FileSize.Substring(formatStartingIndex, FileSize.Length - formatStartingIndex).Trim();
            }

            // A value too large for ulong also fails TryParse and ends up as this exception.
            if (!ulong.TryParse(fileSizeString, out bytes))
                throw new ArgumentException("Invalid size exception");

            switch (fileSizeFormatString.ToLower())
            {
                case "b":
                    format = FileSizeFormats.B;
                    break;

                case "kb":
                    format = FileSizeFormats.Kb;
                    break;

                case "mb":
                    format = FileSizeFormats.Mb;
                    break;

                case "gb":
                    format = FileSizeFormats.Gb;
                    break;

                default:
                    throw new ArgumentException("Invalid size format exception");
            }

            return GetFileSizeInBytes(bytes, format);
        }

        public static ulong GetFileSizeInBytes(ulong FileSize, FileSizeFormats FileSizeFormat)
        {
            ulong bytes = 0;

            // A ulong cannot be negative, so this test only catches zero, and zero returns 0
            // whatever the format is.
            if (FileSize <= 0)
                return 0;

            switch (FileSizeFormat)
            {
                case FileSizeFormats.B:
                    bytes = FileSize;
                    break;

                case FileSizeFormats.Kb:
                    bytes = FileSize * 1024;
                    break;

                case FileSizeFormats.Mb:
                    // Math.Pow returns a double; 1024^2 = 1048576 and 1024^3 = 1073741824 are
                    // exact in a double, so the casts lose nothing.
                    bytes = FileSize * (ulong)(Math.Pow(1024, 2));
                    break;

                case FileSizeFormats.Gb:
                    bytes = FileSize * (ulong)(Math.Pow(1024, 3));
                    break;

                default:
                    throw new Exception("Unsupported file size format");
            }

            return bytes;
        }

        public void Flush(bool flushAll)
        {
            lock (flushLock)
            {
                // A call that finds a pass already running, or nothing queued, returns at once. In
                // the second case it also skips the archive check below.
                if (flushInProgress || logsCache.Count == 0)        // esegui il flush se non sta già in corso
                    return;
                flushInProgress = true;
            }
            try
            {
                int logsCount = 0;
                LogInfo log;
                // With flushAll false, as on timer ticks, at most MaxDequeuedLogPerFlush entries
                // are written per pass and the rest wait for the next tick. TryDequeue can fail
                // only if another consumer emptied the queue, and then the Count test ends the
                // loop.
                while (logsCache.Count > 0 && (flushAll || logsCount < _Settings.MaxDequeuedLogPerFlush))
                {
                    if (logsCache.TryDequeue(out log))
                    {
                        //Appende il log al file corrente.
                        this.AppendLogOnFile(log);
                        logsCount++;
                    }
                }
                bool doArchive = false;
                // The archive rule depends on the rolling style. Size and Composite archive once
                // the estimate reaches the maximum. Otherwise a change in the computed path
                // triggers archiving. That change can only come from the date part, so in practice
                // it applies to Date and Composite.
                if (_Settings.RollingStyle != LogFileRollingStyles.None)        // if no rolling style was specified, go ahead.
                {
                    if (_Settings.RollingStyle != LogFileRollingStyles.Date &&
                        currentFileSize >= _Settings.MaximumFileSizeInBytes)                        // if the current file size is greater than the max specified, the file has to be arxhived.
                    {
                        doArchive = true;
                    }
                    else if (!GetFilePath().IsEqual(currentFile.FullName, StringComparison.CurrentCultureIgnoreCase))    // if the daily file switched, the file has to me archived.
                        doArchive = true;
                }
                if (doArchive)
                    ArchiveLogs(flushAll);
            }
            finally
            {
                flushInProgress = false;
            }
        }

        /// <summary>
        /// Renames files strictly larger than MaximumFileSizeInBytes, then always reinitializes
        /// currentFile. A file that was renamed or replaced by a new date path therefore restarts
        /// currentFileSize from whatever now exists at GetFilePath(). A file exactly at the limit
        /// is not renamed, but the reinitialization still resets the estimate from its real length.
        /// </summary>
        public void ArchiveLogs(bool archiveEntireFolder)
        {
            if (archivingInProgress)
                return;
            if (_Settings.RollingStyle == LogFileRollingStyles.None)
                return;
            try
            {
                archivingInProgress = true;
                // Refresh is needed because DirectoryInfo caches Exists from its first query, and
                // the directory may have been created or removed since.
                logFilesDirectory.Refresh();
                if (!logFilesDirectory.Exists) return;
                string searchString = null;
                if (archiveEntireFolder)
                {
                    switch (_Settings.RollingStyle)
                    {
                        case LogFileRollingStyles.Size:
                            // Size files carry no date, so prefix+suffix*ext matches the base file
                            // plus its '~N' fallbacks and '^' archives. With prefix "app", an
                            // empty suffix and ".log", the pattern is "app*.log".
                            searchString = string.Format("{0}{1}*{2}",
                                            _Settings.FilePrefix,
                                            _Settings.FileSuffix,
                                            _Settings.Extension
                                            );
                            break;
                        case LogFileRollingStyles.Date:
                        case LogFileRollingStyles.Composite:
                            // Date-based names put the date between prefix and suffix, so a
                            // wildcard is needed in both places.
                            searchString = string.Format("{0}*{1}*{2}",
                                            _Settings.FilePrefix,
                                            _Settings.FileSuffix,
                                            _Settings.Extension
                                            );
                            break;
                        default:
                            throw new Exception("Unsupported LogFileRollingStyles");
                    }
                }
                FileInfo[] filesToBeArchived = archiveEntireFolder ? logFilesDirectory.GetFiles(searchString, SearchOption.TopDirectoryOnly)
                                                                                          : new FileInfo[] { currentFile };
                foreach (FileInfo fi in filesToBeArchived)
                {
                    // A name that already contains '^' was archived before, so it is never renamed
                    // a second time.
                    if ((ulong)(fi.Length) > _Settings.MaximumFileSizeInBytes && fi.Name.IndexOf("^") == -1)
                    {
                        // The configured extension is kept when it ends with the file's own
                        // extension, for example ".app.log" against ".log", so the whole compound
                        // extension is cut from the name before '^' is added.
                        string targetFileExtension = _Settings.Extension.EndsWith(fi.Extension, StringComparison.CurrentCultureIgnoreCase) ?
                                         _Settings.Extension : fi.Extension;
                        string newFilePrefix = fi.Name.TrimEnd(targetFileExtension, StringComparison.CurrentCultureIgnoreCase) + "^";
                        // Asks FilesUtils.GetNotExistentFileName, with the ByIndex option, for a
                        // name in the directory built from the '^' prefix and the extension, so a
                        // rename does not collide with earlier archives.
                        string newFileName = FilesUtils.GetNotExistentFileName(logFilesDirectory.FullName,
                                                                               newFilePrefix, "",
                                                                               targetFileExtension,
                                                                               FilesUtils.NotExistentFileNameIdentifiers.ByIndex);
                        fi.MoveTo(PathsUtils.CombineWinPath(logFilesDirectory.FullName, newFileName));
                    }
                }
                InitializeCurrentFile();
            }
            finally
            {
                archivingInProgress = false;
            }
        }

        /// <summary>
        /// Deletes matching files whose last write time is more than DailyRolledLogsDuration days
        /// old, counted as fractional days from now. It returns false if anything throws, including
        /// a failure partway through deletion, in which case some files may already be gone. A
        /// missing directory counts as success.
        /// </summary>
        public bool ClearOldLogs()
        {
            try
            {
                DirectoryInfo di = new DirectoryInfo(_Settings.LogDirPath);
                if (!di.Exists)
                    return true;
                string searchString = null;
                switch (_Settings.RollingStyle)
                {
                    // None shares the Size pattern because neither puts a date in the file name.
                    case LogFileRollingStyles.None:
                    case LogFileRollingStyles.Size:
                        searchString = string.Format("{0}{1}*{2}",
                                        _Settings.FilePrefix,
                                        _Settings.FileSuffix,
                                        _Settings.Extension
                                        );
                        break;
                    case LogFileRollingStyles.Date:
                    case LogFileRollingStyles.Composite:
                        searchString = string.Format("{0}*{1}*{2}",
                                        _Settings.FilePrefix,
                                        _Settings.FileSuffix,
                                        _Settings.Extension
                                        );
                        break;
                    default:
                        throw new Exception("Unsupported LogFileRollingStyles");
                }
                FileInfo[] filesToClean = logFilesDirectory.GetFiles(searchString, SearchOption.TopDirectoryOnly);
                DateTime dtNow = DateTime.Now;
                // The old files are collected first and deleted in a second loop, so the array
                // being enumerated is never changed during the age check.
                List<FileInfo> listOldFiles = new List<FileInfo>();
                foreach (FileInfo fi in filesToClean)
                {
                    if (dtNow.Subtract(fi.LastWriteTime).TotalDays > this._Settings.DailyRolledLogsDuration)
                        listOldFiles.Add(fi);
                }
                foreach (FileInfo fi in listOldFiles)
                {
                    fi.Delete();
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        // returns the logfile path or null if there isn't an active or existent log file.
        public string GetCurrentLogFilePath()
        {
            if (currentFile == null) return null;
            currentFile.Refresh();
            if (!currentFile.Exists) return null;
            return currentFile.FullName;

        }

        protected abstract string GenerateFileHeader();
        protected abstract string GenerateLog(LogInfo log);

        protected string GetFilePath()
        {
            return this.GetFilePath(DateTime.Now, null);
        }

        protected string GetFilePath(LogInfo log)
        {
            return this.GetFilePath((log == null) ? DateTime.Now : log.DateAndTime, null);
        }

        protected string GetFilePath(LogInfo log, int? logIndex)
        {
            return this.GetFilePath((log == null) ? DateTime.Now : log.DateAndTime, logIndex);
        }

        /// <summary>
        /// Builds prefix + optional date + suffix + optional "~index" + extension under LogDirPath.
        /// For example, prefix "app", suffix "_x", extension ".log" and index 2 give "app_x~2.log"
        /// for Size, or "app&lt;date&gt;_x~2.log" for Daily, where the date is formatted with
        /// DateRollingStyleDailyFormat.
        /// </summary>
        protected string GetFilePath(DateTime logDate, int? logIndex)
        {
            string fileName = string.Empty;
            string indexInFileName = logIndex.HasValue ? string.Format("{0}~{1}", _Settings.FileSuffix, logIndex.Value.ToString())
                                                       : _Settings.FileSuffix;

            switch (_Settings.RollingStyle)
            {
                case LogFileRollingStyles.None:
                    fileName = string.Format("{0}{1}{2}", _Settings.FilePrefix, indexInFileName, _Settings.Extension);
                    break;
                case LogFileRollingStyles.Size:
                    fileName = string.Format("{0}{1}{2}", _Settings.FilePrefix, indexInFileName, _Settings.Extension);
                    break;
                case LogFileRollingStyles.Date:
                case LogFileRollingStyles.Composite:
                    // Composite uses the same date-based names as Date; the two only differ in
                    // Flush, where Composite also archives on size.
                    switch (_Settings.DateRollingStyles)
                    {
                        case LogFilePerDateRollingStyles.Daily:
                            fileName = string.Format("{0}{1}{2}{3}", _Settings.FilePrefix, logDate.ToString(_Settings.DateRollingStyleDailyFormat), indexInFileName, _Settings.Extension);
                            break;
                        case LogFilePerDateRollingStyles.Monthly:
                            fileName = string.Format("{0}{1}{2}{3}", _Settings.FilePrefix, logDate.ToString(_Settings.DateRollingStyleMonthlyFormat), indexInFileName, _Settings.Extension);
                            break;
                        case LogFilePerDateRollingStyles.Yearly:
                            fileName = string.Format("{0}{1}{2}{3}", _Settings.FilePrefix, logDate.ToString(_Settings.DateRollingStyleYearlyFormat), indexInFileName, _Settings.Extension);
                            break;
                        // A DateRollingStyles value outside the three cases leaves fileName empty,
                        // so the result is the directory path alone.
                        default:
                            break;
                    }
                    break;
                default:
                    throw new Exception("Unsupported LogFileRollingStyles");
            }
            return PathsUtils.CombineWinPath(_Settings.LogDirPath, fileName);
        }

        protected void InitializeCurrentFile()
        {
            // GetFilePath() uses the current time, so after a date change this points at the new
            // date's file.
            currentFile = new FileInfo(GetFilePath());
            currentFileSize = (ulong)(currentFile.Exists ? currentFile.Length : 0);
            // The header is regenerated here, so each new current file can get its own header
            // text.
            currentFileHeader = GenerateFileHeader();
        }

        protected virtual void Append(LogInfo log)
        {
            // A null entry or empty message is dropped before any other work. Level filtering
            // happens here and not in the public methods, so overrides that bypass Append also
            // bypass it.
            if (log == null || log.Message.IsEmpty())
                return;
            if (log.LogType == BaseFilesLoggingService.LogTypes.DebugLog && !this._Settings.AppendDebugLogs)
                return;
            if (log.LogType == BaseFilesLoggingService.LogTypes.ErrorLog && !this._Settings.AppendErrorLogs)
                return;
            if (log.LogType == BaseFilesLoggingService.LogTypes.FatalError && !this._Settings.AppendFatalLogs)
                return;
            if (log.LogType == BaseFilesLoggingService.LogTypes.InfoLog && !this._Settings.AppendInfoLogs)
                return;
            if (log.LogType == LogTypes.WarnLog && !this._Settings.AppendWarnLogs)
                return;
            // The text is rendered once, when the entry is accepted, and stored on the entry, so
            // the queued text does not depend on when it is written.
            string logStringRepresentation = GenerateLog(log);
            log.LogStringRepresentation = logStringRepresentation;
            if (_Settings.DoNotUseQueue)
                AppendLogOnFile(log);
            else
                logsCache.Enqueue(log);
            // Counted for both paths. In direct-write mode the Flush calls below find an empty
            // queue and return before the archive check.
            currentFileSize += (ulong)(UTF8Encoding.UTF8.GetByteCount(logStringRepresentation));
            // Reaching the size limit or crossing a date boundary forces a full flush at once, so
            // entries for the old file are written before archiving and the switch to the new
            // path.
            if (currentFileSize >= this._Settings.MaximumFileSizeInBytes)
                this.Flush(true);
            else if (!GetFilePath().IsEqual(currentFile.FullName, StringComparison.CurrentCultureIgnoreCase))
                this.Flush(true);
        }

        /// <summary>
        /// Tries currentFile three times, 50 ms apart. If all three fail, it falls back to indexed
        /// files 1 to 100 for the entry's own date and stops at the first that accepts the write.
        /// If every attempt fails, the entry is lost with no error.
        /// </summary>
        protected virtual void AppendLogOnFile(LogInfo log)
        {
            const int qtyApproach = 3;

            bool success = false;
            int curApproach = 1;

            while (!success && curApproach <= qtyApproach)
            {
                // Failures here are typically IO errors, such as another process holding the file,
                // which WriteLogOnFile turns into false.
                if (WriteLogOnFile(currentFile.FullName, log.LogStringRepresentation))
                    success = true;
                else
                { ++curApproach; Thread.Sleep(50); }
            }
            if (!success)
            {
                for (int fileIndex = 1; fileIndex <= 100; fileIndex++)
                {
                    // GetFilePath(log, index) uses the entry's timestamp, so a fallback file
                    // follows the date of the entry rather than the time of the retry.
                    if (WriteLogOnFile(GetFilePath(log, fileIndex), log.LogStringRepresentation))
                        break;
                }
            }
        }

        private bool WriteLogOnFile(string filePath, string msg)
        {
            try
            {
                bool emptyFile = true;
                // Checked before the stream is opened, because OpenOrCreate would create the file
                // and hide whether a header is needed.
                emptyFile = !File.Exists(filePath);
                // FileShare.Read lets other readers open the file during the write while blocking
                // other writers; the seek makes every write an append.
                using (FileStream fs = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read))
                {
                    fs.Seek(0, SeekOrigin.End);
                    StreamWriter sw = new StreamWriter(fs, UTF8Encoding.UTF8);
                    if (emptyFile)
                        sw.WriteLine(currentFileHeader);
                    sw.WriteLine(msg);
                    sw.Flush();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #region Private Methods
        /// <summary>
        /// Walks the current stack, finds the frame whose method is the same MethodBase object as
        /// currentMethod, and returns the type and name of the next frame up, which is the caller
        /// of the Append* method. It returns an empty string if no frame matches or if anything
        /// throws.
        /// </summary>
        private static string GetPreviousMethodName(MethodBase currentMethod)
        {
            string previousMethodName = string.Empty;
            try
            {
                StackTrace dt = new StackTrace(true);
                for (Int32 i = 0; i <= dt.FrameCount - 1; i++)
                {
                    System.Diagnostics.StackFrame sf = dt.GetFrame(i);
                    System.Reflection.MethodBase currentMethodInTrace = sf.GetMethod();
                    if (object.ReferenceEquals(currentMethodInTrace, currentMethod))
                    {
                        if ((i + 1) > dt.FrameCount) break;
                        System.Diagnostics.StackFrame previousSf = dt.GetFrame(i + 1);
                        System.Reflection.MethodBase previousMethod = previousSf.GetMethod();
                        previousMethodName = previousMethod.ReflectedType.ToString() + "." + previousMethod.Name;
                        break;
                    }
                }
            }
            catch
            {
                return string.Empty;
            }
            return previousMethodName;
        }

        private static string GetLoggerIdentifier()
        {
            try
            {
                // The process id plus a new GUID are hashed and shortened to five characters, so
                // the result is not unique between instances or processes.
                int processId = Process.GetCurrentProcess().Id;
                string loggerId = processId.ToString() + Guid.NewGuid().ToString();
                // Math.Abs throws OverflowException for int.MinValue; the catch below then returns
                // "-----".
                processId = Math.Abs((loggerId).GetHashCode());
                loggerId = processId.ToString();
                // Pads or trims to exactly five characters. For example "123" becomes "**123", and
                // "1234567890" keeps its first three and last two digits to give "12390".
                if (loggerId.Length < 5)
                    loggerId = new string('*', 5 - loggerId.Length) + loggerId;
                else if (loggerId.Length > 5)
                    loggerId = loggerId.Substring(0, 3) + loggerId.Substring(loggerId.Length - 2, 2);
                return loggerId;
            }
            catch
            {
                return new string('-', 5);
            }
        }

        void FlushTimer_Elapsed(object source, ElapsedEventArgs e)
        {
            // Timer ticks flush in batches capped by MaxDequeuedLogPerFlush rather than draining
            // the whole queue.
            this.Flush(false);
        }

        #endregion

        /// <summary>
        /// One queued entry. DateAndTime is taken at construction, and LogStringRepresentation is
        /// filled by Append before the entry is queued or written.
        /// </summary>
        protected class LogInfo
        {
            public LogTypes LogType;
            public string Message;
            public System.DateTime DateAndTime;
            public string LogStringRepresentation;

            public LogInfo(LogTypes LogType, string Message)
            {
                this.LogType = LogType;
                this.Message = Message;
                this.DateAndTime = System.DateTime.Now;
            }
        }

        /// <summary>
        /// The numbers rise with severity from DebugLog at -1 to FatalError at 3, but the filtering
        /// in Append tests each level against its own switch and does not compare these values.
        /// </summary>
        protected enum LogTypes : int
        {
            DebugLog = -1,
            InfoLog = 0,
            WarnLog = 1,
            ErrorLog = 2,
            FatalError = 3
        }

        /// <summary>
        /// Le modalità di eliminazione dei file di log obsoleti.
        /// </summary>
        public enum CleanModalities : int
        {
            /// <summary>
            /// I file di log obsoleti vengono cancellati manualmente, senza alcun automatismo.
            /// </summary>
            Manual = 0,
            /// <summary>
            /// I file di log obsoleti vengono cancellati all'inizializzazione del logger.
            /// </summary>
            OnInitialization = 1,
            /// <summary>
            /// I file di log obsoleti vengono cancellati al dispose del logger.
            /// </summary>
            OnDispose = 2,
            OnTimer = 3
        }

        public enum FileSizeFormats : int
        {
            B = 0,
            Kb = 1,
            Mb = 2,
            Gb = 3
        }

        public enum LogFilePerDateRollingStyles : int
        {
            // Log is split per day
            Daily = 1,
            // Log is split per month
            Monthly = 2,
            // Log is split per year
            Yearly = 3
        }

        /// <summary>
        /// None never archives. Size names carry no date and roll on size. Date rolls when the
        /// formatted date changes. Composite rolls on both.
        /// </summary>
        public enum LogFileRollingStyles : int
        {
            None = 0,
            Size = 1,
            Date = 2,
            Composite = 3
        }
    }
}
