/// Standard Using Clauses
using System;
using System.Collections.Generic;
using System.Timers;
using System.Text;
using System.Threading;
using System.IO;


/// Project-specific using clauses
using Obretor.Net.Tools.SDK.Core;
using Obretor.Net.Tools.SDK.Core.Utilities;


namespace Obretor.Net.Tools.SDK.Core.Logging
{
public class SingleFileLoggingService : IGenericLoggingService, IDisposable 
{

#region Defs

        /// <summary>
        /// DebugLog and InfoLog are filtered by verbosity in AppendLogOnFile; AlertLog and ErrorLog
        /// always reach the file.
        /// </summary>
        protected enum LogTypes
        {
            DebugLog = -1,
            InfoLog = 0,
            AlertLog,
            ErrorLog,
            
        }

        /// <summary>
        /// One queued entry. DateAndTime is captured when the entry is created, while
        /// AppendLogOnFile stamps the row with the time it is written. Message is rewritten in
        /// place when tabs are stripped.
        /// </summary>
        protected class LogInfo
        {
            public LogTypes LogType;
            public string Message;
            public DateTime DateAndTime;

            public LogInfo(LogTypes LogType, string Message)
            {
                this.LogType = LogType;
                this.Message = Message;
                this.DateAndTime = DateTime.Now;
            }
        }

        public enum CleanModalities
        {
            Manual
        }

        /// <summary>
        /// Compared with &lt; in AppendLogOnFile: High writes every type, Normal drops DEBUG, and
        /// Low drops DEBUG and INFO.
        /// </summary>
        public enum LogVerbosityLevels
        {
            Low = -1,
            Normal = 0,
            High = 1
        }

        /// <summary>
        /// Units for CleanOnFileSizeReached; GetFileSizeInBytes converts them in powers of 1024.
        /// </summary>
        public enum FileSizeFormats
        {
            B=0,
            Kb,
            Mb,
            Gb
        }
#endregion Defs

#region Fields

        protected bool isDisposed = false;
        /// <summary>
        /// Entries waiting for Flush. Every Enqueue and Dequeue happens under a lock on this queue,
        /// and the same lock guards the check-and-set of flushInProgress.
        /// </summary>
        protected Queue<LogInfo> pendingLogs = new Queue<LogInfo>();
        protected SingleFileLoggingServiceSettings settings;
        /// <summary>
        /// Set while a Flush is draining, so an overlapping timer tick returns at once instead of
        /// writing in parallel; Dispose polls it before its final flush.
        /// </summary>
        protected bool flushInProgress = false;
        /// <summary>
        /// Interval is settings.LogsQueueExpiration milliseconds; the Elapsed handler is attached
        /// and the timer started only when AutoFlush is on.
        /// </summary>
        protected System.Timers.Timer FlushTimer;
        /// <summary>
        /// Fixed at construction, so one file is used for the whole life of the instance.
        /// </summary>
        protected string _CurrentLogFilePath;
        /// <summary>
        /// Five-character tag written at the start of every row, so rows from different instances
        /// sharing a file can be told apart.
        /// </summary>
        protected string _LoggerIdentifier;
        
#endregion Fields 

#region Constructors

        /// <summary>
        /// Builds settings from the three values. The overloads differ only in whether a verbosity
        /// is set or the caller supplies complete settings.
        /// </summary>
        public static SingleFileLoggingService GetNew(
                                  string LogDirPath
                                , string FileName
                                , string Extension)
        {
            SingleFileLoggingServiceSettings newSettings =
                new SingleFileLoggingServiceSettings(LogDirPath, FileName, Extension);
            return new SingleFileLoggingService(newSettings);
        }

        public static SingleFileLoggingService GetNew(
                                    string LogDirPath
                                    , string FileName
                                    , string Extension
                                    , LogVerbosityLevels LogVerbosityLevel)
        {
            SingleFileLoggingServiceSettings newSettings =
                new SingleFileLoggingServiceSettings(LogDirPath, FileName, Extension);
            newSettings.LogVerbosityLevel = LogVerbosityLevel;

            return new SingleFileLoggingService(newSettings);
        }

        public static SingleFileLoggingService GetNew(SingleFileLoggingServiceSettings settings)
        {
            return new SingleFileLoggingService(settings);
        }

