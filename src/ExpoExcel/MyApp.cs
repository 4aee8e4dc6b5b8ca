using System;
using System.Security.Cryptography.X509Certificates;
using System.Diagnostics;
using System.Data.SqlTypes;
using System.IO;
using System.Resources;
using Braranex.SDK;
using Braranex.SDK.Logging;
using Braranex.SDK.CommonsUtils;
using Braranex.SDK.WinForms.Dialogs;
using Microsoft.VisualBasic;

namespace ExpoExcel
{
    internal abstract class MyApp
    {
        #region [ --------- CONSTANTS --------- ]
        public const string APPLICATION_TITLE = "Expo Excel";
        #endregion

        #region [ --------- PRIVATE VARS --------- ]
        private static AppSettings _Settings;

        //Dialogs temporarily stored here
        private static AppProgressDialog _ProgressDialog;
        private static readonly object _ProgressDialogLock = new object();

        // Variable that indicates that app initialization ends correctly
        private static bool _Initialized = false;

        // Application directory paths
        private static string _ObretorTempDirPath = "";
        private static string _LogsDirPath = "";

        // Application exe file working directory
        private static string _AppWorkingDirectoryPath = null;

        // Application full title and version
        private static string _FullAppTitle = null;

        private static Braranex.SDK.Logging.ILoggingService _Logs = new Braranex.SDK.Logging.NullLoggingService();
        #endregion

        #region [ --------- CONSTRUCTORS --------- ]
        protected MyApp()
        {

        }
        #endregion

        #region [ --------- PUBLIC PROPERTIES --------- ]

        /// <summary>
        /// Full application title and version
        /// </summary>
        public static string FullAppTitle
        {
            get
            {
                if (string.IsNullOrEmpty(_FullAppTitle))
                {
                    _FullAppTitle = string.Format("{0} v.{1} (T{2})", APPLICATION_TITLE, My.MyProject.Application.Info.Version.ToString(), global::Braranex.SDK.ObretorUtils.App.GetObretorTerminalFormatVersion(My.MyProject.Application.Info.Version, false));
                }
                return _FullAppTitle;
            }
        }

        /// <summary>
        /// Debug usage as app working directory
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public static bool DebugModeEnabled
        {
            get
            {
#if DEBUG
                return true;
#else
                return false;
#endif
            }
        }

        /// <summary>
        /// Returns True if application initialization ends correctly otherwise False
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public static bool Initialized
        {
            get
            {
                return _Initialized;
            }
        }

        /// <summary>
        /// Returns Obretor temporary directory path
        /// </summary>
        public static string ObretorTempDirPath
        {
            get
            {
                return _ObretorTempDirPath;
            }
        }

        /// <summary>
        /// Returns directory path that contains the exe or dll of assembly
        /// </summary>
        public static string AppWorkingDirectoryPath
        {
            get
            {
                if (string.IsNullOrEmpty(_AppWorkingDirectoryPath))
                {
                    if (DebugModeEnabled == true)
                    {
                        _AppWorkingDirectoryPath = System.Environment.CurrentDirectory;
                    }
                    else
                    {
                        _AppWorkingDirectoryPath = My.MyProject.Application.Info.DirectoryPath;
                    }
                }
                return _AppWorkingDirectoryPath;
            }


        }

        /// <summary>
        /// Gives accessible to AppSettings
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public static AppSettings Settings
        {
            get
            {
                return _Settings;
            }
        }

        /// <summary>
        /// Gives accessible to Logs
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public static Braranex.SDK.Logging.ILoggingService Logs
        {
            get
            {
                lock (_Logs)
                {
                    return _Logs;
                }
            }
        }

        /// <summary>
        /// Gives accessible to ProgressDialog
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public static AppProgressDialog ProgressDialog
        {
            get
            {
                lock (_ProgressDialogLock)
                {
                    return _ProgressDialog;
                }
            }
        }
        #endregion

        #region [ --------- PUBLIC METHODS --------- ]
        /// <summary>
        /// Upon app start-up initializes objects, timers and all global classes.
        /// 
        /// Call this function before application startup
        /// </summary>
        /// <remarks></remarks>
        public static void Initialize()
        {
            // Reset the variable initialized
            _Initialized = false;

            // Main App logger if something errors in log settings initialization
            _Logs = new NullLoggingService();
            try
            {
                // Initialize app directory paths
                InitializeAppPaths();

                // If temp directory exists and logs directory doesn't exist create logs directory
                if (Directory.Exists(_ObretorTempDirPath) && !Directory.Exists(_LogsDirPath))
                    Directory.CreateDirectory(_LogsDirPath);

                // Initialize logs service
                _Logs = LoggingService.GetNew(new LoggingServiceSettings()
                {
                    LogsRetentionsDays = 180,
                    CleanModality = CleanModalities.OnDispose,
                    AppendErrorLog = true,
                    AppendAlertLog = true,
                    AppendDebugLogs = true,
                    AppendInfoLog = true
                });
                _Logs.AddAppender(IndentedTabbedFileLogAppender.GetNew(_LogsDirPath, "<LOG_DATE|yyyy-MM-dd>_ExpoExcel.log"));
                _Logs.AppendDebug("Lettura della configurazione del file terminal.ini in corso...");

                // Legge dal file ini i parametri di configurazione
                _Settings = new AppSettings();
                _Settings.Load(PathsUtils.CombineWinPath(new[] { AppWorkingDirectoryPath, "terminal.ini" }));

                // Inizialize dialog
                _ProgressDialog = new AppProgressDialog(FullAppTitle);

                // Initialization OK, finally set initialized to true
                _Initialized = true;
            }
            // In caso di errore durante l'inizializzazione scrive l'eccezione su log
            catch (Exception ex)
            {
                if(_Logs!=null) _Logs.AppendError(ex.ToString());
                _Initialized = false;
            }
        }

        private static void InitializeAppPaths()
        {
            // Directory temporanea nella cartella padre dell'applicazione
            _ObretorTempDirPath = PathsUtils.CombineWinPath(new[] {
                                                            Directory.GetParent(AppWorkingDirectoryPath).FullName,
                                                            "Temp"
            });
            //
            // Directory dei log di utilizzo degli utenti Terminal
            _LogsDirPath = PathsUtils.CombineWinPath(new[]{
                                                        AppWorkingDirectoryPath,
                                                        @"Log\Tools"
            });

        }
        
        /// <summary>
        /// All resource logged should dispose here
        /// 
        /// Call this function at the end of application
        /// </summary>
        /// <remarks></remarks>
        public static void Dispose()
        {
            //Release Obretor dialogs resources
            if (_ProgressDialog != null) { _ProgressDialog.Dispose(); _ProgressDialog = null; }
            //Release Log resources
            if (_Logs != null) { _Logs.Dispose(); _Logs = null; }
        }
        #endregion

    }  // Class
}
