/*
 * Writes log entries directly to a text file named after the current day, so a new file starts
 * when the date changes. GetNew normalizes the name parts once. Each public Append* method builds
 * a message, sometimes prefixed with the calling method's name found by GetPreviousMethodName, and
 * passes it with a LogTypes value to Append. Append formats a tab-separated row and writes it at
 * once. Because writes are synchronous, Flush and Dispose have no work to do. Failures inside
 * Append's try block are retried, then sent to a numbered overflow file, and otherwise swallowed.
 */
using System;
using System.Text;
using System.IO;

using Obretor.Net.Tools.SDK.Core;
using Obretor.Net.Tools.SDK.Core.Utilities;


namespace Obretor.Net.Tools.SDK.Core.Logging
{
public class DailyLoggingService : IGenericLoggingService, IDisposable 
{
	/// <summary>
	/// Entry kinds; Append maps each one to the TYPE column text DEBUG, INFO, ALERT or ERROR.
	/// </summary>
	protected enum LogTypes
	{
	  DebugLog = -1,
	  InfoLog = 0,
	  AlertLog,
	  ErrorLog,
	  
	}

#region Fields

    /// <summary>
    /// Written before each continuation line of a multi-line message, so that line sits under the
    /// MESSAGE column rather than under TIME.
    /// </summary>
    const string EMPTY_ROW_PREFIX =
                                  "            \t     \t";
 
    private bool isDisposed = false;
    /// <summary>
    /// Name parts set once by the constructor; the day's file name is rebuilt from them on every
    /// access.
    /// </summary>
    private string _LogDirPath = string.Empty;
    private string _FilePrefix = string.Empty;
    private string _FileSuffix = string.Empty;
    private string _Extension = string.Empty;

#endregion Fields 



#region Constructors

    /// <summary>
    /// Instances from outside derived classes are made here, since the constructor is protected.
    /// </summary>
    public static DailyLoggingService GetNew(
											  string LogDirPath
											, string FilePrefix
											, string FileSuffix
											, string Extension)
    {
    	
    	return new DailyLoggingService(LogDirPath, FilePrefix, FileSuffix, Extension);
    }

    /// <summary>
    /// The suffix loses trailing whitespace and then trailing dots, and the extension is trimmed
    /// and given a leading dot if it lacks one. For example, suffix "_svc. " and extension " txt"
    /// become "_svc" and ".txt", so no dot is doubled in the file name.
    /// </summary>
    protected DailyLoggingService(string LogDirPath, string FilePrefix, string FileSuffix, string Extension){
    	_LogDirPath = LogDirPath;
    	_FilePrefix = FilePrefix;
    	_FileSuffix = FileSuffix.TrimEnd();
    	if (_FileSuffix.EndsWith(".")) _FileSuffix = _FileSuffix.TrimEnd('.');
    	_Extension = Extension.Trim();
    	if (!_Extension.StartsWith(".")) {
    		_Extension = String.Format(".{0}", _Extension);
    	}
    }

#endregion Constructors


#region Properies

	/// <summary>
	/// Recomputed from the clock on every read, so the path moves to the next day's file at
	/// midnight without any reset.
	/// </summary>
	public string CurrentLogFilePath
    {
        get { return PathsUtils.CombineWinPath(_LogDirPath, CurrentLogFileName); }
    }

    
    private string CurrentLogFileName
    {
    	// With prefix "app_", suffix "_svc" and extension ".log", the name has the form
    	// app_yyyyMMdd_svc.log.
    	get { return String.Format("{0}{1}{2}{3}", _FilePrefix, DateTime.Now.ToString("yyyyMMdd"), _FileSuffix, this._Extension); }
    }

    public string Extension
    {
    	get { return _Extension; }
    }

#endregion Properties 

#region Support Methods

#region Log Methods

    /// <summary>
    /// Has an empty body, so debug text passed here is never written, including text that arrives
    /// through AppendFormatDebug.
    /// </summary>
    public virtual void AppendDebug(string msg)
    {
        // Do not log debug messages by the operating DailyLogger.
    }

    /// <summary>
    /// Unlike the single-argument overload, this one writes a DEBUG row. With logMethodName true,
    /// the caller's Type.Method in brackets comes first, and the message follows after a newline;
    /// Append turns that second part into an indented continuation line.
    /// </summary>
    public virtual void AppendDebug(string msg, bool logMethodName)
    {
        string newMsg;
        if (logMethodName)
        {
            newMsg = string.Format("[{0}]\n{1}"
                                        , GetPreviousMethodName(System.Reflection.MethodBase.GetCurrentMethod())
                                        , msg);
        }
        else
        {
            newMsg = msg;
        }

        Append(LogTypes.DebugLog, newMsg);
    }