        /// <summary>
        /// Throws ArgumentException on null settings. The file path joins FileName and Extension
        /// with nothing between them. Without AutoFlush the timer is created but never started, so
        /// queued entries are written only by Flush, by turning DoNotUseQueue on, or by Dispose.
        /// </summary>
        protected SingleFileLoggingService(SingleFileLoggingServiceSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentException("The parameter settings cannot be null");
            }
            this.settings = settings;
            this._LoggerIdentifier = GetLoggerIdentifier();
            this._CurrentLogFilePath = PathsUtils.CombineWinPath(
                                            settings.LogDirPath,
                                            String.Format("{0}{1}", settings.FileName, settings.Extension));
            FlushTimer = new System.Timers.Timer(this.settings.LogsQueueExpiration);

            if (this.settings.AutoFlush)
            {
                FlushTimer.Elapsed += new ElapsedEventHandler(FlushTimer_Elapsed);
                FlushTimer.Start();
            }

            // A failure to create the directory is ignored here; AppendLogOnFile tries again
            // before each write.
            try
            {
                if (!settings.LogDirPath.IsEmpty() && !Directory.Exists(settings.LogDirPath))
                    Directory.CreateDirectory(settings.LogDirPath);
            }
            catch { }
        }
        
#endregion Constructors

#region Properies

        public string LoggerIdentifier
        {
            get { return _LoggerIdentifier; } 
        }

        /// <summary>
        /// Writes into the settings object. Because filtering happens at write time, a change also
        /// applies to entries already queued.
        /// </summary>
        public LogVerbosityLevels LogVerbosityLevel 
        {
            get { return settings.LogVerbosityLevel; }
            set { settings.LogVerbosityLevel = value; }
        }

        /// <summary>
        /// Upper bound on how many entries Flush(false), as called by the timer, writes in one
        /// call.
        /// </summary>
        public int MaxDequeuedLogPerFlush
        {
            get { return settings.MaxDequeuedLogPerFlush; }
        }

        public int PendingLogs
        {
            get { return pendingLogs.Count; }
        }

        public bool AutoFlush
        {
            get { return settings.AutoFlush; }
        }

        /// <summary>
        /// Set it to true to not queue pending logs and write online. 
        /// Remember that the queue will be anyway flushed, if the property
        /// is switched from false to true.
        /// </summary>
        public bool DoNotUseQueue
        {
            get { return settings.DoNotUseQueue; }
            set { 
                // Draining the queue before switching keeps queued entries ahead of the ones
                // written directly from then on. Switching off needs no flush.
                if (!settings.DoNotUseQueue && value)
                {
                    Flush(true);
                }
                settings.DoNotUseQueue = value; 
            }
        }

        /// <summary>
        /// Retrieves infos about the file used as "current" log file.
        /// </summary>
        public string CurrentLogFilePath
        {
            get { return _CurrentLogFilePath; }
        }
#endregion Properties 

#region Support Methods

#region Log Methods

        /// <summary>
        /// Debug entries are queued like the others; whether they are written depends on
        /// LogVerbosityLevel at flush time.
        /// </summary>
        public virtual void AppendDebug(string msg)
        {
            Append(new LogInfo(LogTypes.DebugLog, msg));
        }

        public virtual void AppendDebug(string msg, bool logMethodName)
        {
           string newMsg;
            if (logMethodName){
                 // The \r\n separates the bracketed caller name from the message; AppendLogOnFile
                 // trims the \r from continuation lines when it splits them.
                 newMsg = string.Format("[{0}]\r\n{1}"
                                            , GetPreviousMethodName(System.Reflection.MethodBase.GetCurrentMethod())
                                            , msg);
            }
            else
            {
                newMsg = msg;
            }

            Append(new LogInfo(LogTypes.DebugLog, newMsg));
        }

        private void AppendDebug(string methodName, string msg)
        {
            string newMsg = string.Format("[{0}]\r\n{1}", methodName, msg);
            Append(new LogInfo(LogTypes.DebugLog, newMsg));
        }

        public virtual void AppendInfo(string msg)
        {
            Append(new LogInfo(LogTypes.InfoLog, msg));
        }

        public virtual void AppendAlert(string msg)
        {
            Append(new LogInfo(LogTypes.AlertLog, msg));
        }

        /// <summary>
        /// Appends the name of the calling method to the log message being appended.
        /// </summary>
        /// <param name="msg">The log message to append.</param>
        public virtual void AppendError(string msg)
        {
            string newErrMsg = string.Format("[{0}]\r\n{1}"
                                            , GetPreviousMethodName(System.Reflection.MethodBase.GetCurrentMethod())
                                            , msg);  
            Append(new LogInfo(LogTypes.ErrorLog, newErrMsg));
        }

        /// <summary>
        /// Appends the name of the calling method and the received exception to the log message being appended.
        /// </summary>
        /// <param name="ex">The exception associated with the error, if any.</param>
        public virtual void AppendError(Exception ex)
        {
            // A null exception queues nothing, whereas AppendError(string, Exception) still logs
            // the message.
            if (ex == null)
                return;

            // GetPreviousMethodName matches this overload's MethodBase and returns the frame above
            // it. Through AppendFatal or AppendFormatError, that frame is the wrapper in this
            // class.
            string methodName = GetPreviousMethodName(System.Reflection.MethodBase.GetCurrentMethod());

            StringBuilder msgBuilder = new StringBuilder();
            msgBuilder.AppendFormat("[{0}]\r\n{1}", methodName, ex.Message).AppendLine();
            msgBuilder.AppendLine(ex.ToString());
            
            Append(new LogInfo(LogTypes.ErrorLog, msgBuilder.ToString()));

        }


        /// <summary>
        /// Appends the name of the calling method and the received exception to the log message being appended.
        /// </summary>
        /// <param name="msg">The log message to append.</param>
        /// <param name="ex">The exception associated with the error, if any.</param>
        public virtual void AppendError(string msg, Exception ex)
        {
            string methodName = GetPreviousMethodName(System.Reflection.MethodBase.GetCurrentMethod());
            if (ex == null)
            {
                Append(new LogInfo(LogTypes.ErrorLog, string.Format("[{0}]\r\n{1}", methodName, msg)));
                return;
            }

            StringBuilder msgBuilder = new StringBuilder();
            msgBuilder.AppendFormat("[{0}]\r\n{1}\r\n{2}", methodName, msg, ex.Message).AppendLine();
            msgBuilder.AppendLine(ex.ToString());

            Append(new LogInfo(LogTypes.ErrorLog, msgBuilder.ToString()));
        }

        /// <summary>
        /// Appends a log entry, writing it to the file at once or queuing it.
        /// </summary>
        protected virtual void Append(LogInfo log)
        {
            // Null entries are ignored. With DoNotUseQueue, the write runs on the calling thread
            // and its exceptions reach the caller.
            if (log == null) return;

            if (settings.DoNotUseQueue)
            {
                AppendLogOnFile(log);
                return;
            }

            /// Else queues it and waits for dedicated timer to remove it and
            /// write on file.
            lock (pendingLogs)
            {
                // Queued entries are written later by Flush, called from the timer or explicitly.
                pendingLogs.Enqueue(log);
            }
        }
#endregion Log Methods

#region Flusher