    /// <summary>
    /// Same layout as the overload above, but the bracketed name comes from the caller instead of
    /// from the stack.
    /// </summary>
    private void AppendDebug(string methodName, string msg)
    {
        string newMsg = string.Format("[{0}]\n{1}", methodName, msg);
        Append(LogTypes.DebugLog, newMsg);
    }


    public virtual void AppendInfo(string msg){
        Append(LogTypes.InfoLog, msg);
    }

    public virtual void AppendAlert(string msg)
    {
        Append(LogTypes.AlertLog, msg);
    }

    /// <summary>
    /// Appends the name of the calling method to the log message being appended.
    /// </summary>
    /// <param name="msg">The log message to append.</param>
    public virtual void AppendError(string msg)
    {
        // GetCurrentMethod identifies this overload, so GetPreviousMethodName returns the method
        // one frame above it. When this is reached through AppendFatal or AppendFormatError, that
        // frame is the wrapper in this class.
        string newErrMsg = string.Format("[{0}]\n{1}"
                                        , GetPreviousMethodName(System.Reflection.MethodBase.GetCurrentMethod())
                                        , msg);  
        Append(LogTypes.ErrorLog, newErrMsg);
    }

    /// <summary>
    /// Appends the name of the calling method and the received exception to the log message being appended.
    /// </summary>
    /// <param name="ex">The exception associated with the error, if any.</param>
    public virtual void AppendError(Exception ex)
    {
        // A null exception logs nothing, whereas AppendError(string, Exception) still logs the
        // message.
        if (ex == null)
            return;
        string prevMethodName = GetPreviousMethodName(System.Reflection.MethodBase.GetCurrentMethod());

        StringBuilder msgBuilder = new StringBuilder();
        msgBuilder.AppendFormat("[{0}]\n{1}", prevMethodName, ex.Message);
        msgBuilder.AppendLine(ex.ToString());

        Append(LogTypes.ErrorLog, msgBuilder.ToString());
    }


    /// <summary>
    /// Appends the name of the calling method and the received exception to the log message being appended.
    /// </summary>
    /// <param name="msg">The log message to append.</param>
    /// <param name="ex">The exception associated with the error, if any.</param>
    public virtual void AppendError(string msg, Exception ex)
    {
        // The caller name is read before the null check, so both branches carry it.
        string prevMethodName = GetPreviousMethodName(System.Reflection.MethodBase.GetCurrentMethod());
        if (ex == null)
        {
            Append(LogTypes.ErrorLog, string.Format("[{0}]\n{1}", prevMethodName, msg));
            return;
        }

        StringBuilder msgBuilder = new StringBuilder();
        msgBuilder.AppendFormat("[{0}]\n{1}\n{2}", prevMethodName, msg, ex.Message);
        msgBuilder.AppendLine(ex.ToString());

        Append(LogTypes.ErrorLog, msgBuilder.ToString());
    }