        /// <summary>
        /// Writes a log to file.
        /// </summary>
        protected virtual void AppendLogOnFile(LogInfo log)
        {
            // Empty messages are dropped only here at write time, so they still take a queue slot
            // until flushed.
            if (log == null || string.IsNullOrEmpty(log.Message)) return;

            // Worked case: at Normal (0), a DEBUG entry is skipped because 0 < High (1), while
            // INFO passes because 0 is not < Normal.
            if (log.LogType == LogTypes.DebugLog && settings.LogVerbosityLevel < LogVerbosityLevels.High)
                return;

            if (log.LogType == LogTypes.InfoLog && settings.LogVerbosityLevel < LogVerbosityLevels.Normal)
                return;
 
            DateTime logDateAndTime = DateTime.Now;
            StringBuilder logOnFileBuilder = new StringBuilder();

            // Wide enough to pass the LID, DATE, TIME and TYPE columns, so continuation lines line
            // up under MESSAGE.
            const string EMPTY_ROW_PREFIX =
                                      "     \t          \t            \t     \t";

            string targetFilePath= CurrentLogFilePath;

            try
            {
                if (!Directory.Exists(settings.LogDirPath)) Directory.CreateDirectory(settings.LogDirPath);

                // The header is written only when the file does not exist, that is, on the first
                // write or after CleanOnFileSizeReached has deleted it.
                if (!File.Exists(targetFilePath))
                {
                    logOnFileBuilder.AppendFormat("{{[LID]\t[DATE]\t[TIME]\t[TYPE]\t[MESSAGE]}}").AppendLine();
                    logOnFileBuilder.AppendLine();
                }

                // Row layout is LID, yyyy-MM-dd, HH:mm:ss.fff, type and message, each of the first
                // four followed by a tab. The escaped separators keep the output independent of
                // culture.
                logOnFileBuilder.AppendFormat("{0}\t", this._LoggerIdentifier);
                logOnFileBuilder.AppendFormat("{0}\t", logDateAndTime.ToString("yyyy\\-MM\\-dd"));
                
                logOnFileBuilder.AppendFormat("{0}\t", logDateAndTime.ToString("HH\\:mm\\:ss\\.fff"));

                switch (log.LogType)
                {
                    case LogTypes.DebugLog:
                        logOnFileBuilder.Append("DEBUG\t");
                        break;
                    case LogTypes.InfoLog:
                        logOnFileBuilder.Append("INFO\t");
                        break;
                    case LogTypes.AlertLog:
                        logOnFileBuilder.Append("ALERT\t");
                        break;
                    case LogTypes.ErrorLog:
                        logOnFileBuilder.Append("ERROR\t");
                        break;

                }

                
                //Cut all \t present
                log.Message = log.Message.Replace("\t", string.Empty);
                
                // In case of multiline messages, the first row has to be added AFTER the date time parameters of the one line message.
                if (log.Message.Contains("\n"))
                {
                    // Every piece after the first goes on its own line behind EMPTY_ROW_PREFIX
                    // with its '\r' trimmed. For example, "a\nb" gives a on the row and a second
                    // line made of the prefix plus b.
                    string[] splittedLogLine = log.Message.Split(new char[] { '\n' });

                    logOnFileBuilder.AppendLine(splittedLogLine[0]);

                    for (Int32 i = 1; i <= splittedLogLine.GetUpperBound(0); i++)
                    {
                        // Trim \r from the ends of each line
                        var currentLine = splittedLogLine[i].Trim("\r", StringComparison.CurrentCulture);
                        logOnFileBuilder.Append(EMPTY_ROW_PREFIX).AppendLine(currentLine);
                    }
                }
                else
                {
                    logOnFileBuilder.AppendLine(log.Message);
                }

                bool Succeded = false;
                int Trial = 1;
                // Three attempts, 50 ms apart. AppendText reports failure instead of throwing, so
                // a file held by another writer is simply retried.
                while (!Succeded && Trial <= 3)
                {
                    if (AppendText(CurrentLogFilePath, logOnFileBuilder.ToString()))
                    {
                        Succeded = true;
                    }
                    else
                    {
                        Trial++;
                        Thread.Sleep(50);
                    }
                }

                // Falls back to FileName~1 up to FileName~100 (Extension after the number) and
                // uses the first one AppendText can write to, whether or not it already exists.
                // CleanOnFileSizeReached counts these files in its total.
                if (!Succeded)
                {
                    // Appending to the first overflow file that can be written.
                    for (int FileSeq = 1; FileSeq <= 100; FileSeq++ )
                    {
                        string FileName = string.Format(
                                "{0}~{1}{2}"
                                , settings.FileName
                                , FileSeq.ToString()
                                , settings.Extension);
                        string FilePath = PathsUtils.CombineWinPath(settings.LogDirPath, FileName);
                        if (AppendText(FilePath, logOnFileBuilder.ToString()))
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception whose message carries the
                // original's ToString. Callers of Flush, or of Append in direct mode, therefore
                // see it.
                throw new Exception("Error: " + ex.ToString());
            }
        }

        /// <summary>
        /// Cleans the appending log file, when it has size greater or equal to passed size.
        /// </summary>
        /// <param name="maxFileSize">The file size used as limit to set off cleaning of the log file.</param>
        public virtual bool CleanOnFileSizeReached(long maxFileSize, FileSizeFormats FileSizeFormat)
        {
            // Adds up the length of the current file and of every FileName~*Extension overflow
            // file, and deletes them once the total reaches the limit. Example: 1 Mb is 1048576
            // bytes, and a 900000-byte file plus a 200000-byte ~1 file total 1100000, which meets
            // it. Returns false if anything throws, otherwise true, whether or not files were
            // deleted.
            try
            {
                List<FileInfo> filesToDelete = new List<FileInfo>();

                long maxSize = GetFileSizeInBytes(maxFileSize, FileSizeFormat);
                long currentSize = 0;

                FileInfo currentLogFileInfo = new FileInfo(CurrentLogFilePath);
                if (currentLogFileInfo.Exists)
                {
                    filesToDelete.Add(currentLogFileInfo);
                }
                currentSize += currentLogFileInfo.Length;

                DirectoryInfo currentLogDirInfo = new DirectoryInfo(settings.LogDirPath);
                if (currentLogDirInfo.Exists)
                {
                    // The pattern matches the overflow names built in AppendLogOnFile, for example
                    // app~1.log and app~12.log for FileName "app" and Extension ".log".
                    foreach (FileInfo fileInfo in currentLogDirInfo.GetFiles(
                                                                    string.Format("{0}~*{1}"
                                                                     , settings.FileName
                                                                     , settings.Extension)
                                                                , SearchOption.TopDirectoryOnly))
                    {
                        filesToDelete.Add(fileInfo);
                        currentSize += fileInfo.Length;
                    }
                }

                // Comparing..
                if (currentSize >= maxSize)
                {
                    foreach (FileInfo fileInfo in filesToDelete)
                    {
                        fileInfo.Refresh();
                        if (currentLogFileInfo.Exists)
                        {
                            fileInfo.Delete();
                        }
                    }
                }
                return true;    // done so
            }catch{
                return false;
            }
        }

        private long GetFileSizeInBytes(long FileSize, FileSizeFormats FileSizeFormat)
        {
            // Zero or negative sizes become 0, so any total meets the limit.
            if (FileSize <= 0)
                return 0;
            long Result;

            switch (FileSizeFormat)
            {
                case FileSizeFormats.B:
                    Result = FileSize;
                    break;

                case FileSizeFormats.Kb:
                    Result = FileSize * 1024;
                    break;

                case FileSizeFormats.Mb:
                    // Math.Pow returns a double that is cast back to long; 3 Mb gives 3 * 1048576
                    // = 3145728 bytes.
                    Result = FileSize * (long)Math.Pow(1024, 2);
                    break;

                case FileSizeFormats.Gb:
                    Result = FileSize * (long)Math.Pow(1024, 3);
                    break;

                default:
                    throw new Exception("Unsupported file size format");
            }

            return Result;
        }

        /// <summary>
        /// Real write instructions here.
        /// </summary>
        private bool AppendText(string filePath, string msg)
        {
            // Opens or creates the file and appends at its end, letting other processes only read
            // while it is open. Any exception, such as a sharing violation, returns false, so
            // callers retry or fall back instead of catching.
            try
            {
                // Writing..
                using (FileStream fs = new FileStream(filePath, FileMode.OpenOrCreate,
                    FileAccess.ReadWrite, FileShare.Read))
                {
                    // Moving to the end makes OpenOrCreate behave as an append.
                    fs.Seek(0, SeekOrigin.End);
                    StreamWriter logFileWriter = new StreamWriter(fs, Encoding.UTF8);
                    logFileWriter.Write(msg);
                    logFileWriter.Flush();
                }
                return true;
            }catch(Exception){
                return false;
            }
        }

        /// <summary>
        /// Writes all pending logs to file.
        /// </summary>
        public void Flush( bool FlushAll)
        {
            // Checking and setting the flag under the queue lock stops two callers from both
            // starting to drain. An empty queue returns without touching the flag.
            lock (pendingLogs)
            {
                if (this.flushInProgress || pendingLogs.Count == 0) return;
                this.flushInProgress = true;
            }

            try
            {
                int flushed = 0;

                // With FlushAll false, at most MaxDequeuedLogPerFlush entries are written per
                // call; 250 pending with a limit of 100 take three timer ticks (100, 100, 50).
                // Each Dequeue takes the lock on its own, so Append can keep enqueuing between
                // writes.
                while (pendingLogs.Count > 0 && (FlushAll || flushed < this.MaxDequeuedLogPerFlush))
                {
                    LogInfo log;
                    lock (pendingLogs) log = pendingLogs.Dequeue();
                    AppendLogOnFile(log);
                    flushed = flushed + 1;
                }
                return;
            }
            finally
            {
                // Cleared even when AppendLogOnFile throws, so later flushes are not blocked;
                // entries not yet dequeued stay in the queue.
                this.flushInProgress = false;
            }
        }
#endregion Flusher

#region Utilities Methods

        /// <summary>
        /// Retrieves the name of the method which has called the current one in the common logger class.
        /// </summary>
        /// <param name="currentMethod">Metodo che ha chiamato GetPreviousMethodName</param>
        private static string GetPreviousMethodName(System.Reflection.MethodBase currentMethod)
        {
            // Finds the frame running currentMethod and returns the next frame out as
            // "ReflectedType.Name"; returns the empty string when nothing matches or the stack
            // walk throws.
            string prevMethodName = string.Empty;

            try
            {
                System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace(true);

                for (int i = 0; i <= stackTrace.FrameCount - 1; i++)
                {
                    System.Diagnostics.StackFrame stackFrame = stackTrace.GetFrame(i);
                    System.Reflection.MethodBase nextMethod = stackFrame.GetMethod();

                    if (System.Object.ReferenceEquals(nextMethod, currentMethod))
                    {
                        if (i + 1 > stackTrace.FrameCount)
                            break;

                        System.Diagnostics.StackFrame prevFrame = stackTrace.GetFrame(i + 1);
                        System.Reflection.MethodBase prevMethod = prevFrame.GetMethod();
                        prevMethodName =
                            prevMethod.ReflectedType.ToString() + "." + prevMethod.Name;
                        break;
                    }
                }
            }
            catch
            {
                return string.Empty;
            }

            return prevMethodName;
        }

        /// <summary>
        /// Hashes the process id joined with a new Guid, so each instance gets its own tag even
        /// within one process. Longer values keep the first three and last two digits (1234567890
        /// gives 12390), and shorter ones are left-padded with '*' (742 gives **742). Any
        /// exception, such as Math.Abs overflowing on int.MinValue, yields five dashes.
        /// </summary>
        private static string GetLoggerIdentifier()
        {
            try
            {
                int currentProcessId = System.Diagnostics.Process.GetCurrentProcess().Id;
                int hashIdent = System.Math.Abs((currentProcessId.ToString() + Guid.NewGuid().ToString()).GetHashCode());
                string Result = hashIdent.ToString();
                if (Result.Length < 5)
                {
                    Result = new string('*', 5 - Result.Length) + Result;
                }
                else if (Result.Length > 5)
                {
                    Result = Result.Substring(0, 3) + Result.Substring(Result.Length - 2, 2);
                }
                return Result;
            }catch
            {
                return new string('-', 5);
            }
        }
#endregion Utilities Methods

#region Events

        /// <summary>
        /// Drains at most MaxDequeuedLogPerFlush entries per tick, on a timer thread rather than
        /// the logging caller's thread.
        /// </summary>
        void FlushTimer_Elapsed(object source, ElapsedEventArgs e)
        {
            Flush(false);
        }

#endregion Events

        // Public implementation of Dispose pattern callable by consumers.
        public void Dispose()
        {
            // Stops the timer, waits in 250 ms steps for a running flush to end, writes everything
            // still queued, then drops the queue. Stopping the timer first keeps a new tick from
            // starting a partial flush that would make Flush(true) return without writing.
            if (this.isDisposed) return;

            FlushTimer.Stop();
            while (this.flushInProgress)
            {
                Thread.Sleep(250);
            }
            // log the rest
            Flush(true);
            pendingLogs = null;

            isDisposed = true;
        }

#endregion Support Methods

#region IGenericLoggingService Members


        public void AppendFormatDebug(string msg, params string[] paramsList)
        {
            AppendDebug(string.Format(msg, paramsList));
        }

        public void AppendFormatInfo(string msg, params string[] paramsList)
        {
            AppendInfo(string.Format(msg, paramsList));
        }

        public void AppendFormatAlert(string msg, params string[] paramsList)
        {
            AppendAlert(string.Format(msg, paramsList));
        }

        public void AppendFormatError(string msg, params string[] paramsList)
        {
            AppendError(string.Format(msg, paramsList));
        }

        /// <summary>
        /// Fatal entries are queued as ERROR; the recorded caller is this method.
        /// </summary>
        public void AppendFatal(string msg)
        {
            AppendError(msg);
        }

        public void AppendFormatFatal(string msg, params string[] paramsList)
        {
            AppendError(string.Format(msg, paramsList));
        }

        public void AppendFatal(Exception ex)
        {
            AppendError(ex);
        }

        public void AppendFatal(string msg, Exception ex)
        {
            AppendError(msg, ex);
        }

#endregion IGenericLoggingService Members




    }
}