    /// <summary>
    /// Appends a log to entry to the file synchronously.
    /// </summary>
    protected virtual void Append(LogTypes logType, string msg)
    {
        // Null or empty messages are dropped before any file or directory access.
        if (String.IsNullOrEmpty(msg)) return;
 
        // Taken once, so every part of this row uses the same instant.
        DateTime logDateAndTime = DateTime.Now;
        StringBuilder logOnFileBuilder = new StringBuilder();

        string targetFilePath= this.CurrentLogFilePath;

        try
        {
            // Recreates the directory if it was removed while the logger is in use.
            if (!Directory.Exists(_LogDirPath)) Directory.CreateDirectory(_LogDirPath);

            // A file that does not exist yet gets a two-line header and a blank line before its
            // first row; this is how each new day's file receives its header.
            if (!File.Exists(targetFilePath))
            {
                logOnFileBuilder.AppendFormat(
                          "{{Log of day: {0}}}"
                          , DateTime.Now.ToString("yyyy-MM-dd"))
                          .AppendLine();
                logOnFileBuilder.AppendFormat(
                           "{{[TIME]\t[TYPE]\t[MESSAGE]}}"
                           , logDateAndTime.ToString("HH:mm:ss.fff"))
                            .AppendLine();
                logOnFileBuilder.AppendLine();
            }

            // Row layout is HH:mm:ss.fff, tab, type, tab, message. The backslashes make the colons
            // and dot literal rather than culture-dependent separators.
            logOnFileBuilder.AppendFormat("{0}\t", logDateAndTime.ToString("HH\\:mm\\:ss\\.fff"));

            switch (logType)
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
		    msg = msg.Replace("\t", string.Empty);
		
		    // In case of multiline messages, the first row has to be added AFTER the date time parameters of the one line message.
		    if (msg.Contains("\n"))
		    {
		        // Tabs were stripped just above so message text cannot shift the columns. For
		        // example, "a\nb\nc" puts a on the row, then b and c each on their own line behind
		        // EMPTY_ROW_PREFIX.
		        string[] splittedLogLine = msg.Split(new char[] { '\n' });
		
		        logOnFileBuilder.AppendLine(splittedLogLine[0]);
		
		        for (Int32 i = 1; i <= splittedLogLine.GetUpperBound(0); i++)
		        {
		            logOnFileBuilder.Append(EMPTY_ROW_PREFIX).AppendLine(splittedLogLine[i]);
		        }
		    }
		    else
		    {
		        logOnFileBuilder.AppendLine(msg);
		    }
		
			// Up to three attempts, run back to back with no pause. Only IOException (for example,
			// the file being locked elsewhere) causes a retry; any other exception goes to the
			// outer catch.
			bool Succeded = false;
			int Trial = 1;
			while (!Succeded && (Trial<= 3) )
			{
				try {
					File.AppendAllText(CurrentLogFilePath, logOnFileBuilder.ToString());
					Succeded = true;
				}
				catch (IOException) {
					Trial = Trial + 1;
				}
			}
			
			// After three failures, the row goes to the first of prefix+yyyyMMdd+suffix+"~1" up to
			// "~100" (extension after the number) that does not exist yet. If all 100 exist,
			// nothing is written.
			if (!Succeded) {
				// Finding the next free empty, right, appending.
				for (int FileSeq = 1; FileSeq <= 100; FileSeq++ )
                {
                    string FileName = String.Format(
                            "{0}{1}{2}~{3}{4}"
                            , _FilePrefix
                            , DateTime.Now.ToString("yyyyMMdd")
                            , _FileSuffix
                            , FileSeq.ToString()
                            , _Extension);
                    string FilePath = PathsUtils.CombineWinPath(_LogDirPath, FileName);
                    if (!File.Exists(FilePath))
                    {
                        File.AppendAllText(FilePath, logOnFileBuilder.ToString());
                        break;
                    }
				}
			}
        }
        catch
        {
        }
    }

#endregion Log Methods

#region Flusher

    /// <summary>
    /// Does nothing, because Append writes synchronously and nothing is ever held back.
    /// </summary>
    public virtual void Flush(bool flushAll){
    	return;
    }

#endregion Flusher

#region Utilities Methods

    /// <summary>
    /// Retrieves the name of the method which has called the current one in the common logger class.
    /// </summary>
    /// <param name="currentMethod">Metodo che ha chiamato GetPreviousMethodName</param>
    private static string GetPreviousMethodName(System.Reflection.MethodBase currentMethod){
        
        // Walks the current stack from the innermost frame outward, finds the frame running
        // currentMethod, and returns the method in the next frame out as its ReflectedType name
        // plus "." plus the method name. If no frame matches, or the walk throws, the empty string
        // is returned.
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
                    prevMethodName = prevMethod.ReflectedType.ToString() + "." + prevMethod.Name;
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

#endregion Utilities Methods

#endregion Support Methods

#region IDispose Implementation

    // Public implementation of Dispose pattern callable by consumers.
    public void Dispose()
    {
        // Only sets the flag; each write opens and closes the file itself, so no handle stays open
        // between calls.
        if (this.isDisposed) return;
        isDisposed = true;
    }

#endregion IDispose Implementation

#region IGenericLoggingService Members
	
	/// <summary>
	/// Fatal entries are written as ERROR rows. The recorded caller is this AppendFatal method,
	/// since it is the frame directly above AppendError.
	/// </summary>
	public void AppendFatal(string msg)
    {
        AppendError(msg);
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

#region IGenericLoggingService Members

    
    /// <summary>
    /// Formats with string.Format and forwards to the single-argument AppendDebug, which writes
    /// nothing.
    /// </summary>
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
    /// Written as an ERROR row, just like AppendFormatError.
    /// </summary>
    public void AppendFormatFatal(string msg, params string[] paramsList)
    {
        AppendError(string.Format(msg, paramsList));
    }

#endregion IGenericLoggingService Members 

}
}
