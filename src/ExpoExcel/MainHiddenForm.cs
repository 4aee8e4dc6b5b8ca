/*
 * Runs one export of a text file and then ends the application; the hidden form only owns the
 * message loop and a BackgroundWorker. Form_Load parses the command line, checks the file and
 * starts the worker, whose DoWork picks a path from the file's first characters: terminal-server
 * packaging, "@LISTINI=LISTINI" workbook markup, or a local export through Excel or an export
 * service chosen by settings. Progress and log messages travel as ExportWorkerProgressInfo through
 * ReportProgress to ProgressChanged on the UI thread. RunWorkerCompleted reads the
 * ExportWorkerCompletedInfo result, reports or hands data to the clipboard, and closes the form.
 * Helpers share state through the ApplicationParametersInfo passed by ref.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Braranex.SDK;
using Braranex.SDK.CommonsUtils;
using ExpoExcel;
using ExpoExcel.Export;
using static ExpoExcel.Export.Delegates;
using ExpoExcel.Export.MsExcel;
using ExpoExcel.ExcelCommands;
using Microsoft.Office.Interop.Excel;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Application = System.Windows.Forms.Application;
using Constants = Microsoft.Office.Interop.Excel.Constants;

namespace ExpoExcel
{
    /// <summary>
    /// The form never becomes visible: InitializeComponent makes it borderless, minimized and
    /// absent from the taskbar, and Form_Load hides it before starting. Its lifetime is the
    /// lifetime of the run, because closing it exits the application.
    /// </summary>
    [DesignerGenerated()]
    public class MainHiddenForm : System.Windows.Forms.Form
    {

        //Form overrides dispose to clean up the component list.
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            // Base disposal sits in finally so the form's own resources are released even when
            // disposing the designer container throws.
            try
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Backing field for ExportWorker. Assign through the property, not this field, because
        /// only the property setter attaches the DoWork, ProgressChanged and RunWorkerCompleted
        /// handlers.
        /// </summary>
        private System.ComponentModel.BackgroundWorker _ExportWorker;

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainHiddenForm));
            this.ExportWorker = new System.ComponentModel.BackgroundWorker();
            this.SuspendLayout();
            this.ExportWorker.WorkerReportsProgress = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(121, 38);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            this.Name = "MainHiddenForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Form1";
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// InitializeComponent assigns the worker through this property, and the setter is what
        /// connects the worker to this form's handlers. The setter is marked Synchronized, so
        /// concurrent assignments on the same form are serialized.
        /// </summary>
        internal virtual System.ComponentModel.BackgroundWorker ExportWorker
        {
            get
            {
                return _ExportWorker;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Handlers are removed from the previous worker before the field changes, so
                // replacing the worker leaves no handler attached twice or attached to a worker
                // that is no longer used.
                if (_ExportWorker != null)
                {
                    _ExportWorker.DoWork -= ExportWorker_DoWork;
                    _ExportWorker.RunWorkerCompleted -= ExportWorker_RunWorkerCompleted;
                    _ExportWorker.ProgressChanged -= ExportWorker_ProgressChanged;
                }
                _ExportWorker = value;
                if (_ExportWorker != null)
                {
                    _ExportWorker.DoWork += ExportWorker_DoWork;
                    _ExportWorker.RunWorkerCompleted += ExportWorker_RunWorkerCompleted;
                    _ExportWorker.ProgressChanged += ExportWorker_ProgressChanged;
                }
            }
        }

        /// <summary>
        /// Signature matching SetExcelVisible, so the method can hand itself to Control.Invoke when
        /// it is called from another thread.
        /// </summary>
        private delegate void SetExcelVisibleInvoker(string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);

        /// <summary>
        /// Callback type through which export routines report an action title and a detail line;
        /// ExportWorker_ReportProgress is the implementation passed in, and passing null for both
        /// arguments only pumps messages.
        /// </summary>
        private delegate void ReportExportWorkerProgress(string currentAction, string line1);

        #region " Constructors "
        /// <summary>
        /// Costruore
        /// </summary>
        /// <remarks></remarks>
        public MainHiddenForm()
        {
            // Load starts the whole run and FormClosing ends the application, so the Close at the
            // end of RunWorkerCompleted is how every run finishes.
            this.Load += this.Form_Load;
            this.FormClosing += MainHiddenForm_FormClosing;
            InitializeComponent();
        }

        #endregion


        #region " Form Events "
        /// <summary>
        /// Gestisce l'evento di caricamento del contenitore
        /// </summary>
        /// <param name="eventSender"></param>
        /// <param name="eventArgs"></param>
        /// <remarks></remarks>
        private void Form_Load(object eventSender, System.EventArgs eventArgs)
        {
            // Hiding first keeps the minimized shell off the screen. Start returns false when the
            // path is invalid or setup throws; no worker is running then, so the application exits
            // right away.
            this.Hide();
            if (!this.Start()) Application.Exit();
        }

        private void MainHiddenForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Reached after every run, because RunWorkerCompleted ends with Close; the shared
            // progress dialog is hidden and the message loop is ended so the process can
            // terminate.
            MyApp.ProgressDialog.Hide();
            Application.ExitThread();
            Application.Exit();
        }

        private void ProgressDialog_CloseDialogRequested(object Sender, EventArgs Args)
        {
            MyApp.ProgressDialog.Close();
            Application.Exit();
        }

        /// <summary>
        /// Handles Invoked events from export providers to write data on clipboard
        /// </summary>
        /// <param name="value"></param>
        /// <remarks></remarks>
        private void OnWriteDataOnClipboardRequested(string value)
        {
            // Given to the export services as AppParams.WriteDataOnClipboard, next to the UI
            // SynchronizationContext captured in StartExportAsync; the Boolean result of SetText
            // is not checked here.
            ExpoExcel.Export.ClipboardUtils.SetText(value);
        }

        #endregion

        #region " General Methods "

        #region " Common "

        /// <summary>
        /// Avvia il processo principale
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        private bool Start()
        {
            // The progress dialog is shown with this form as owner before the worker starts, with
            // its second line in red for the warning text. Any exception during startup is logged
            // and shown, and false makes Form_Load exit.
            try
            {
                MyApp.ProgressDialog.Show(this, true, false);
                MyApp.ProgressDialog.Line2Control.ForeColor = System.Drawing.Color.Red;
                MyApp.ProgressDialog.ReportProgress("Inizializzazione", "Inizializzazione in corso...", "Attenzione: Non utilizzare Excel durante questa operazione");
                return this.StartExportAsync();
            }
            catch (Exception ex)
            {
                MyApp.Logs.AppendError(ex);
                this.ShowErrorMessage("Errore imprevisto durante l'esecuzione");
                return false;
            }
        }

        private bool StartExportAsync()
        {
            // The start info creates its own ApplicationParametersInfo; cmdLineArg is only another
            // reference to it (it is a reference type, since RunWorkerCompleted tests it against
            // null), so values set through it are read later through args.AppParams.
            var args = new ExportWorkerStartInfo();
            var cmdLineArg = args.AppParams;
            // When the text after the program path holds no double quote, all of it is the file
            // name, so an unquoted path with spaces still works: arguments C:\Export\file 1.txt
            // give nomefile "C:\Export\file 1.txt". Otherwise the split arguments are parsed one
            // by one.
            if (GetFullCommandLine().IndexOf("\"") < 0)
            {
                cmdLineArg.nomefile = GetFullCommandLine();
            }
            else
            {
                // Index 0 is the program path and is skipped. An argument starting with / or - is
                // an option only if it contains '='; options without '=' are ignored. Every other
                // argument replaces nomefile, so the last plain argument wins.
                string[] CommandLineArgs = Environment.GetCommandLineArgs();
                for (int i = 1, loopTo = checked(CommandLineArgs.Length - 1); i <= loopTo; i++)
                {
                    string item = CommandLineArgs[i];
                    if (item.Trim().StartsWith("/") | item.Trim().StartsWith("-"))
                    {
                        if (item.IndexOf("=") >= 0)
                        {
                            // Name and value are the text around the first '=', trimmed and
                            // lower-cased: "/HS=None" gives "hs" and "none", which sets HideHeader
                            // true, while "/hs=all" sets it false. An option with any other name
                            // is stored whole as nomefile, prefix included.
                            string optionName = item.Substring(1, checked(item.IndexOf("=") - 1)).Trim().ToLower();
                            string optionValue = item.Substring(item.IndexOf("=") + 1, checked(item.Length - item.IndexOf("=") - 1)).Trim().ToLower();
                            if (Operators.CompareString(optionName, "hs", false) == 0)
                                cmdLineArg.HideHeader = Operators.CompareString(optionValue, "none", false) == 0 ? true : false;
                            else
                                cmdLineArg.nomefile = item;
                        }
                    }
                    else
                    {
                        cmdLineArg.nomefile = CommandLineArgs[i];
                    }
                }
            }
            // Only drops the extra reference; the parsed values remain in args.AppParams.
            cmdLineArg = null;

            //Check if file source exists
            if (args.AppParams.nomefile.IsEmpty() || !System.IO.File.Exists(args.AppParams.nomefile))
            {
                // Returning false before the worker starts makes Form_Load exit the application
                // after the alert.
                this.ShowAlertMessage("Il percorso del file specificato non è valido o il file non esiste");
                return false;
            }

            //Attach event handler for write on clipboard
            args.AppParams.WriteDataOnClipboard = this.OnWriteDataOnClipboardRequested;
            //Attach the main form synchronization context
            args.AppParams.MainFormSyncContext = System.Threading.SynchronizationContext.Current;
            //Execute export worker
            this.ExportWorker.RunWorkerAsync(args);
            // True only means the worker was started; success or failure arrives later in
            // RunWorkerCompleted. The SynchronizationContext stored above is the UI thread's,
            // because this runs from Form_Load, and RunWorkerAsync likewise ties ProgressChanged
            // and RunWorkerCompleted to that thread.
            return true;
        }

        /// <summary>
        /// Visualizza Excel
        /// </summary>
        /// <param name="lpOperation"></param>
        /// <param name="lpFile"></param>
        /// <param name="lpParameters"></param>
        /// <param name="lpDirectory"></param>
        /// <param name="nShowCmd"></param>
        /// <remarks></remarks>
        public void SetExcelVisible(string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd)
        {
            // Calls from another thread are re-dispatched synchronously with Invoke, so
            // ShellExecute always runs on the UI thread with this form's handle as the owner
            // window.
            if (this.InvokeRequired)
            {
                this.Invoke(new SetExcelVisibleInvoker(this.SetExcelVisible), new object[] { lpOperation, lpFile, lpParameters, lpDirectory, nShowCmd });
                return;
            }

            WinAPI.ShellExecute(this.Handle.ToInt32(), "open", lpFile, lpParameters, lpDirectory, nShowCmd);

        }

        #endregion

        #region " Export Worker methods "
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private string ExportWorker_WorkInTerminal(ref ApplicationParametersInfo appParams)
        {
            ExportWorker_ReportLogProgress("Avvio esportazione in terminal server", MainHiddenForm.ExportWorkerProgressInfo.LogTypes.DebugLog);
            string gTesto = "@OBRETOR=LOCALE" + "\r\n";
            gTesto += "@OBRETOR=EXPOEX" + "\r\n";
            var appVersion = ObretorUtils.App.GetObretorTerminalFormatVersion(ExpoExcel.My.MyProject.Application.Info.Version, true);
            gTesto = gTesto + "@VERSIONE=" + appVersion + "\r\n";
            // VB file number 1 is reused here and below; DoWork has closed its own number 1 before
            // this runs. Filling a string with LOF spaces sizes it to the file, so one FileGet
            // reads the whole content.
            FileSystem.FileOpen(1, appParams.nomefile, OpenMode.Binary, OpenAccess.Default, OpenShare.Default, -1);
            appParams.contenutoFile = Strings.Space(checked((int)FileSystem.LOF(1)));
            FileSystem.FileGet(1, ref appParams.contenutoFile, -1L, false);
            FileSystem.FileClose(new[] { 1 });
            System.Threading.Thread.Sleep(500);
            // Drops the first 15 characters, the marker DoWork matched, then leading spaces and
            // two more characters. For a 15-character marker followed by "\r\nA\tB", the first Mid
            // leaves "\r\nA\tB"; Strings.LTrim removes only spaces, so nothing changes; Mid from 3
            // leaves "A\tB", and the three header lines are put in front.
            appParams.contenutoFile = Strings.Mid(appParams.contenutoFile, 16);
            appParams.contenutoFile = Strings.Mid(Strings.LTrim(appParams.contenutoFile), 3);
            appParams.contenutoFile = gTesto + Strings.LTrim(appParams.contenutoFile);

            var pathFile = MyApp.Settings.Path.PathFile;
            var pathFileRemoto = MyApp.Settings.Path.PathFileRemoto;

            var terminalSettingsBuilder = new System.Text.StringBuilder();
            terminalSettingsBuilder.AppendLine("TerminalIni settings");
            terminalSettingsBuilder.AppendFormat("PATH\\PathFile: {0}", pathFile).AppendLine();
            terminalSettingsBuilder.AppendFormat("PATH\\PathFileRemoto: {0}", pathFileRemoto).AppendLine();
            MyApp.Logs.AppendDebug(terminalSettingsBuilder.ToString());

            // Both settings must be non-empty for the compressed route; if either is empty the
            // rebuilt text itself is returned and later placed on the clipboard.
            if (Operators.CompareString(pathFile, "", false) != 0 & Operators.CompareString(pathFileRemoto, "", false) != 0)
            {
                // The .tmp name written here is the one AttendiConfermaRicezioneFile deletes once
                // the client confirms receipt.
                FileSystem.FileOpen(1, appParams.nomefile + ".tmp", OpenMode.Output, OpenAccess.Default, OpenShare.Default, -1);
                FileSystem.PrintLine(1, appParams.contenutoFile);
                FileSystem.FileClose(new[] { 1 });
                // Shell starts the compressor without waiting, so the loop polls once a second for
                // the output file; it stops when Dir returns a non-empty name or after 60 polls.
                int intEsci = 60;
                string sInput = string.Format("{0}.tmp", appParams.nomefile);
                // Only the base name goes into the archive name, combined with PathFile: source
                // "C:\x\exp001.txt" gives "exp001.zip" inside PathFile, and the returned line is
                // "@FILE=" + PathFileRemoto + "exp001.zip". The remote path is concatenated
                // directly, so it must already end with a separator.
                string sOutput = string.Format("{0}.zip", System.IO.Path.GetFileNameWithoutExtension(appParams.nomefile));
                string sOutPath = PathsUtils.CombineWinPath(new[] { pathFile, sOutput });
                string sCmd = string.Format("zipaves.exe 2 \"{0}\" \"{1}\"", sInput, sOutPath);
                MyApp.Logs.AppendDebug("Compressione del file tramite il comando: \r\n" + sCmd);
                Interaction.Shell(sCmd, AppWinStyle.Hide);
                int attesa = 0;
                while (Operators.CompareString(FileSystem.Dir(sOutPath, FileAttribute.Normal), "", false) == 0 & attesa < intEsci)
                {
                    System.Threading.Thread.Sleep(1000);
                    attesa = checked(attesa + 1);
                }
                MyApp.Logs.AppendDebug("File compresso");
                System.Threading.Thread.Sleep(1111);
                return "@FILE=" + pathFileRemoto + sOutput;
            }
            return appParams.contenutoFile;
        }

        private bool ExportWorker_WorkWithListini(ref ApplicationParametersInfo appParams, MainHiddenForm.ReportExportWorkerProgress progressDelegate, ref System.Exception raisedException)
        {
            string stringLettura = string.Empty;
            string tipoRigaElaborata = string.Empty;

            // nrRiga and tmAll feed both the progress text and the error details;
            // tipoRigaElaborata and stringLettura live outside the try for the same reason.
            int len = 0;
            long nrRiga = 0L;
            long tmAll = 0L;

            var sw = new System.Diagnostics.Stopwatch();
            ExcelAppInfo excelAppInfo = null;
            try
            {
                sw.Start();
                MyApp.Logs.AppendInfo("Avvio esportazione listini");

                progressDelegate("Generazione del listino in Excel", "Inizializzazione...");
                Exception excPrecedente = null;
                excelAppInfo = ExportUtils.CreateNewExcelApp(null, out excPrecedente);
                var activeWorkbook = excelAppInfo.ExcelApplication.Workbooks.Add(Missing.Value);
                var myWorkSheet = (Worksheet)activeWorkbook.ActiveSheet;

                // ArrFogli holds a single SheetInfo, the sheet currently being described;
                // AggiungiFoglio replaces it after each "@FOGLIO_FIN". Row starts at 0 because
                // data writes pre-increment it, so the first data row lands on row 1.
                appParams.ArrFogli = new SheetInfo[1];
                appParams.Row = 0;

                // Counting pass only. With an empty file tmAll stays 0 and the second loop never
                // runs, so the percentage division is never reached.
                using (var sr = ObretorUtils.File.OpenExportFile(appParams.nomefile))
                {
                    while (sr.Peek() >= 0)
                    {
                        tmAll = checked(tmAll + 1L);
                        sr.ReadLine();
                    }
                }

                using (var sr = ObretorUtils.File.OpenExportFile(appParams.nomefile))
                {
                    // A data line containing "Importi in " followed by a three-letter currency
                    // code switches the number-format symbol for all later rows; an unknown code
                    // falls back to the default token.
                    string textSearch = "Importi in ";
                    string defaultCurrencySymbol = "[$€-84]";
                    string currencySymbol = defaultCurrencySymbol;
                    while (sr.Peek() >= 0)
                    {
                        stringLettura = sr.ReadLine();
                        nrRiga = checked(nrRiga + 1L);
                        progressDelegate(null, $"Elaborazione riga {nrRiga} di {tmAll} ({checked(nrRiga * 100L) / tmAll}%)");

                        // Marker lines change the mode and then also pass through the switch
                        // below. "@STILE_INI" and "@DATI" must match exactly after trimming, while
                        // "@FOGLIO_INI" is matched on its first 11 characters so it can carry a
                        // suffix such as "|3", which AggiungiFoglio reads as a style number; it
                        // also resets Row for the new sheet. "@PAGE" keeps the mode and adds a
                        // horizontal page break before row Row + 1 of the sheet named NomeFoglio.
                        if (Operators.CompareString(Strings.Trim(stringLettura), "@STILE_INI", false) == 0)
                            tipoRigaElaborata = "Stile";
                        else if (Operators.CompareString(Strings.Mid(Strings.Trim(stringLettura), 1, 11), "@FOGLIO_INI", false) == 0)
                        {
                            tipoRigaElaborata = "Foglio";
                            appParams.Row = 0;
                        }
                        else if (Operators.CompareString(Strings.Trim(stringLettura), "@DATI", false) == 0)
                            tipoRigaElaborata = "Dati";
                        else if (Operators.CompareString(Strings.Trim(stringLettura), "@PAGE", false) == 0)
                            NewLateBinding.LateCall(NewLateBinding.LateGet(activeWorkbook.Sheets[appParams.NomeFoglio], null, "HPageBreaks", new object[0], null, null, null), null, "Add", new object[] { myWorkSheet.Cells[checked(appParams.Row + 1), 1] }, new[] { "Before" }, null, null, true);
                        // Lines before the first marker leave the mode empty, which matches no
                        // case, so they are skipped.
                        switch (tipoRigaElaborata ?? "")
                        {
                            case "Stile":
                                {
                                    CreaStili(ref appParams, stringLettura);
                                    break;
                                }
                            case "Foglio":
                                {
                                    AggiungiFoglio(ref appParams, excelAppInfo, activeWorkbook, stringLettura);
                                    break;
                                }
                            case "Dati":
                                {
                                    // GetCurrencySymbol receives the three characters after the
                                    // search text; for "Importi in USD" that is "USD". An empty
                                    // result keeps the default token.
                                    if (stringLettura.Contains(textSearch))
                                    {
                                        var indexOfParamsFound = checked(stringLettura.IndexOf(textSearch) + textSearch.Length);
                                        currencySymbol = GetCurrencySymbol(stringLettura.TakeSubstring(indexOfParamsFound, 3));
                                        if (currencySymbol.IsEmpty())
                                            currencySymbol = defaultCurrencySymbol;
                                    }
                                    // Lines not starting with "@" are cell data. Inside a "@ci"
                                    // block they are only collected, each followed by CRLF;
                                    // otherwise Row advances and the line becomes one sheet row.
                                    // Other "@" lines, such as "@DATI" itself or "@PAGE", write
                                    // nothing here.
                                    if (Operators.CompareString(Strings.Mid(stringLettura, 1, 1), "@", false) != 0)
                                    {
                                        if (appParams.CI)
                                            appParams.CellaMultipla = appParams.CellaMultipla + stringLettura + "\r\n";
                                        else
                                        {
                                            appParams.Row = checked((short)(appParams.Row + 1));
                                            ScriviRiga(ref appParams, excelAppInfo, activeWorkbook, myWorkSheet, stringLettura, currencySymbol);
                                        }
                                    }
                                    else if (Operators.CompareString(Strings.LCase(Strings.Mid(stringLettura, 1, 3)), "@ci", false) == 0 | Operators.CompareString(Strings.LCase(Strings.Mid(stringLettura, 1, 3)), "@cf", false) == 0)
                                    {
                                        // The tag test ignores case. "@ci" opens a multi-line cell
                                        // and, if it has a "|", keeps three characters from the
                                        // bar as style suffix: "@ci|12" stores "|12". "@cf" writes
                                        // the collected text as one row: lines "A" and "B" become
                                        // "A\r\nB\r\n|12", which ScriviRiga writes in column 1
                                        // with style 12. Tabs are removed first so the block stays
                                        // one cell.
                                        if (Operators.CompareString(Strings.LCase(Strings.Mid(stringLettura, 1, 3)), "@ci", false) == 0)
                                        {
                                            appParams.CI = true;
                                            len = Strings.InStr(stringLettura, "|", CompareMethod.Binary);
                                            if (len > 0)
                                                appParams.CellaMultiplaStile = Strings.Mid(stringLettura, len, 3);
                                        }
                                        else
                                        {
                                            appParams.Row = checked((short)(appParams.Row + 1));
                                            appParams.CellaMultipla = Strings.Replace(appParams.CellaMultipla, "\t", "", 1, -1, CompareMethod.Binary);
                                            var tmpCellaMultipla = appParams.CellaMultipla + appParams.CellaMultiplaStile;
                                            // Every "|5" is removed, so a block opened with
                                            // "@ci|5" is written without a style.
                                            tmpCellaMultipla = tmpCellaMultipla.Replace("|5", string.Empty);
                                            ScriviRiga(ref appParams, excelAppInfo, activeWorkbook, myWorkSheet, tmpCellaMultipla, currencySymbol);
                                            appParams.CellaMultipla = "";
                                            appParams.CellaMultiplaStile = "";
                                            appParams.CI = false;
                                        }
                                    }

                                    break;
                                }
                        }
                    }
                }

                // The output name swaps the last three characters for "xls": "C:\e\list.txt"
                // becomes "C:\e\list.xls", so the source is expected to have a three-letter
                // extension. A name in use gets a free indexed name in the same folder; an
                // existing unused file is deleted before SaveAs.
                string nomeFile = Strings.Mid(appParams.nomefile, 1, checked(Strings.Len(appParams.nomefile) - 3)) + "xls";
                //Save
                if (FilesUtils.CheckIfFileIsInUse(nomeFile))
                {
                    var fi = new System.IO.FileInfo(nomeFile);
                    const bool sfxWithDate = true;
                    var notInUseName = FilesUtils.GetNotInUseFileName(fi.Directory.FullName, PathsUtils.GetValidFileName(fi.FullName, Conversions.ToString(sfxWithDate)) + "-", "", fi.Extension, FilesUtils.NotExistentFileNameIdentifiers.ByIndex);
                    nomeFile = PathsUtils.CombineWinPath(new[] { fi.Directory.FullName, notInUseName });
                    if (System.IO.File.Exists(notInUseName))
                        FilesUtils.TryToDelete(nomeFile, true);
                }
                else if (System.IO.File.Exists(nomeFile))
                    FilesUtils.TryToDelete(nomeFile, true);

                MyApp.Logs.AppendInfo($"Salva il risultato dell'esportazione nel file: {nomeFile}");
                // Saved with the remaining SaveAs arguments left at defaults; Excel is then made
                // visible and left open, handing the workbook to the user.
                activeWorkbook.SaveAs(nomeFile, XlWindowState.xlNormal, "", "", false, false, XlSaveAsAccessMode.xlNoChange, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);
                excelAppInfo.ExcelApplication.Visible = true;
                MyApp.Logs.AppendDebug("Esportazione completata con successo");
                sw.Stop();
                return true;
            }
            catch (Exception ex)
            {
                // Excel instances created for this run are killed so a half-built hidden workbook
                // does not stay behind. The details combine the mode, the sheet row, the source
                // line number and its text, so a maintainer can find the failing line in the
                // input.
                MyApp.Logs.AppendError(ex);
                if (excelAppInfo != null)
                    TryToKillProcesses(excelAppInfo.CreatedExcelInstancesPids);
                var outMsg = "Listini" + "\r\n" + "Tipo: " + tipoRigaElaborata + "\r\n" + "NrRiga Excel: " + Conversions.ToString((int)appParams.Row) + "|NrRiga file: " + Conversions.ToString(nrRiga) + "\r\n" + "Riga: " + stringLettura + "\r\n" + ex.Message;
                MyApp.Logs.AppendError($"Dati aggiuntivi errore: {outMsg}");
                ShowInfoMessage(outMsg);
                return false;
            }
            finally
            {
                // Runs on success and failure; stopping the stopwatch again after the success path
                // has no further effect.
                MyApp.Logs.AppendDebug("Esportazione terminata");
                sw.Stop();
            }
        }

        /// <summary>
        /// Kills each listed process and returns the ids actually killed. A process that has
        /// already exited makes GetProcessById throw, which is swallowed, so the result can be
        /// shorter than the input: for {10, 20} where 20 is gone, {10} is returned.
        /// </summary>
        public static int[] TryToKillProcesses(int[] PIDs)
        {
            var retList = new System.Collections.Generic.List<int>();
            foreach (int pid in PIDs)
            {
                try
                {
                    var proc = Process.GetProcessById(pid);
                    if (proc != null)
                    {
                        proc.Kill();
                        retList.Add(pid);
                    }
                }
                catch (Exception ex)
                {

                }
            }
            return retList.ToArray();
        }

        /// <summary>
        /// Returns the raw command line without the program token, trimmed, keeping the quotes and
        /// spacing of the rest: with CommandLine "app.exe C:\a b.txt" and args[0] "app.exe", the
        /// first 8 characters are cut and "C:\a b.txt" remains. Without arguments it returns an
        /// empty string.
        /// </summary>
        public static string GetFullCommandLine()
        {
            string[] args = Environment.GetCommandLineArgs();
            if (args != null && args.Length > 1)
            {
                var cmdLine = Environment.CommandLine;
                if (cmdLine.StartsWith(@"\") && !args[0].StartsWith(@"\"))
                    args[0] = string.Format(@"\{0}\", args[0]);
                return cmdLine.Substring(args[0].Length + 1, cmdLine.Length - args[0].Length - 1).Trim();
            }
            return string.Empty;
        }

        /// <summary>
        /// Copies length items starting at startIndex: for a five-item array, start 1 and length 3
        /// return items 1, 2 and 3. A null array, a start past the last index or a range past the
        /// end throw ArgumentException; the checked sum throws OverflowException instead of
        /// wrapping.
        /// </summary>
        public static string[] SubArray(string[] v, int startIndex, int length)
        {
            if (v is null)
                throw new ArgumentException("L'array di input non può essere vuoto");
            if (startIndex > v.GetUpperBound(0))
                throw new ArgumentException("L'indice iniziale non può eccedere la lunghezza dell'array");
            if (checked(startIndex + length) > v.Length)
                throw new ArgumentException("La lunghezza dell'estrazione non può eccedere la lunghezza dell'array");
            var retList = new System.Collections.Generic.List<string>();
            var loopTo = checked(startIndex + length - 1);
            for (int i = startIndex; i <= loopTo; i++)
                retList.Add(v[i]);
            return retList.ToArray();
        }

        /// <summary>
        /// Maps an ISO currency code to an Excel number-format currency token, "[$" + symbol + "-"
        /// + GeoId + "]", using the first specific culture whose region has that ISO code, compared
        /// without case. A code no region uses returns an empty string, which the price-list loop
        /// replaces with its default token.
        /// </summary>
        public static string GetCurrencySymbol(string code)
        {
            var cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
            // The query is lazy: RegionInfo objects are created only until FirstOrDefault finds
            // the first match, in the order GetCultures returns the cultures.
            var regions = cultures.Where(culture => culture.Name.Length > 0 && !culture.IsNeutralCulture).Select(culture => new { culture, region = new RegionInfo(culture.LCID) }).Where(b => string.Equals(b.region.ISOCurrencySymbol, code, StringComparison.InvariantCultureIgnoreCase));
            var region = regions.Select(b => b.region).FirstOrDefault();
            return region == null ? string.Empty : $"[${region.CurrencySymbol}-{region.GeoId}]";
        }

        /// <summary>
        /// Chooses the spreadsheet route from the SpreadSheetType setting. v1 creates the Excel
        /// instance here and throws if it cannot; v2 and OpenOffice Calc hand the file to their
        /// export services. Unknown tries Excel first and falls back to Calc when no instance can
        /// be created. Exceptions thrown while choosing are logged and return false;
        /// raisedException is filled by the export routines themselves.
        /// </summary>
        private bool ExportWorker_ExecLocalExport(ApplicationParametersInfo appParams, bool FlagControllaSERKEY, ref System.Exception raisedException)
        {
            bool exportSuccededed = true;
            try
            {
                switch (MyApp.Settings.ExpoExcel.SpreadSheetType)
                {
                    case AppSettings.ExpoExcelSettings.SpreadSheetTypes.MicrosoftExcel_v1:
                        {
                            ExportWorker_ReportLogProgress("Esecuzione dell'esportazione su Microsoft Excel (v1)", MainHiddenForm.ExportWorkerProgressInfo.LogTypes.DebugLog);
                            Exception excPrecedente = null;
                            ExcelAppInfo excelAppInfo = null;
                            excelAppInfo = ExportUtils.CreateNewExcelApp(MyApp.Settings.ExpoExcel.CustomMsExcelCulture, out excPrecedente);
                            if (excelAppInfo is null)
                                throw new Exception("Cannot create Excel application");
                            exportSuccededed = ExportWorker_ExportWithExcel_v1(ref appParams, excelAppInfo, FlagControllaSERKEY, new MainHiddenForm.ReportExportWorkerProgress(this.ExportWorker_ReportProgress), ref raisedException);
                            break;
                        }
                    case AppSettings.ExpoExcelSettings.SpreadSheetTypes.MicrosoftExcel_v2:
                        {
                            ExportWorker_ReportLogProgress("Esecuzione dell'esportazione su Microsoft Excel (v2)", MainHiddenForm.ExportWorkerProgressInfo.LogTypes.DebugLog);
                            exportSuccededed = ExportWorker_ExportWithMsExcel_v2(appParams.nomefile, appParams.WriteDataOnClipboard, appParams.MainFormSyncContext, ref raisedException);
                            break;
                        }
                    case AppSettings.ExpoExcelSettings.SpreadSheetTypes.OpenOfficeCalc:
                        {
                            ExportWorker_ReportLogProgress("Esecuzione dell'esportazione su OpenOffice Calc (v1)", MainHiddenForm.ExportWorkerProgressInfo.LogTypes.DebugLog);
                            exportSuccededed = ExportWorker_ExportWithOpenOfficeCalc(appParams.nomefile, appParams.WriteDataOnClipboard, appParams.MainFormSyncContext, ref raisedException);
                            break;
                        }
                    // Automatic choice: a created Excel instance means v1; a null instance means
                    // the OpenOffice Calc service is tried next.
                    case AppSettings.ExpoExcelSettings.SpreadSheetTypes.Unknown:
                        {
                            ExportWorker_ReportLogProgress("Individuazione automatica del servizio di esportazione", MainHiddenForm.ExportWorkerProgressInfo.LogTypes.DebugLog);
                            Exception excPrecedente = null;
                            ExcelAppInfo excelAppInfo = null;
                            excelAppInfo = ExportUtils.CreateNewExcelApp(MyApp.Settings.ExpoExcel.CustomMsExcelCulture, out excPrecedente);
                            if (excelAppInfo != null)
                            {
                                ExportWorker_ReportLogProgress("Esecuzione dell'esportazione su Microsoft Excel (v1)", MainHiddenForm.ExportWorkerProgressInfo.LogTypes.DebugLog);
                                exportSuccededed = ExportWorker_ExportWithExcel_v1(ref appParams, excelAppInfo, FlagControllaSERKEY, new MainHiddenForm.ReportExportWorkerProgress(this.ExportWorker_ReportProgress), ref raisedException);
                            }
                            else
                            {
                                ExportWorker_ReportLogProgress("Tentativo di esecuzione dell'esportazione su OpenOffice Calc (v1)", MainHiddenForm.ExportWorkerProgressInfo.LogTypes.DebugLog);
                                if (raisedException != null)
                                    ExportWorker_ReportLogProgress("Open office utilizzato a causa del seguente errore nella creazione di un istanza di MS Excel:\r\n" + raisedException.ToString(), MainHiddenForm.ExportWorkerProgressInfo.LogTypes.AlertLog);
                                exportSuccededed = ExportWorker_ExportWithOpenOfficeCalc(appParams.nomefile, appParams.WriteDataOnClipboard, appParams.MainFormSyncContext, ref raisedException);
                            }

                            break;
                        }
                }

                return exportSuccededed;
            }
            catch (Exception ex)
            {
                ExportWorker_ReportLogProgress("Errore imprevisto durante la selezione del foglio di calcolo da utilizzare: \r\n" + ex.ToString(), MainHiddenForm.ExportWorkerProgressInfo.LogTypes.ErrorLog);
                return false;
            }
        }

        /// <summary>
        /// Re-encodes the file in place from code page 1252 to UTF-8 through a .tmp file, line by
        /// line. Characters up to 127 are kept; a few listed two-character code pairs collapse into
        /// one character; other codes from 128 to 255 are replaced through AbalCharTable; codes
        /// outside 0 to 255 are kept. A character that makes any step throw is copied unchanged.
        /// WriteLine ends every line, the last included, with the platform newline.
        /// </summary>
        private void ConvertAbalFileInUtf8File(string filePath)
        {
            string tmpFilePath = string.Concat(filePath, ".tmp");
            FilesUtils.TryToDelete(tmpFilePath);
            using (System.IO.StreamReader sr = new System.IO.StreamReader(filePath, System.Text.Encoding.GetEncoding(1252)))
            {
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(tmpFilePath, false, System.Text.Encoding.UTF8))
                {
                    var nrRiga = 0;
                    while (sr.Peek() >= 0)
                    {
                        var stringLettura = sr.ReadLine();
                        nrRiga = checked(nrRiga + 1);
                        System.Text.StringBuilder sb = new System.Text.StringBuilder();
                        int len = stringLettura.ToCharArray().Length;

                        int intCarDec = 0;
                        int intCarDecSucc = 0;

                        int i = 0;
                        while (i < len)
                        {
                            try
                            {
                                // Strings.Asc gives the character's code; the following
                                // character's code defaults to 32 at the end of the line, a value
                                // no pair test matches.
                                intCarDec = Strings.Asc(stringLettura[i]);
                                intCarDecSucc = 32;

                                if (checked(i + 1) < len)
                                    intCarDecSucc = Strings.Asc(stringLettura[checked(i + 1)]);

                                char carDaInserire;

                                if (intCarDec > 127 || intCarDec < 0)
                                {
                                    // Each listed pair emits its single character and advances one
                                    // extra position, consuming both characters.
                                    if (intCarDec == 194 && intCarDecSucc == 166)
                                    {
                                        carDaInserire = '¦';
                                        i = checked(i + 1);
                                    }
                                    else if (intCarDec == 195 && intCarDecSucc == 145 || intCarDec == 195 && intCarDecSucc == 8216)
                                    {
                                        carDaInserire = 'Ñ';
                                        i = checked(i + 1);
                                    }
                                    else if (intCarDec == 195 && intCarDecSucc == 164)
                                    {
                                        carDaInserire = 'ä';
                                        i = checked(i + 1);
                                    }
                                    else if (intCarDec == 194 && intCarDecSucc == 172)
                                    {
                                        carDaInserire = '¬';
                                        i = checked(i + 1);
                                    }
                                    else if (intCarDec < 0 || intCarDec > 255)
                                        carDaInserire = stringLettura[i];
                                    else
                                        carDaInserire = Strings.Chr(Conversions.ToInteger(AbalCharTable.GetValue(intCarDec)));
                                    sb.Append(carDaInserire);
                                }
                                else
                                    sb.Append(stringLettura[i]);

                                i = checked(i + 1);
                            }
                            catch (Exception ex)
                            {
                                sb.Append(stringLettura[i]);
                                i = checked(i + 1);
                            }
                        }
                        sw.WriteLine(sb.ToString());
                    }
                }
            }

            // The original is deleted and the .tmp renamed over it, so callers keep using the same
            // path afterwards.
            FilesUtils.TryToDelete(filePath);
            System.IO.File.Move(tmpFilePath, filePath);
        }

        private void ConvertOldNetExportFileInUtf8File(string filePath)
        {

            string tmpFilePath = filePath + ".tmp";
            FilesUtils.TryToDelete(tmpFilePath);

            using (System.IO.StreamReader sr = new System.IO.StreamReader(filePath, System.Text.Encoding.GetEncoding(1252)))
            {
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(tmpFilePath, false, System.Text.Encoding.UTF8))
                {
                    while (sr.Peek() >= 0)
                    {
                        sw.WriteLine(sr.ReadLine());
                    }
                }
            }

            FilesUtils.TryToDelete(filePath);
            System.IO.File.Move(tmpFilePath, filePath);
        }

        /// <summary>
        /// Rewrites the UTF-8 file in place through a .tmp file and returns how many lines were
        /// read, empty ones included; ExportWorker_ExportWithExcel_v1 uses that count as its
        /// percentage denominator. A line ending in a tab and underscore loses that ending. When
        /// the Excel language is "it", lines containing '=' pass through LocalizeSpreadsheetLine; a
        /// reported error is logged as an alert and the returned line is written anyway.
        /// </summary>
        private long CleanAndLocalizeInputFile(string filePath, string excelLanguageCode)
        {
            string tmpFilePath = filePath + ".tmp";
            var nrRiga = 0;
            FilesUtils.TryToDelete(tmpFilePath);
            using (var sr = new System.IO.StreamReader(filePath, System.Text.Encoding.UTF8))
            {
                using (var sw = new System.IO.StreamWriter(tmpFilePath, false, System.Text.Encoding.UTF8))
                {
                    while (sr.Peek() >= 0)
                    {
                        var stringLettura = sr.ReadLine();
                        nrRiga = checked(nrRiga + 1);
                        if (stringLettura.EndsWith("\t_"))
                            stringLettura = stringLettura.TrimEnd("\t_", StringComparison.CurrentCultureIgnoreCase);

                        if (Operators.CompareString(excelLanguageCode, "it", false) == 0 && stringLettura != null && 
                            stringLettura.IndexOf("=") >= 0)
                        {
                            Exception exc = null;
                            stringLettura = ExpoExcel.Export.LocalizationUtils.LocalizeSpreadsheetLine(stringLettura, excelLanguageCode, out exc);
                            if (exc != null)
                                MyApp.Logs.AppendAlert(exc.ToString());
                        }
                        sw.WriteLine(stringLettura);
                    }
                }
            }
            FilesUtils.TryToDelete(filePath);
            System.IO.File.Move(tmpFilePath, filePath);
            return nrRiga;
        }


        /// <summary>
        /// Direct Excel route. The file is converted to UTF-8 when needed and cleaned, then scanned
        /// once: its first line is a format row giving each column's type and decimals, its second
        /// the header texts. Excel then opens the file as tab-delimited text from the second line,
        /// so the format row is never imported. Afterwards the header is styled, number and date
        /// formats are set per column, row commands and SERKEY rows are applied, columns autofit,
        /// and the workbook is saved as .xls and shown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private bool ExportWorker_ExportWithExcel_v1(ref ApplicationParametersInfo appParams, ExcelAppInfo excelAppInfo, bool FlagControllaSERKEY, MainHiddenForm.ReportExportWorkerProgress progressDelegate, ref System.Exception raisedException)
        {
            long numerorighe = 0L, numeroColonne = 0L;
            int i, countRR = 0;
            int[] ArrayFormato = new int[1000];
            int[] ArrFormatPnt = new int[1000];
            string[] ArrayElem = null;
            Exception excPrecedente = null;

            string fmtDate = ExpoExcel.Export.LocalizationUtils.LocalizeSpreadsheetDateFormat(excelAppInfo.Culture);

            try
            {
                if (excelAppInfo is null)
                    excelAppInfo = ExportUtils.CreateNewExcelApp(MyApp.Settings.ExpoExcel.CustomMsExcelCulture, out excPrecedente);
                if (excelAppInfo is null)
                    throw new Exception("Creazione di un istanza di Excel fallita a causa di un errore imprevisto", excPrecedente);

                MyApp.Logs.AppendDebug($"Informazioni su Excel (Culture: {excelAppInfo.Culture.DisplayName} // LanguageCode: {excelAppInfo.Iso639LanguageCode} )");

                progressDelegate("Generazione foglio Excel (1/3)", "Preparazione all'elaborazione dei dati in corso...");
                progressDelegate(null, null);
                System.Threading.Thread.Sleep(50);
                appParams.contenutoFile = "";
                excelAppInfo.ExcelApplication.SheetsInNewWorkbook = 1;
                var indiceColonna = 1;
                // Every column from 1 to 999 defaults to data type 2, Excel's text column type, so
                // columns without a format token are imported as text; index 0 is never used
                // because columns are 1-based.
                do
                {
                    ArrayFormato[indiceColonna] = 2;
                    indiceColonna = checked(indiceColonna + 1);
                }
                while (indiceColonna <= 999);
                long rows = 0L;

                // Both steps rewrite the source file in place: a non-UTF-8 file is first
                // re-encoded, then every file is cleaned and localized, and its line count is kept
                // for progress.
                if (Operators.CompareString(Braranex.SDK.CommonsUtils.FilesUtils.GetEncoding(appParams.nomefile).WebName,"utf-8", false) != 0)
                    ConvertAbalFileInUtf8File(appParams.nomefile);

                long numrighetot = CleanAndLocalizeInputFile(appParams.nomefile, excelAppInfo.Iso639LanguageCode);

                short nRigheMassima = 0;

                string[] arrRigaSer = null;
                using (var sr = new System.IO.StreamReader(appParams.nomefile, System.Text.Encoding.UTF8))
                {
                    System.Threading.Thread.Sleep(500);
                    progressDelegate(null, string.Empty);
                    progressDelegate(null, null);
                    System.Threading.Thread.Sleep(50);

                    while (sr.Peek() >= 0)
                    {
                        var stringLettura = sr.ReadLine();

                        //Handle filechars encoding corrections
                        if (stringLettura.EndsWith("ï»¿")) continue;

                        // Only non-empty lines count toward the percentage, while the denominator
                        // counts all lines, so empty lines keep the figure below 100.
                        if (Operators.CompareString(stringLettura, "", false) != 0) 
                            numerorighe = checked(numerorighe + 1L);
                        progressDelegate("Generazione foglio Excel (2/3)", $"Esportazione dati in corso... ({checked(numerorighe * 100L) / numrighetot}%)");
                        rows = checked(rows + 1L);
                        // The first line read is the format row, the second the header row; later
                        // lines are data and only counted. nRigheMassima counts how many of these
                        // two were seen and later becomes OpenText's StartRow.
                        if (rows == 1L)
                        {
                            nRigheMassima = checked((short)(nRigheMassima + 1));
                            //GESTIONE PER DEFINIRE I FORMATI
                            object formato = "";
                            int colonna = 0;
                            int loopTo = Strings.Len(stringLettura);
                            // Characters collect into a token until a tab; each token's first
                            // character sets its column: "A" text, "0" to "7" general with that
                            // many decimals, "9" general with 2 decimals, "D" data type 4 (DMY
                            // date), "Z" ends the scan without counting its column. Other first
                            // characters keep the text default, and text after the last tab is
                            // never classified. Example: "A\t3\tD\tZ\t" gives column 1 text,
                            // column 2 general with 3 decimals, column 3 date.
                            for (i = 1; i <= loopTo; i++)
                            {
                                if (Operators.CompareString(Strings.Mid(stringLettura, i, 1), "\t", false) != 0)
                                    formato = Operators.AddObject(formato, Strings.Mid(stringLettura, i, 1));
                                else
                                {
                                    colonna = checked(colonna + 1);
                                    var dat0 = Strings.Mid(Conversions.ToString(formato), 1, 1);

                                    if (Operators.CompareString(dat0, "Z", false) == 0)
                                    {
                                        colonna = checked(colonna - 1);
                                        break;
                                    }

                                    switch (dat0)
                                    {
                                        case "A":
                                            {
                                                ArrayFormato[colonna] = 2;
                                                break;
                                            }
                                        case "9":
                                            {
                                                ArrayFormato[colonna] = 1;
                                                ArrFormatPnt[colonna] = 2;
                                                break;
                                            }
                                        case "0":
                                        case "1":
                                        case "2":
                                        case "3":
                                        case "4":
                                        case "5":
                                        case "6":
                                        case "7":
                                            {
                                                ArrayFormato[colonna] = 1;
                                                ArrFormatPnt[colonna] = Conversions.ToInteger(Math.Round(Conversion.Val(Strings.Mid(Conversions.ToString(formato), 1, 1))));
                                                break;
                                            }
                                        case "D":
                                            {
                                                ArrayFormato[colonna] = 4;
                                                break;
                                            }
                                    }

                                    formato = "";
                                }
                            }
                            // ArrayElem keeps the raw tokens before the first "Z" of either case,
                            // trimmed and split on tabs: "A\t3\tD\tZ\t" gives {"A", "3", "D"} and
                            // numeroColonne 3. The token count is also capped at the columns the
                            // running Excel supports.
                            int lenn = stringLettura.IndexOf("Z", StringComparison.CurrentCultureIgnoreCase);
                            string subS;
                            if (lenn >= 0) 
                                subS = stringLettura.Substring(0, lenn);
                            else 
                                subS = stringLettura;
                            ArrayElem = subS.Trim().TrimEnd('\t').Split('\t');
                            if (ArrayElem.Length > excelAppInfo.MaxSupportedColumns)
                            {
                                ArrayElem = SubArray(ArrayElem, 1, excelAppInfo.MaxSupportedColumns);
                                ExportWorker_ReportLogProgress(string.Format("La versione di Microsoft Excel installata supporta massimo {0} colonne, pertanto le eccedenti verranno ignorate.", excelAppInfo.MaxSupportedColumns.ToString()), ExportWorkerProgressInfo.LogTypes.AlertLog);
                            }

                            numeroColonne = ArrayElem.Length;
                        }
                        else if (rows == 2L)
                        {
                            // The header texts are kept whole, split on every tab, for the header
                            // cells written after OpenText.
                            nRigheMassima = checked((short)(nRigheMassima + 1));
                            arrRigaSer = Strings.Split(stringLettura, "\t", -1, CompareMethod.Binary);
                            if (arrRigaSer.Length > excelAppInfo.MaxSupportedColumns)
                                arrRigaSer = SubArray(arrRigaSer, 1, excelAppInfo.MaxSupportedColumns);
                        }

                        // About every 100 lines the loop pumps messages and pauses 50 ms.
                        if (countRR >= 100)
                        {
                            countRR = 0;
                            progressDelegate(null, null);
                            System.Threading.Thread.Sleep(50);
                        }
                        else
                            countRR = checked(countRR + 1);
                    }
                    progressDelegate("Generazione foglio Excel (3/3)", "Elaborazione dati completata");
                    progressDelegate(null, null);
                    System.Threading.Thread.Sleep(50);
                    // Converts lines read into sheet rows: Excel imports from line nRigheMassima
                    // on, so a file of 10 lines yields 10 - 2 + 1 = 9 rows, header included.
                    rows = checked(rows - nRigheMassima + 1L);
                }

                if (rows == 0L)
                {
                    MyApp.Logs.AppendInfo("Nessun record da processare");
                    return true;
                }

                // FieldInfo pairs for columns 1 to 310, each {column, data type} taken from
                // ArrayFormato, so fieldInfo[0] is {1, ArrayFormato[1]}. Columns beyond 310 get
                // Excel's default parsing.
                var fieldInfo = new object[310];
                for (int col = 1; col <= 310; col++)
                    fieldInfo[col - 1] = new object[] { col, ArrayFormato[col] };

                // Opens the cleaned file as code page 65001 (UTF-8), starting at line
                // nRigheMassima, tab-delimited with double-quote qualifiers, using the column
                // types above, ',' as decimal separator and '.' as thousands separator.
                excelAppInfo.ExcelApplication.Workbooks.OpenText(appParams.nomefile, 65001, nRigheMassima, XlTextParsingType.xlDelimited, XlTextQualifier.xlTextQualifierDoubleQuote, false, true, false, false, false, false, Missing.Value,
                        fieldInfo,
                        Missing.Value, ",", ".", Missing.Value, Missing.Value);

                var myApp = excelAppInfo.ExcelApplication;
                // OpenText adds the workbook at the end of the collection, so the last item is the
                // one just opened.
                var activeWorkbook = myApp.Workbooks[myApp.Workbooks.Count];

                var myWorkSheet = (Worksheet)activeWorkbook.ActiveSheet;
                myWorkSheet.Name = "OBRETOR";
                // The active window can be null for a while after opening; this waits up to ten
                // times 500 ms before the header code uses it.
                for (countRR = 0; myApp.ActiveWindow == null && countRR < 10; countRR = checked(countRR + 1))
                    System.Threading.Thread.Sleep(500);

                // The header row is skipped when the command line set HideHeader ("/hs=none").
                // Unless DisableHeaderColumnFreeze is set, row 1 is frozen.
                if (!appParams.HideHeader)
                {
                    var winAppCurr = myApp.ActiveWindow;
                    if (!MyApp.Settings.ExpoExcel.DisableHeaderColumnFreeze)
                    {
                        winAppCurr.SplitColumn = 0;
                        winAppCurr.SplitRow = 1;
                        winAppCurr.FreezePanes = true;
                    }
                    winAppCurr = null;
                    // Each header cell gets the same styling used for SERKEY rows; NumberFormat
                    // "@" is set before Value so Excel keeps the header text as typed instead of
                    // converting it.
                    int len = arrRigaSer.Length;
                    for (i = 1; i <= len; i++)
                    {
                        NewLateBinding.LateSetComplex(NewLateBinding.LateGet(myWorkSheet.Cells[1, i], null, "Interior", new object[0], null, null, null), null, "ColorIndex", new object[] { 3 }, null, null, false, true);
                        NewLateBinding.LateSetComplex(NewLateBinding.LateGet(myWorkSheet.Cells[1, i], null, "Font", new object[0], null, null, null), null, "FontStyle", new object[] { "Grassetto" }, null, null, false, true);
                        NewLateBinding.LateSetComplex(NewLateBinding.LateGet(myWorkSheet.Cells[1, i], null, "Font", new object[0], null, null, null), null, "ColorIndex", new object[] { 2 }, null, null, false, true);
                        NewLateBinding.LateSetComplex(myWorkSheet.Cells[1, i], null, "NumberFormat", new object[] { "@" }, null, null, false, true);
                        NewLateBinding.LateSetComplex(myWorkSheet.Cells[1, i], null, "Value", new object[] { arrRigaSer[checked(i - 1)] }, null, null, false, true);
                    }
                }

                MyApp.Logs.AppendDebug("Format: " + ExpoExcel.Export.LocalizationUtils.LocalizeSpreadsheetNumberFormat(excelAppInfo.Culture, 2, true));

                // Formats apply from row 2 to the last row of each column whose exact format token
                // is a digit or "D"; index x maps to sheet column x + 1, the same index used in
                // ArrFormatPnt. Text columns ("A") keep Excel's format.
                if (ArrayElem != null)
                {
                    var endSerial = ArrayElem.GetUpperBound(0);
                    for (int x = 0; x <= endSerial; x++)
                    {
                        int r = checked(x + 1);
                        var myRange = myWorkSheet.Range[myWorkSheet.Cells[2, r], myWorkSheet.Cells[rows, r]];
                        var value = ArrayElem[x];
                        switch (value)
                        {
                            case "0":
                            case "1":
                            case "2":
                            case "3":
                            case "4":
                            case "5":
                            case "6":
                            case "7":
                            case "9":
                                {
                                    myRange.HorizontalAlignment = Constants.xlRight;
                                    // Up to 6 decimals use the localized format with that count; a
                                    // column declared with "7" exceeds the limit and gets the
                                    // 2-decimal format with the flag set false.
                                    if (ArrFormatPnt[checked(x + 1)] <= 6)
                                    {
                                        myRange.NumberFormat = LocalizationUtils.LocalizeSpreadsheetNumberFormat(excelAppInfo.Culture, ArrFormatPnt[checked(x + 1)], true);
                                    }
                                    else
                                    {
                                        myRange.NumberFormat = LocalizationUtils.LocalizeSpreadsheetNumberFormat(excelAppInfo.Culture, 2, false);
                                    }

                                    break;
                                }
                            // Date columns use the culture-specific format computed before the
                            // try; a null format leaves Excel's own.
                            case "D":
                                {
                                    if (fmtDate != null)
                                        myRange.NumberFormat = fmtDate;
                                    break;
                                }
                        }
                    }
                }

                progressDelegate("Generazione foglio Excel (3/3)", "Applicazione stili in corso...");
                progressDelegate(null, null);
                System.Threading.Thread.Sleep(50);

                // Rows are 1-based and include the header. Each row may carry an embedded style
                // command handled by ApplyCommandOnRow; when the file contained "int=SERKEY"
                // anywhere, a row whose first 30 columns hold exactly that text has the cell
                // replaced by "SERKEY" and is styled like the header across numeroColonne columns.
                for (i = 1; i <= rows; i++) //'FORMATTO CELLE
                {
                    ApplyCommandOnRow(myApp, myWorkSheet, i, numeroColonne);

                    if (FlagControllaSERKEY)
                    {
                        if (ControllaRiga(myApp, i, checked((int)numeroColonne), "int=SERKEY", "SERKEY"))
                        {
                            myWorkSheet.Range[myWorkSheet.Cells[i, 1], myWorkSheet.Cells[i, numeroColonne]].Interior.ColorIndex = 3;
                            myWorkSheet.Range[myWorkSheet.Cells[i, 1], myWorkSheet.Cells[i, numeroColonne]].Font.FontStyle = "Grassetto";
                            myWorkSheet.Range[myWorkSheet.Cells[i, 1], myWorkSheet.Cells[i, numeroColonne]].Font.ColorIndex = 2;
                            myWorkSheet.Range[myWorkSheet.Cells[i, 1], myWorkSheet.Cells[i, numeroColonne]].NumberFormat = "@";
                        }
                    }

                    progressDelegate(null, $"Applicazione stili in corso... ({(i * 100L) / rows}%)");
                }

                // Autofit covers the imported block only, from A1 to the last row and
                // numeroColonne.
                myWorkSheet.Range[myWorkSheet.Cells[1, 1], myWorkSheet.Cells[rows, numeroColonne]].Columns.AutoFit();

                progressDelegate(null, "Applicazione stili completata");
                progressDelegate("Generazione foglio Excel", "Creazione del foglio Excel in corso...");
                progressDelegate(null, null);
                System.Threading.Thread.Sleep(50);
                // Output name: last three characters replaced by "xls", "C:\e\out.txt" becoming
                // "C:\e\out.xls". If that file is in use, a free indexed name in the same folder
                // is chosen; otherwise any existing file of that name is deleted before SaveAs.
                appParams.nomefile = Strings.Mid(appParams.nomefile, 1, checked(Strings.Len(appParams.nomefile) - 3)) + "xls";
                //Save
                string nomeFileXlsx = appParams.nomefile;
                if (FilesUtils.CheckIfFileIsInUse(appParams.nomefile))
                {
                    var fi = new System.IO.FileInfo(appParams.nomefile);
                    const bool sfxWithDate = true;
                    var notInUseName = FilesUtils.GetNotInUseFileName(fi.Directory.FullName, PathsUtils.GetValidFileName(fi.FullName, Conversions.ToString(sfxWithDate)) + "-", "", fi.Extension, FilesUtils.NotExistentFileNameIdentifiers.ByIndex);
                    nomeFileXlsx = PathsUtils.CombineWinPath(new[] { fi.Directory.FullName, notInUseName });
                    FilesUtils.TryToDelete(nomeFileXlsx, true);
                }
                else
                    FilesUtils.TryToDelete(nomeFileXlsx);

                // After saving, Excel is maximized and made visible; the instance is left running
                // for the user.
                activeWorkbook.SaveAs(nomeFileXlsx, XlWindowState.xlNormal, "", "", false, false, XlSaveAsAccessMode.xlNoChange, Missing.Value,
                                       Missing.Value, Missing.Value, Missing.Value, Missing.Value);
                excelAppInfo.ExcelApplication.ActiveWindow.WindowState = XlWindowState.xlMaximized;
                excelAppInfo.ExcelApplication.WindowState = XlWindowState.xlMaximized;
                excelAppInfo.ExcelApplication.Visible = true;
                return true;
            }
            catch (Exception ex)
            {
                // The exception is stored for RunWorkerCompleted, logged through the progress
                // channel, and Excel processes created for the run are killed.
                raisedException = ex;
                ExportWorker_ReportLogProgress(ex.ToString(), ExportWorkerProgressInfo.LogTypes.ErrorLog);

                if (excelAppInfo != null)
                    TryToKillProcesses(excelAppInfo.CreatedExcelInstancesPids);
                return false;
            }
        }

        #region New ExportProvider

        /// <summary>
        /// Hands the whole export to the Excel export service, writing output next to the source
        /// file; the service is disposed even when Export throws. Errors are wrapped in
        /// ExportException, which RunWorkerCompleted shows as an alert with the message text rather
        /// than the generic error.
        /// </summary>
        private bool ExportWorker_ExportWithMsExcel_v2(string excFilePath, WriteDataOnClipboard writeDataOnClipboard, System.Threading.SynchronizationContext mainFormSyncContext, ref System.Exception raisedException)
        {
            try
            {
                var fi = new System.IO.FileInfo(excFilePath);
                using (var expSvc = new ExpoExcel.Export.MsExcel.ExportService(MyApp.Logs, MyApp.Settings.ExpoExcel.OpenOfficeLanguageCode, MyApp.Settings.ExpoExcel.CustomMsExcelCulture, writeDataOnClipboard, mainFormSyncContext))
                {
                    expSvc.Export(excFilePath, fi.Directory.FullName);
                }

                return true;
            }
            catch (Exception ex)
            {
                raisedException = new ExportException(ex.Message, ex);
                ExportWorker_ReportLogProgress(ex.ToString(), ExportWorkerProgressInfo.LogTypes.ErrorLog);
                return false;
            }
        }

        /// <summary>
        /// Same contract as the Excel service route, for the OpenOffice Calc service, which takes
        /// no custom Excel culture.
        /// </summary>
        private bool ExportWorker_ExportWithOpenOfficeCalc(string excFilePath, WriteDataOnClipboard writeDataOnClipboard, System.Threading.SynchronizationContext mainFormSyncContext, ref System.Exception raisedException)
        {
            try
            {
                var fi = new System.IO.FileInfo(excFilePath);
                using (var expSvc = new ExpoExcel.Export.OpenOfficeCalc.ExportService(MyApp.Logs, MyApp.Settings.ExpoExcel.OpenOfficeLanguageCode, writeDataOnClipboard, mainFormSyncContext))
                {
                    expSvc.Export(excFilePath, fi.Directory.FullName);
                }

                return true;
            }
            catch (Exception ex)
            {
                raisedException = new ExportException(ex.Message, ex);
                ExportWorker_ReportLogProgress(ex.ToString(), ExportWorkerProgressInfo.LogTypes.ErrorLog);
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Looks for an embedded command in the first min(colsCount, 10) cells of a row of the
        /// active sheet. The positions of "&lt;%%" and "%%&gt;" are taken from column 1 and reused
        /// for every cell, so the tag must sit at the same offset. The first cell whose text parses
        /// as a command is applied and stripped of its tag, and the scan stops. Returns true when a
        /// command was applied; any exception gives false.
        /// </summary>
        private bool ApplyCommandOnRow(Microsoft.Office.Interop.Excel.Application ExcellApp, Worksheet workSheet, long rowIndex, long colsCount)
        {
            try
            {
                bool retVal = false;
                // Cells beyond the tenth are never searched; with no columns the method returns at
                // once.
                var endIndex = checked((int)(colsCount > 10 ? 10 : colsCount));
                if (endIndex < 1)
                    return false;

                var cel = NewLateBinding.LateGet(ExcellApp.ActiveSheet, null, "Cells", new object[] { rowIndex, 1 }, null, null, null);
                object celStyleCmd = NewLateBinding.LateGet(cel, null, "Value", new object[0], null, null, null);

                if (celStyleCmd is null)
                    return false;
                var startCmdTag = celStyleCmd.ToString().IndexOf("<%%");
                if (startCmdTag < 0)
                    return false;
                var endCmdTag = celStyleCmd.ToString().IndexOf("%%>");
                if (endCmdTag < 0)
                    return false;

                for (int cellIndex = 1, loopTo = endIndex; cellIndex <= loopTo; cellIndex++)
                {
                    var cell = NewLateBinding.LateGet(ExcellApp.ActiveSheet, null, "Cells", new object[] { rowIndex, cellIndex }, null, null, null);
                    celStyleCmd = NewLateBinding.LateGet(cell, null, "Value", new object[0], null, null, null);
                    if (celStyleCmd != null)
                    {
                        // For "<%%CMD%%>Total" the tag starts at 0 and its end at 6, so Substring
                        // gives "<%%CMD" and removing the opener leaves "CMD" for
                        // RowCommandInfo.GetNew; a null result means the text is not a command and
                        // the next cell is tried.
                        var rawCmdString = celStyleCmd.ToString().Substring(startCmdTag, endCmdTag - startCmdTag).ReplaceStart("<%%", "", StringComparison.OrdinalIgnoreCase).ReplaceEnd("%%>", "", StringComparison.OrdinalIgnoreCase);
                        var cmdInfo = RowCommandInfo.GetNew(rawCmdString);
                        if (cmdInfo != null)
                        {
                            //Processa il comando riga o intestazione
                            switch (cmdInfo.CommandName.ToUpper())
                            {
                                // HEADER reads IEC into IncludeEmptyCells and LCK into
                                // LockRowScroll; ROW reads F_BOLD into Font_Bold. Value "1" is
                                // true and anything else false, while an absent key stays null and
                                // that part is skipped. Command and key names ignore case; other
                                // names are ignored.
                                case "HEADER":
                                    {
                                        var style = new HeaderStyleCommandInfo();
                                        foreach (var v in cmdInfo.Parameters)
                                        {
                                            switch (v.Key.ToUpper())
                                            {
                                                case "IEC":
                                                    {
                                                        style.IncludeEmptyCells = v.Value == "1" ? true : false;
                                                        break;
                                                    }
                                                case "LCK":
                                                    {
                                                        style.LockRowScroll = v.Value == "1" ? true : false;
                                                        break;
                                                    }
                                            }
                                        }
                                        // The checked short cast makes rows past 32767 overflow,
                                        // and the catch then returns false.
                                        this.ApplyHeaderStyleOnRow(ExcellApp, workSheet, checked((short)rowIndex), colsCount, style);
                                        break;
                                    }
                                case "ROW":
                                    {
                                        var style = new RowStyleCommandInfo();
                                        foreach (var v in cmdInfo.Parameters)
                                        {
                                            switch (v.Key.ToUpper())
                                            {
                                                case "F_BOLD":
                                                    {
                                                        style.Font_Bold = v.Value == "1" ? true : false;
                                                        break;
                                                    }
                                            }
                                        }
                                        this.ApplyRowStyleOnRow(ExcellApp, workSheet, checked((short)rowIndex), colsCount, style);
                                        break;
                                    }
                            }
                            //Elimina comando dal contenuto cella
                            var mtch = celStyleCmd.ToString().Substring(startCmdTag, endCmdTag - startCmdTag + ("%%>").Length);
                            // Removes the whole tag, opener to closer: from "<%%CMD%%>Total" the
                            // 9-character "<%%CMD%%>" goes and "Total" is written back to the
                            // cell.
                            celStyleCmd = celStyleCmd.ToString().Replace(mtch, string.Empty, true);
                            //Aggiorna la cella con il contenuto cleaned
                            cell = NewLateBinding.LateGet(ExcellApp.ActiveSheet, null, "Cells", new object[] { rowIndex, cellIndex }, null, null, null);
                            NewLateBinding.LateSetComplex(cell, null, "Value", new[] { celStyleCmd }, null, null, false, true);
                            retVal = true;
                            break;
                        }
                    }
                }

                return retVal;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Applies the header look (fill, font style, font colour, text format) and optionally
        /// freezes panes. The range for column k always starts at column 1, so styling column k
        /// restyles columns 1 to k: with A and C filled, B empty and IncludeEmptyCells false, the
        /// step for C still covers B.
        /// </summary>
        private void ApplyHeaderStyleOnRow(Microsoft.Office.Interop.Excel.Application ExcellApp, Worksheet workSheet, short rowIndex, long maxColIndex, HeaderStyleCommandInfo headerStyle)
        {
            if (headerStyle.IncludeEmptyCells.HasValue)
            {
                for (int cellIndex = 1, loopTo = checked((int)maxColIndex); cellIndex <= loopTo; cellIndex++)
                {
                    var cell = workSheet.Range[workSheet.Cells[rowIndex, 1], workSheet.Cells[rowIndex, cellIndex]];

                    var rowCell = NewLateBinding.LateGet(ExcellApp.ActiveSheet, null, "Cells", new object[] { rowIndex, cellIndex }, null, null, null);
                    if (NewLateBinding.LateGet(rowCell, null, "Value", new object[0], null, null, null) != null || headerStyle.IncludeEmptyCells.Value)
                    {
                        cell.Interior.ColorIndex = 3;
                        cell.Font.FontStyle = "Grassetto";
                        cell.Font.ColorIndex = 2;
                        cell.NumberFormat = "@";
                        cell = null;
                    }
                }
            }
            // With LCK present the split is placed below rowIndex and FreezePanes takes the LCK
            // value, so LCK=0 sets the split without freezing.
            if (headerStyle.LockRowScroll.HasValue)
            {
                var winAppCurr = ExcellApp.ActiveWindow;
                winAppCurr.SplitColumn = 0;
                winAppCurr.SplitRow = rowIndex;
                winAppCurr.FreezePanes = headerStyle.LockRowScroll.Value;
            }
        }

        /// <summary>
        /// Sets the font style on the range from column 1 to each column whose cell has a value,
        /// with the same growing range as the header style; it runs only when F_BOLD was given.
        /// </summary>
        private void ApplyRowStyleOnRow(Microsoft.Office.Interop.Excel.Application ExcellApp, Worksheet workSheet, short rowIndex, long maxColIndex, RowStyleCommandInfo rowStyle)
        {
            if (rowStyle.Font_Bold.HasValue)
            {
                for (int cellIndex = 1, loopTo = checked((int)maxColIndex); cellIndex <= loopTo; cellIndex++)
                {
                    var cell = workSheet.Range[workSheet.Cells[rowIndex, 1], workSheet.Cells[rowIndex, cellIndex]];

                    var rowCell = NewLateBinding.LateGet(ExcellApp.ActiveSheet, null, "Cells", new object[] { rowIndex, cellIndex }, null, null, null);
                    if (NewLateBinding.LateGet(rowCell, null, "Value", new object[0], null, null, null) != null)
                    {
                        cell.Font.FontStyle = "Grassetto";
                        cell = null;
                    }
                }
            }
        }

        /// <summary>
        /// Checks at most the first 30 columns of the row on the active sheet; the first cell equal
        /// to txtCercato, compared as text, is replaced by txtReplace and true is returned. No
        /// match or any exception returns false.
        /// </summary>
        private bool ControllaRiga(Microsoft.Office.Interop.Excel.Application ExcellApp, long NrRiga, int NrColonne, string txtCercato, string txtReplace)
        {
            bool retVal = false;
            try
            {
                int ultimaColonna = 30;
                if (NrColonne <= 30)
                    ultimaColonna = NrColonne;
                for (int colonna = 1; colonna <= ultimaColonna; colonna += 1)
                {
                    var cell = NewLateBinding.LateGet(ExcellApp.ActiveSheet, null, "Cells", new object[] { NrRiga, colonna }, null, null, null);
                    if (Operators.ConditionalCompareObjectEqual(NewLateBinding.LateGet(cell, null, "Value", new object[0], null, null, null), txtCercato, false))
                    {
                        cell = NewLateBinding.LateGet(ExcellApp.ActiveSheet, null, "Cells", new object[] { NrRiga, colonna }, null, null, null);
                        NewLateBinding.LateSetComplex(cell, null, "Value", new object[] { txtReplace }, null, null, false, true);
                        retVal = true;
                        break;
                    }
                }

                return retVal;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads one style line. "N{" starts style N: NomeStile becomes the text before the brace
        /// and ArrStili is resized to N + 1 entries, keeping existing ones, so "3{" gives four
        /// slots. "name=value" sets one property of the current style, the name matched without
        /// case; unknown names are ignored. Values stay strings and are parsed when a cell or sheet
        /// uses them. Styles should be declared in ascending order, as a lower number shrinks the
        /// array and drops higher entries.
        /// </summary>
        private void CreaStili(ref ApplicationParametersInfo appParams, string riga)
        {
            string lenn;
            if (Strings.InStr(riga, "{", CompareMethod.Binary) != 0)
            {
                lenn = Conversions.ToString(Strings.InStr(riga, "{", CompareMethod.Binary));
                appParams.NomeStile = Strings.Mid(riga, 1, checked((int)Math.Round(Conversions.ToDouble(lenn) - 1.0d)));
                appParams.ArrStili = (ExcelItemStyleInfo[])Utils.CopyArray(appParams.ArrStili, new ExcelItemStyleInfo[checked(Conversions.ToShort(appParams.NomeStile) + 1)]);
            }

            // Property lines split at the first '=': "font-size=10" stores "10" as FontSize of
            // style NomeStile, and a value may itself contain '='.
            if (Strings.InStr(riga, "=", CompareMethod.Binary) != 0)
            {
                lenn = Conversions.ToString(Strings.InStr(riga, "=", CompareMethod.Binary));
                var nomeProprietaStile = Strings.Mid(riga, 1, checked((int)Math.Round(Conversions.ToDouble(lenn) - 1.0d)));
                var valProprietaStile = Strings.Mid(riga, checked((int)Math.Round(Conversions.ToDouble(lenn) + 1.0d)));
                string nomeProprietaStileLC = Strings.LCase(nomeProprietaStile);
                switch (nomeProprietaStileLC)
                {
                    case "allineamento_oriz":
                        appParams.ArrStili[Conversions.ToShort(appParams.NomeStile)].AllineamentoOriz = valProprietaStile;
                        break;
                    case "allineamento_vert":
                        appParams.ArrStili[Conversions.ToShort(appParams.NomeStile)].AllineamentoVert = valProprietaStile;
                        break;
                    case "background-color":
                        appParams.ArrStili[Conversions.ToShort(appParams.NomeStile)].BackgroundColor = valProprietaStile;
                        break;
                    case "border":
                        appParams.ArrStili[Conversions.ToShort(appParams.NomeStile)].Border = valProprietaStile;
                        break;
                    case "color":
                        appParams.ArrStili[Conversions.ToShort(appParams.NomeStile)].Color = valProprietaStile;
                        break;
                    case "controllo_testo":
                        appParams.ArrStili[Conversions.ToShort(appParams.NomeStile)].ControlloTesto = valProprietaStile;
                        break;
                    case "font":
                        appParams.ArrStili[Conversions.ToShort(appParams.NomeStile)].Font = valProprietaStile;
                        break;
                    case "grassetto":
                        appParams.ArrStili[Conversions.ToShort(appParams.NomeStile)].Grassetto = valProprietaStile;
                        break;
                    case "corsivo":
                        appParams.ArrStili[Conversions.ToShort(appParams.NomeStile)].Corsivo = valProprietaStile;
                        break;
                    case "sottolineato":
                        appParams.ArrStili[Conversions.ToShort(appParams.NomeStile)].Sottolineato = valProprietaStile;
                        break;
                    case "font-size":
                        appParams.ArrStili[Conversions.ToShort(appParams.NomeStile)].FontSize = valProprietaStile;
                        break;
                    case "unionecelle":
                        appParams.ArrStili[Conversions.ToShort(appParams.NomeStile)].UnioneCelle = valProprietaStile;
                        break;
                    case "row-size":
                        appParams.ArrStili[Conversions.ToShort(appParams.NomeStile)].RowSize = valProprietaStile;
                        break;
                    case "tipo":
                        appParams.ArrStili[Conversions.ToShort(appParams.NomeStile)].Tipo = valProprietaStile;
                        break;
                    case "decimali":
                        appParams.ArrStili[Conversions.ToShort(appParams.NomeStile)].Decimali = valProprietaStile;
                        break;
                    case "formato-numero":
                        appParams.ArrStili[Conversions.ToShort(appParams.NomeStile)].FormatoNumero = valProprietaStile;
                        break;
                    case "altezza_adattamento_riga":
                        appParams.ArrStili[Conversions.ToShort(appParams.NomeStile)].AltezzaAdattamentoRiga = valProprietaStile;
                        break;
                    case "lunghezza_max_riga":
                        appParams.ArrStili[Conversions.ToShort(appParams.NomeStile)].LunghezzaMaxRiga = valProprietaStile;
                        break;
                    case "testo_capo":
                        appParams.ArrStili[Conversions.ToShort(appParams.NomeStile)].TestoCapo = valProprietaStile;
                        break;
                    case "borderleft":
                        appParams.ArrStili[Conversions.ToShort(appParams.NomeStile)].BorderLeft = valProprietaStile;
                        break;
                    case "borderright":
                        appParams.ArrStili[Conversions.ToShort(appParams.NomeStile)].BorderRight = valProprietaStile;
                        break;
                    case "bordertop":
                        appParams.ArrStili[Conversions.ToShort(appParams.NomeStile)].BorderTop = valProprietaStile;
                        break;
                    case "borderdown":
                        appParams.ArrStili[Conversions.ToShort(appParams.NomeStile)].BorderDown = valProprietaStile;
                        break;
                    case "margintop_print":
                        appParams.ArrStili[Conversions.ToShort(appParams.NomeStile)].MarginTop = valProprietaStile;
                        break;
                    case "margindown_print":
                        appParams.ArrStili[Conversions.ToShort(appParams.NomeStile)].MarginDown = valProprietaStile;
                        break;
                    case "marginleft_print":
                        appParams.ArrStili[Conversions.ToShort(appParams.NomeStile)].MarginLeft = valProprietaStile;
                        break;
                    case "marginright_print":
                        appParams.ArrStili[Conversions.ToShort(appParams.NomeStile)].MarginRight = valProprietaStile;
                        break;
                    case "headermargin_print":
                        appParams.ArrStili[Conversions.ToShort(appParams.NomeStile)].HeaderMargin = valProprietaStile;
                        break;
                    case "footermargin_print":
                        appParams.ArrStili[Conversions.ToShort(appParams.NomeStile)].FooterMargin = valProprietaStile;
                        break;
                    case "orizalign_print":
                        appParams.ArrStili[Conversions.ToShort(appParams.NomeStile)].OrizAlign = valProprietaStile;
                        break;
                }
            }
        }

        private void AggiungiFoglio(ref ApplicationParametersInfo appParams, ExcelAppInfo excelAppInfo, Workbook activeWorkbook, string riga)
        {
            int len;
            // The style number is everything after the first bar: "@FOGLIO_INI|3" takes margins
            // from ArrStili[3], which must already be declared.
            if (Strings.InStr(riga, "|", CompareMethod.Binary) != 0)
            {
                len = Strings.InStr(riga, "|", CompareMethod.Binary);
                int index = Conversions.ToInteger(Strings.Mid(riga, checked(len + 1)));
                appParams.ArrFogli[0].FooterMargin = appParams.ArrStili[index].FooterMargin;
                appParams.ArrFogli[0].HeaderMargin = appParams.ArrStili[index].HeaderMargin;
                appParams.ArrFogli[0].MarginDown = appParams.ArrStili[index].MarginDown;
                appParams.ArrFogli[0].MarginLeft = appParams.ArrStili[index].MarginLeft;
                appParams.ArrFogli[0].MarginRight = appParams.ArrStili[index].MarginRight;
                appParams.ArrFogli[0].MarginTop = appParams.ArrStili[index].MarginTop;
                appParams.ArrFogli[0].OrizAlign = appParams.ArrStili[index].OrizAlign;
            }

            if (Strings.InStr(riga, "=", CompareMethod.Binary) != 0)
            {
                len = Strings.InStr(riga, "=", CompareMethod.Binary);
                string LeftSX = Strings.Mid(riga, 1, checked(len - 1));
                string RigthDX = Strings.Mid(riga, checked(len + 1));
                switch (LeftSX ?? "")
                {
                    case "NOME":
                        {
                            // An empty name becomes "Hotel" plus the running nrFoglio counter,
                            // which then advances; NomeFoglio follows the chosen name.
                            if (Operators.CompareString(RigthDX, "", false) == 0)
                            {
                                appParams.ArrFogli[0].Nome = "Hotel" + Conversions.ToString((int)appParams.nrFoglio);
                                appParams.NomeFoglio = appParams.ArrFogli[0].Nome;
                                appParams.nrFoglio = checked((short)(appParams.nrFoglio + 1));
                                break;
                            }
                            else
                            {
                                // A requested name already used by a sheet gets "_1", "_2" and so
                                // on appended cumulatively: if "Prezzi" and "Prezzi_1" both exist,
                                // the result is "Prezzi_1_2".
                                string referringTo = RigthDX;
                                var historyIndex = new System.Collections.Generic.Dictionary<string, string>();
                                foreach (var wksheet in activeWorkbook.Sheets)
                                {
                                    var name = Conversions.ToString(NewLateBinding.LateGet((wksheet), null, "Name", new object[0], null, null, null));
                                    if (!historyIndex.ContainsKey(name))
                                        historyIndex.Add(name, name);
                                }
                                var indexHstr = 1;
                                while (historyIndex.ContainsKey(referringTo))
                                {
                                    referringTo = referringTo + "_" + indexHstr.ToString();
                                    indexHstr = checked(indexHstr + 1);
                                }
                                RigthDX = referringTo;
                            }
                            appParams.ArrFogli[0].Nome = RigthDX;
                            appParams.NomeFoglio = appParams.ArrFogli[0].Nome;
                            break;
                        }
                    case "ORIENTAMENTO":
                        {
                            appParams.ArrFogli[0].Orientamento = RigthDX;
                            break;
                        }
                    case "LARGHEZZA_COLONNA":
                        {
                            appParams.ArrFogli[0].LarghezzaColonne = RigthDX;
                            break;
                        }
                }
            }

            if (Operators.CompareString(riga, "@FOGLIO_FIN", false) == 0)
            {
                // Sheets.Add with every argument missing inserts the new sheet before the active
                // one, then it takes the collected name.
                var myWorkSheet = (Worksheet)activeWorkbook.Sheets.Add(Missing.Value, Missing.Value, Missing.Value, Missing.Value);
                myWorkSheet.Name = appParams.ArrFogli[0].Nome;
                // Orientation "ORIZZONTALE", in any case, gives landscape; any other non-empty
                // value gives portrait.
                if (Operators.CompareString(appParams.ArrFogli[0].Orientamento, "", false) != 0)
                {
                    if (Operators.CompareString(Strings.UCase(appParams.ArrFogli[0].Orientamento), "ORIZZONTALE", false) == 0)
                        myWorkSheet.PageSetup.Orientation = XlPageOrientation.xlLandscape;
                    else
                        myWorkSheet.PageSetup.Orientation = XlPageOrientation.xlPortrait;
                }
                // Non-empty margins are read as centimetres and converted with
                // CentimetersToPoints; OrizAlign is converted to a Boolean for CenterHorizontally.
                if (Operators.CompareString(appParams.ArrFogli[0].FooterMargin, "", false) != 0)
                    NewLateBinding.LateSetComplex(NewLateBinding.LateGet(activeWorkbook.Sheets[appParams.NomeFoglio], null, "PageSetup", new object[0], null, null, null), null, "FooterMargin", new object[] { excelAppInfo.ExcelApplication.CentimetersToPoints(Conversions.ToDouble(appParams.ArrFogli[0].FooterMargin)) }, null, null, false, true);
                if (Operators.CompareString(appParams.ArrFogli[0].HeaderMargin, "", false) != 0)
                    NewLateBinding.LateSetComplex(NewLateBinding.LateGet(activeWorkbook.Sheets[appParams.NomeFoglio], null, "PageSetup", new object[0], null, null, null), null, "HeaderMargin", new object[] { excelAppInfo.ExcelApplication.CentimetersToPoints(Conversions.ToDouble(appParams.ArrFogli[0].HeaderMargin)) }, null, null, false, true);
                if (Operators.CompareString(appParams.ArrFogli[0].MarginTop, "", false) != 0)
                    NewLateBinding.LateSetComplex(NewLateBinding.LateGet(activeWorkbook.Sheets[appParams.NomeFoglio], null, "PageSetup", new object[0], null, null, null), null, "TopMargin", new object[] { excelAppInfo.ExcelApplication.CentimetersToPoints(Conversions.ToDouble(appParams.ArrFogli[0].MarginTop)) }, null, null, false, true);
                if (Operators.CompareString(appParams.ArrFogli[0].MarginLeft, "", false) != 0)
                    NewLateBinding.LateSetComplex(NewLateBinding.LateGet(activeWorkbook.Sheets[appParams.NomeFoglio], null, "PageSetup", new object[0], null, null, null), null, "LeftMargin", new object[] { excelAppInfo.ExcelApplication.CentimetersToPoints(Conversions.ToDouble(appParams.ArrFogli[0].MarginLeft)) }, null, null, false, true);
                if (Operators.CompareString(appParams.ArrFogli[0].MarginDown, "", false) != 0)
                    NewLateBinding.LateSetComplex(NewLateBinding.LateGet(activeWorkbook.Sheets[appParams.NomeFoglio], null, "PageSetup", new object[0], null, null, null), null, "BottomMargin", new object[] { excelAppInfo.ExcelApplication.CentimetersToPoints(Conversions.ToDouble(appParams.ArrFogli[0].MarginDown)) }, null, null, false, true);
                if (Operators.CompareString(appParams.ArrFogli[0].MarginRight, "", false) != 0)
                    NewLateBinding.LateSetComplex(NewLateBinding.LateGet(activeWorkbook.Sheets[appParams.NomeFoglio], null, "PageSetup", new object[0], null, null, null), null, "RightMargin", new object[] { excelAppInfo.ExcelApplication.CentimetersToPoints(Conversions.ToDouble(appParams.ArrFogli[0].MarginRight)) }, null, null, false, true);
                if (Operators.CompareString(appParams.ArrFogli[0].OrizAlign, "", false) != 0)
                    NewLateBinding.LateSetComplex(NewLateBinding.LateGet(activeWorkbook.Sheets[appParams.NomeFoglio], null, "PageSetup", new object[0], null, null, null), null, "CenterHorizontally", new object[] { Conversions.ToBoolean(appParams.ArrFogli[0].OrizAlign) }, null, null, false, true);
                // Widths are ";"-separated "cols:width" pairs with two-digit column numbers:
                // "02:15;04-06:20" sets column 2 to 15 and columns 4 to 6 to 20. A left part of
                // any other length is ignored, and the third character of a range can be any
                // separator.
                if (Operators.CompareString(appParams.ArrFogli[0].LarghezzaColonne, "", false) != 0)
                {
                    var couplesList = Strings.Split(appParams.ArrFogli[0].LarghezzaColonne, ";", -1, CompareMethod.Binary);
                    for (int i = 0, loopTo = Information.UBound(couplesList, 1); i <= loopTo; i++)
                    {
                        var couple = couplesList[i];
                        len = -1;
                        if (Strings.InStr(couple, ":", CompareMethod.Binary) != 0)
                        {
                            len = Strings.InStr(couple, ":", CompareMethod.Binary);
                            string cellToResize = Strings.Mid(couple, 1, checked(len - 1));
                            var cellWidth = Conversions.ToShort(Strings.Mid(couple, checked(len + 1)));
                            if (Strings.Len(cellToResize) == 2)
                                NewLateBinding.LateSetComplex(myWorkSheet.Columns[Conversions.ToShort(cellToResize)], null, "ColumnWidth", new object[] { cellWidth }, null, null, false, true);
                            else if (Strings.Len(cellToResize) == 5)
                            {
                                var cellToResizeFrom = Conversions.ToShort(Strings.Mid(cellToResize, 1, 2));
                                var cellToResizeTo = Conversions.ToShort(Strings.Mid(cellToResize, 4, 2));
                                for (int cellIndex = cellToResizeFrom, loopTo1 = cellToResizeTo; cellIndex <= loopTo1; cellIndex++)
                                    NewLateBinding.LateSetComplex(myWorkSheet.Columns[cellIndex], null, "ColumnWidth", new object[] { cellWidth }, null, null, false, true);
                            }
                        }
                    }
                }

                // A fresh SheetInfo starts the next sheet block so no setting carries over.
                appParams.ArrFogli = new[] { new SheetInfo() };
            }
        }

        /// <summary>
        /// Writes one source line into row appParams.Row: the text is trimmed, split on tabs, and
        /// cell i goes to column i + 1. "value|style" cells split at the first bar and are written
        /// with that style; cells without a bar are written only if non-empty.
        /// "Cod\tDescr|3\t\t12|7" writes column 1 plain, column 2 with style 3, skips column 3 and
        /// writes column 4 with style 7. Trim also removes leading tabs, which moves later cells
        /// left.
        /// </summary>
        private void ScriviRiga(ref ApplicationParametersInfo appParams, ExpoExcel.Export.MsExcel.ExcelAppInfo appInfo, Workbook workbook, Worksheet myWorkSheet, string riga, string simboloValuta)
        {
            try
            {
                var cells = riga.NotNull().Trim().Split('\t');
                var ultimaCella = checked((short)cells.GetUpperBound(0));
                for (short i = 0, loopTo = ultimaCella; i <= loopTo; i = checked((short)(i + 1)))
                {
                    short posSeparatore;
                    string valore, stile;
                    if (Strings.InStr(cells[i], "|", CompareMethod.Binary) != 0)
                    {
                        posSeparatore = checked((short)Strings.InStr(cells[i], "|", CompareMethod.Binary));
                        valore = Strings.Trim(Strings.Mid(cells[i], 1, checked(posSeparatore - 1)));
                        stile = Strings.Trim(Strings.Mid(cells[i], checked(posSeparatore + 1)));
                        // Pauses in an attached debugger for style codes longer than two
                        // characters; without a debugger nothing happens.
                        if (stile.Length > 2 && Debugger.IsAttached)
                            Debugger.Break();
                        ScriviCella(ref appParams, appInfo, workbook, checked((short)(i + 1)), valore, simboloValuta, stile);
                    }
                    else if (!cells[i].IsEmpty())
                    {
                        valore = cells[i];
                        ScriviCella(ref appParams, appInfo, workbook, checked((short)(i + 1)), valore, simboloValuta);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Without a style the value is written as is. With one, the cell is fetched and each
        /// non-empty property of ArrStili[stile] is applied in turn: alignment, fill, borders,
        /// font, merging, row height, number format and wrapping, then the value is written. A
        /// numeric format (Decimali or FormatoNumero) makes the value be written as a Double, so a
        /// non-numeric value throws and the error reaches the catch in
        /// ExportWorker_WorkWithListini.
        /// </summary>
        private void ScriviCella(ref ApplicationParametersInfo appParams, ExpoExcel.Export.MsExcel.ExcelAppInfo excelAppInfo, Workbook activeExcelWorkbook, short colonna, string valore, string simboloValuta, string stile = "")
        {
            short upb = 0;

            try
            {
                // Late-bound Cells(Row, colonna) = valore on the sheet named NomeFoglio: the last
                // argument of the set call is the value, the others are indices.
                if (stile.IsEmpty())
                    NewLateBinding.LateSetComplex(activeExcelWorkbook.Sheets[appParams.NomeFoglio], null, "Cells", new object[] { appParams.Row, colonna, valore }, null, null, false, true);
                else
                {
                    object sheet = NewLateBinding.LateGet(activeExcelWorkbook.Sheets[appParams.NomeFoglio], null, "Cells", new object[] { appParams.Row, colonna }, null, null, null);
                    string valoreStile;
                    if (Operators.CompareString(appParams.ArrStili[Conversions.ToShort(stile)].AllineamentoOriz, "", false) != 0)
                    {
                        valoreStile = Strings.LCase(appParams.ArrStili[Conversions.ToShort(stile)].AllineamentoOriz);
                        // Horizontal values are lowered first, so "Centro" works; vertical values
                        // are matched exactly as written. Unknown values leave alignment
                        // unchanged.
                        switch (valoreStile ?? "")
                        {
                            case "centro":
                                {
                                    NewLateBinding.LateSet(sheet, null, "HorizontalAlignment", new object[] { Constants.xlCenter }, null, null);
                                    break;
                                }
                            case "destra":
                                {
                                    NewLateBinding.LateSet(sheet, null, "HorizontalAlignment", new object[] { Constants.xlRight }, null, null);
                                    break;
                                }
                            case "sinistra":
                                {
                                    NewLateBinding.LateSet(sheet, null, "HorizontalAlignment", new object[] { Constants.xlLeft }, null, null);
                                    break;
                                }
                        }
                    }

                    if (Operators.CompareString(appParams.ArrStili[Conversions.ToShort(stile)].AllineamentoVert, "", false) != 0)
                    {
                        valoreStile = appParams.ArrStili[Conversions.ToShort(stile)].AllineamentoVert;
                        switch (valoreStile ?? "")
                        {
                            case "basso":
                                {
                                    NewLateBinding.LateSet(sheet, null, "VerticalAlignment", new object[] { Constants.xlBottom }, null, null);
                                    break;
                                }
                            case "centro":
                                {
                                    NewLateBinding.LateSet(sheet, null, "VerticalAlignment", new object[] { Constants.xlCenter }, null, null);
                                    break;
                                }
                            case "alto":
                                {
                                    NewLateBinding.LateSet(sheet, null, "VerticalAlignment", new object[] { Constants.xlTop }, null, null);
                                    break;
                                }
                        }
                    }

                    if (Operators.CompareString(appParams.ArrStili[Conversions.ToShort(stile)].BackgroundColor, "", false) != 0)
                        NewLateBinding.LateSetComplex(NewLateBinding.LateGet(sheet, null, "Interior", new object[0], null, null, null), null, "ColorIndex", new object[] { Conversions.ToShort(appParams.ArrStili[Conversions.ToShort(stile)].BackgroundColor) }, null, null, false, true);
                    // Border without merging: 2 or more gives thick, exactly 1 thin, other values
                    // nothing. With UnioneCelle, characters 1-2 and 4-5 give the first and last
                    // column, e.g. "02-05", and border 2 gives thick, anything else thin, on those
                    // columns of the current row.
                    if (Operators.CompareString(appParams.ArrStili[Conversions.ToShort(stile)].Border, "", false) != 0)
                    {
                        if (Operators.CompareString(appParams.ArrStili[Conversions.ToShort(stile)].UnioneCelle, "", false) == 0)
                        {
                            double bord = Conversions.ToDouble(appParams.ArrStili[Conversions.ToShort(stile)].Border);
                            if (bord >= 2.0)
                                NewLateBinding.LateSetComplex(NewLateBinding.LateGet(sheet, null, "Borders", new object[0], null, null, null), null, "Weight", new object[] { XlBorderWeight.xlThick }, null, null, false, true);
                            else if (bord == 1.0)
                                NewLateBinding.LateSetComplex(NewLateBinding.LateGet(sheet, null, "Borders", new object[0], null, null, null), null, "Weight", new object[] { XlBorderWeight.xlThin }, null, null, false, true);
                        }
                        else
                        {
                            short mergeC = 0, mergeR = 0;
                            if (Versioned.IsNumeric(Strings.Mid(appParams.ArrStili[Conversions.ToShort(stile)].UnioneCelle, 1, 2)))
                                mergeC = Conversions.ToShort(Strings.Mid(appParams.ArrStili[Conversions.ToShort(stile)].UnioneCelle, 1, 2));
                            if (Versioned.IsNumeric(Strings.Mid(appParams.ArrStili[Conversions.ToShort(stile)].UnioneCelle, 4, 2)))
                                mergeR = Conversions.ToShort(Strings.Mid(appParams.ArrStili[Conversions.ToShort(stile)].UnioneCelle, 4, 2));
                            var border = Conversions.ToDouble(appParams.ArrStili[Conversions.ToShort(stile)].Border);
                            if (border == 2.0)
                            {
                                if (mergeC != 0 & mergeR != 0)
                                {
                                    var ws = (Worksheet)activeExcelWorkbook.Sheets[appParams.NomeFoglio];
                                    ws.Range[ws.Cells[appParams.Row, mergeC], ws.Cells[appParams.Row, mergeR]].Borders.Weight = XlBorderWeight.xlThick;
                                }
                            }
                            else if (mergeC != 0 & mergeR != 0)
                            {
                                var ws = (Worksheet)activeExcelWorkbook.Sheets[appParams.NomeFoglio];
                                ws.Range[ws.Cells[appParams.Row, mergeC], ws.Cells[appParams.Row, mergeR]].Borders.Weight = XlBorderWeight.xlThin;
                            }
                        }
                    }

                    // Each edge border value of 2 gives a thick edge; any other non-empty number
                    // gives thin.
                    if (Operators.CompareString(appParams.ArrStili[Conversions.ToShort(stile)].BorderDown, "", false) != 0)
                        if (Conversions.ToDouble(appParams.ArrStili[Conversions.ToShort(stile)].BorderDown) == 2.0)
                            NewLateBinding.LateSetComplex(NewLateBinding.LateGet(sheet, null, "Borders", new object[] { XlBordersIndex.xlEdgeBottom }, null, null, null), null, "Weight", new object[] { XlBorderWeight.xlThick }, null, null, false, true);
                        else
                            NewLateBinding.LateSetComplex(NewLateBinding.LateGet(sheet, null, "Borders", new object[] { XlBordersIndex.xlEdgeBottom }, null, null, null), null, "Weight", new object[] { XlBorderWeight.xlThin }, null, null, false, true);
                    if (Operators.CompareString(appParams.ArrStili[Conversions.ToShort(stile)].BorderTop, "", false) != 0)
                        if (Conversions.ToDouble(appParams.ArrStili[Conversions.ToShort(stile)].BorderTop) == 2.0)
                            NewLateBinding.LateSetComplex(NewLateBinding.LateGet(sheet, null, "Borders", new object[] { XlBordersIndex.xlEdgeTop }, null, null, null), null, "Weight", new object[] { XlBorderWeight.xlThick }, null, null, false, true);
                        else
                            NewLateBinding.LateSetComplex(NewLateBinding.LateGet(sheet, null, "Borders", new object[] { XlBordersIndex.xlEdgeTop }, null, null, null), null, "Weight", new object[] { XlBorderWeight.xlThin }, null, null, false, true);
                    if (Operators.CompareString(appParams.ArrStili[Conversions.ToShort(stile)].BorderRight, "", false) != 0)
                        if (Conversions.ToDouble(appParams.ArrStili[Conversions.ToShort(stile)].BorderRight) == 2.0)
                            NewLateBinding.LateSetComplex(NewLateBinding.LateGet(sheet, null, "Borders", new object[] { XlBordersIndex.xlEdgeRight }, null, null, null), null, "Weight", new object[] { XlBorderWeight.xlThick }, null, null, false, true);
                        else
                            NewLateBinding.LateSetComplex(NewLateBinding.LateGet(sheet, null, "Borders", new object[] { XlBordersIndex.xlEdgeRight }, null, null, null), null, "Weight", new object[] { XlBorderWeight.xlThin }, null, null, false, true);
                    if (Operators.CompareString(appParams.ArrStili[Conversions.ToShort(stile)].BorderLeft, "", false) != 0)
                        if (Conversions.ToDouble(appParams.ArrStili[Conversions.ToShort(stile)].BorderLeft) == 2.0)
                            NewLateBinding.LateSetComplex(NewLateBinding.LateGet(sheet, null, "Borders", new object[] { XlBordersIndex.xlEdgeLeft }, null, null, null), null, "Weight", new object[] { XlBorderWeight.xlThick }, null, null, false, true);
                        else
                            NewLateBinding.LateSetComplex(NewLateBinding.LateGet(sheet, null, "Borders", new object[] { XlBordersIndex.xlEdgeLeft }, null, null, null), null, "Weight", new object[] { XlBorderWeight.xlThin }, null, null, false, true);
                    if (Operators.CompareString(appParams.ArrStili[Conversions.ToShort(stile)].Color, "", false) != 0)
                        NewLateBinding.LateSetComplex(NewLateBinding.LateGet(sheet, null, "Font", new object[0], null, null, null), null, "ColorIndex", new object[] { Conversions.ToShort(appParams.ArrStili[Conversions.ToShort(stile)].Color) }, null, null, false, true);
                    if (Operators.CompareString(appParams.ArrStili[Conversions.ToShort(stile)].Font, "", false) != 0)
                        NewLateBinding.LateSetComplex(NewLateBinding.LateGet(sheet, null, "Font", new object[0], null, null, null), null, "Name", new object[] { appParams.ArrStili[Conversions.ToShort(stile)].Font }, null, null, false, true);
                    if (Operators.CompareString(appParams.ArrStili[Conversions.ToShort(stile)].FontSize, "", false) != 0)
                        if (Versioned.IsNumeric(appParams.ArrStili[Conversions.ToShort(stile)].FontSize))
                            NewLateBinding.LateSetComplex(NewLateBinding.LateGet(sheet, null, "Font", new object[0], null, null, null), null, "Size", new object[] { Conversions.ToShort(appParams.ArrStili[Conversions.ToShort(stile)].FontSize) }, null, null, false, true);
                    if (Operators.CompareString(appParams.ArrStili[Conversions.ToShort(stile)].Grassetto, "", false) != 0)
                        NewLateBinding.LateSetComplex(NewLateBinding.LateGet(sheet, null, "Font", new object[0], null, null, null), null, "Bold", new object[] { Conversions.ToBoolean(appParams.ArrStili[Conversions.ToShort(stile)].Grassetto) }, null, null, false, true);
                    if (Operators.CompareString(appParams.ArrStili[Conversions.ToShort(stile)].Corsivo, "", false) != 0)
                        NewLateBinding.LateSetComplex(NewLateBinding.LateGet(sheet, null, "Font", new object[0], null, null, null), null, "Italic", new object[] { Conversions.ToBoolean(appParams.ArrStili[Conversions.ToShort(stile)].Corsivo) }, null, null, false, true);
                    if (Operators.CompareString(appParams.ArrStili[Conversions.ToShort(stile)].Sottolineato, "", false) != 0)
                        NewLateBinding.LateSetComplex(NewLateBinding.LateGet(sheet, null, "Font", new object[0], null, null, null), null, "Underline", new object[] { Conversions.ToBoolean(appParams.ArrStili[Conversions.ToShort(stile)].Sottolineato) }, null, null, false, true);
                    // UnioneCelle "CC-CC-RR" merges the two column numbers over RR rows. With Row
                    // 5 and "01-04-03" the range A5:D7 is merged and Row moves to 7, so later
                    // cells and rows are written below the merge; without the row part only the
                    // current row is merged. The merge runs before the value is written.
                    if (Operators.CompareString(appParams.ArrStili[Conversions.ToShort(stile)].UnioneCelle, "", false) != 0)
                    {
                        short mergeC = 0, mergeR = 0;
                        upb = 0;
                        if (Versioned.IsNumeric(Strings.Mid(appParams.ArrStili[Conversions.ToShort(stile)].UnioneCelle, 1, 2)))
                            mergeC = Conversions.ToShort(Strings.Mid(appParams.ArrStili[Conversions.ToShort(stile)].UnioneCelle, 1, 2));
                        if (Versioned.IsNumeric(Strings.Mid(appParams.ArrStili[Conversions.ToShort(stile)].UnioneCelle, 4, 2)))
                            mergeR = Conversions.ToShort(Strings.Mid(appParams.ArrStili[Conversions.ToShort(stile)].UnioneCelle, 4, 2));
                        if (Versioned.IsNumeric(Strings.Mid(appParams.ArrStili[Conversions.ToShort(stile)].UnioneCelle, 7, 2)))
                            upb = Conversions.ToShort(Strings.Mid(appParams.ArrStili[Conversions.ToShort(stile)].UnioneCelle, 7, 2));
                        if (mergeC != 0 & mergeR != 0)
                        {
                            var ws = (Worksheet)activeExcelWorkbook.Sheets[appParams.NomeFoglio];
                            if (upb != 0)
                            {
                                ws.Range[ws.Cells[appParams.Row, mergeC], ws.Cells[checked(appParams.Row + upb - 1), mergeR]].MergeCells = true;
                                appParams.Row = checked((short)(appParams.Row + upb - 1));
                            }
                            else
                                ws.Range[ws.Cells[appParams.Row, mergeC], ws.Cells[appParams.Row, mergeR]].MergeCells = true;
                        }
                    }

                    // Row height uses the current Row, which is the last merged row when a
                    // multi-row merge moved it.
                    if (Operators.CompareString(appParams.ArrStili[Conversions.ToShort(stile)].RowSize, "", false) != 0)
                        NewLateBinding.LateSetComplex(NewLateBinding.LateGet(activeExcelWorkbook.Sheets[appParams.NomeFoglio], null, "Rows", new object[] { appParams.Row }, null, null, null), null, "RowHeight", new object[] { Conversions.ToDouble(appParams.ArrStili[Conversions.ToShort(stile)].RowSize) }, null, null, false, true);
                    // Decimali "0" to "6" builds the currency symbol plus a grouped pattern with
                    // that many decimals; an Italian Excel gets '.' for thousands and ',' for
                    // decimals, so "2" gives symbol + " #.##0,00" instead of " #,##0.00". Other
                    // values set nothing.
                    if (Operators.CompareString(appParams.ArrStili[Conversions.ToShort(stile)].Decimali, "", false) != 0)
                    {
                        valoreStile = appParams.ArrStili[Conversions.ToShort(stile)].Decimali;
                        switch (valoreStile ?? "")
                        {
                            case "0":
                                {
                                    if (Operators.CompareString(excelAppInfo.Iso639LanguageCode, "it", false) == 0)
                                        NewLateBinding.LateSet(sheet, null, "NumberFormat", new[] { simboloValuta + " #.##0" }, null, null);
                                    else
                                        NewLateBinding.LateSet(sheet, null, "NumberFormat", new[] { simboloValuta + " #,##0" }, null, null);
                                    break;
                                }
                            case "1":
                                {
                                    if (Operators.CompareString(excelAppInfo.Iso639LanguageCode, "it", false) == 0)
                                        NewLateBinding.LateSet(sheet, null, "NumberFormat", new[] { simboloValuta + " #.##0,0" }, null, null);
                                    else
                                        NewLateBinding.LateSet(sheet, null, "NumberFormat", new[] { simboloValuta + " #,##0.0" }, null, null);
                                    break;
                                }
                            case "2":
                                {
                                    if (Operators.CompareString(excelAppInfo.Iso639LanguageCode, "it", false) == 0)
                                        NewLateBinding.LateSet(sheet, null, "NumberFormat", new[] { simboloValuta + " #.##0,00" }, null, null);
                                    else
                                        NewLateBinding.LateSet(sheet, null, "NumberFormat", new[] { simboloValuta + " #,##0.00" }, null, null);
                                    break;
                                }
                            case "3":
                                {
                                    if (Operators.CompareString(excelAppInfo.Iso639LanguageCode, "it", false) == 0)
                                        NewLateBinding.LateSet(sheet, null, "NumberFormat", new[] { simboloValuta + " #.##0,000" }, null, null);
                                    else
                                        NewLateBinding.LateSet(sheet, null, "NumberFormat", new[] { simboloValuta + " #,##0.000" }, null, null);
                                    break;
                                }
                            case "4":
                                {
                                    if (Operators.CompareString(excelAppInfo.Iso639LanguageCode, "it", false) == 0)
                                        NewLateBinding.LateSet(sheet, null, "NumberFormat", new[] { simboloValuta + " #.##0,0000" }, null, null);
                                    else
                                        NewLateBinding.LateSet(sheet, null, "NumberFormat", new[] { simboloValuta + " #,##0.0000" }, null, null);
                                    break;
                                }
                            case "5":
                                {
                                    if (Operators.CompareString(excelAppInfo.Iso639LanguageCode, "it", false) == 0)
                                        NewLateBinding.LateSet(sheet, null, "NumberFormat", new[] { simboloValuta + " #.##0,00000" }, null, null);
                                    else
                                        NewLateBinding.LateSet(sheet, null, "NumberFormat", new[] { simboloValuta + " #,##0.00000" }, null, null);
                                    break;
                                }
                            case "6":
                                {
                                    if (Operators.CompareString(excelAppInfo.Iso639LanguageCode, "it", false) == 0)
                                        NewLateBinding.LateSet(sheet, null, "NumberFormat", new[] { simboloValuta + " #.##0,000000" }, null, null);
                                    else
                                        NewLateBinding.LateSet(sheet, null, "NumberFormat", new[] { simboloValuta + " #,##0.000000" }, null, null);
                                    break;
                                }
                        }
                    }
                    if (!appParams.ArrStili[Conversions.ToShort(stile)].FormatoNumero.IsEmpty())
                    {
                        var frmPnt = appParams.ArrStili[Conversions.ToShort(stile)].FormatoNumero;
                        // For Italian Excel the custom format swaps '.' and ',' through a
                        // temporary '§': "#,##0.00" becomes "#.##0,00".
                        if (Operators.CompareString(excelAppInfo.Iso639LanguageCode, "it", false) == 0)
                        {
                            var currentRangeNumberFormat = frmPnt.Replace(",", "§").Replace(".", ",").Replace("§", ".");
                            NewLateBinding.LateSet(sheet, null, "NumberFormat", new[] { currentRangeNumberFormat }, null, null);
                        }
                        else
                        {
                            NewLateBinding.LateSet(sheet, null, "NumberFormat", new[] { frmPnt }, null, null);
                        }
                    }

                    // Any non-empty TestoCapo turns wrapping on; its value is not otherwise read.
                    if (Operators.CompareString(appParams.ArrStili[Conversions.ToShort(stile)].TestoCapo, "", false) != 0)
                        NewLateBinding.LateSet(sheet, null, "WrapText", new object[] { true }, null, null);
                    if (!appParams.ArrStili[Conversions.ToShort(stile)].Decimali.IsEmpty() || !appParams.ArrStili[Conversions.ToShort(stile)].FormatoNumero.IsEmpty())
                    {
                        NewLateBinding.LateSetComplex(activeExcelWorkbook.Sheets[appParams.NomeFoglio], null, "Cells", new object[] { appParams.Row, colonna, Conversions.ToDouble(valore) }, null, null, false, true);
                    }
                    else
                    {
                        // After a multi-row merge the value goes into the top row of the merge,
                        // Row - upb + 1: with Row 7 and upb 3, row 5.
                        if (upb != 0)
                            NewLateBinding.LateSetComplex(activeExcelWorkbook.Sheets[appParams.NomeFoglio], null, "Cells", new object[] { checked(appParams.Row - upb + 1), colonna, valore }, null, null, false, true);
                        else
                            NewLateBinding.LateSetComplex(activeExcelWorkbook.Sheets[appParams.NomeFoglio], null, "Cells", new object[] { appParams.Row, colonna, valore }, null, null, false, true);
                    }

                    // With wrapping on and LunghezzaMaxRiga set, the text is rebroken into lines
                    // of at most that length, leading spaces of each line removed and lines joined
                    // with newlines; the cell is rewritten and the row autofitted.
                    if (!appParams.ArrStili[Conversions.ToShort(stile)].TestoCapo.IsEmpty())
                    {
                        if (!appParams.ArrStili[Conversions.ToShort(stile)].LunghezzaMaxRiga.IsEmpty())
                        {
                            var maxLineLenght = Conversions.ToInteger(appParams.ArrStili[Conversions.ToShort(stile)].LunghezzaMaxRiga);
                            var lines = ExpoExcel.Export.StringUtils.SplitTextInLines(valore, maxLineLenght);
                            var newLines = new System.Text.StringBuilder();
                            for (int i = 0, loopTo1 = checked(lines.Count - 1); i <= loopTo1; i++)
                                if (i == checked(lines.Count - 1))
                                    newLines.Append(lines[i].TrimStart());
                                else
                                    newLines.AppendLine(lines[i].TrimStart());

                            NewLateBinding.LateSetComplex(activeExcelWorkbook.Sheets[appParams.NomeFoglio], null, "Cells", new object[] { appParams.Row, colonna, newLines.ToString() }, null, null, false, true);
                            NewLateBinding.LateCall(NewLateBinding.LateGet(activeExcelWorkbook.Sheets[appParams.NomeFoglio], null, "Rows", new object[] { appParams.Row }, null, null, null), null, "AutoFit", new object[0], null, null, null, true);
                            valore = newLines.ToString();
                        }

                        // Multi-line text with AltezzaAdattamentoRiga H sets the row height to H
                        // times the line count after trailing line breaks are trimmed:
                        // "a\r\nb\r\n" with H 15 gives 2 lines and height 30. Without H, or for
                        // single-line text, the row is autofitted.
                        if (valore.IndexOf("\n") >= 0)
                        {
                            if (!appParams.ArrStili[Conversions.ToShort(stile)].AltezzaAdattamentoRiga.IsEmpty())
                            {
                                int newRowHeight = Convert.ToInt32(appParams.ArrStili[Conversions.ToShort(stile)].AltezzaAdattamentoRiga);
                                var valueLines = valore.NotNull().TrimEnd('\n').TrimEnd('\r').Split('\n');
                                NewLateBinding.LateSetComplex(NewLateBinding.LateGet(activeExcelWorkbook.Sheets[appParams.NomeFoglio], null, "Rows", new object[] { appParams.Row }, null, null, null), null, "RowHeight", new object[] { checked(newRowHeight * valueLines.Length) }, null, null, false, true);
                            }
                            else
                            {
                                NewLateBinding.LateCall(NewLateBinding.LateGet(activeExcelWorkbook.Sheets[appParams.NomeFoglio], null, "Rows", new object[] { appParams.Row }, null, null, null), null, "AutoFit", new object[0], null, null, null, true);
                            }
                        }
                        else
                        {
                            NewLateBinding.LateCall(NewLateBinding.LateGet(activeExcelWorkbook.Sheets[appParams.NomeFoglio], null, "Rows", new object[] { appParams.Row }, null, null, null), null, "AutoFit", new object[0], null, null, null, true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region " Listini Methods "

        /// <summary>
        /// Waits for the client to confirm receipt by placing a fixed text on the clipboard,
        /// polling once a second for timeout seconds (120 when empty). On confirmation the given
        /// file is deleted if present and the loop ends by setting the counter to the limit. Any
        /// exception ends the wait silently.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private void AttendiConfermaRicezioneFile(string timeout, string File)
        {
            int intCounter = 0;
            try
            {
                if (Operators.CompareString(timeout, "", false) == 0)
                    timeout = Conversions.ToString(120);

                while (intCounter < Conversions.ToDouble(timeout))
                {
                    if (Operators.CompareString(ExpoExcel.My.MyProject.Computer.Clipboard.GetText(), "@OBRETOR=OK", false) == 0)
                    {
                        if (Operators.CompareString(FileSystem.Dir(File, FileAttribute.Normal), "", false) != 0)
                            FileSystem.Kill(File);
                        intCounter = Conversions.ToInteger(timeout);
                    }
                    else
                    {
                        // Runs on the UI thread from RunWorkerCompleted, so DoEvents keeps the
                        // window responsive between the one-second sleeps.
                        System.Windows.Forms.Application.DoEvents();
                        System.Threading.Thread.Sleep(1000);
                        intCounter = checked(intCounter + 1);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        #endregion

        #region " Messages Methods "

        /// <summary>
        /// Visualizza un messaggio di avviso
        /// </summary>
        /// <param name="Msg"></param>
        /// <remarks></remarks>
        private void ShowAlertMessage(string Msg)
        {
            this.ShowMessage(Msg, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Visualizza un messaggio informativo
        /// </summary>
        /// <param name="Msg"></param>
        /// <remarks></remarks>
        private void ShowInfoMessage(string Msg)
        {
            this.ShowMessage(Msg, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Visualizza un messaggio di errore
        /// </summary>
        /// <param name="Msg"></param>
        /// <remarks></remarks>
        private void ShowErrorMessage(string Msg)
        {
            this.ShowMessage(Msg, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// Visualizza un messaggio
        /// </summary>
        /// <param name="Msg"></param>
        /// <remarks></remarks>
        private void ShowMessage(string Msg, MessageBoxIcon Icon)
        {
            // A two-character backslash-n sequence in the text becomes a real CRLF line break
            // before the box is shown.
            Msg = Msg.Replace(@"\n", "\r\n");
            MessageBox.Show(Msg, "Expo Excel", MessageBoxButtons.OK, Icon);
        }

        #endregion

        #region " COM functions "

        /// <summary>
        /// Libera un oggetto COM
        /// </summary>
        /// <param name="comObject"></param>
        /// <remarks></remarks>
        private void DisposeComObject(object comObject)
        {
            try
            {
                Marshal.ReleaseComObject(comObject);
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region "Model Events"

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private void ExportWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var MAIN_ARGS = (ExportWorkerStartInfo)e.Argument;
            var appParams = MAIN_ARGS.AppParams;
            try
            {
                bool FlagControllaSERKEY = false;
                string terminalData = null;
                string buffer = null;

                MyApp.Logs.AppendDebug(String.Format("Lettura del file {0} in corso...", appParams.nomefile));
                try
                {
                    // An empty file is treated like an unreadable one; both access exceptions are
                    // wrapped in ExportException so the user sees the message as an alert.
                    if (FileSystem.FileLen(appParams.nomefile) == 0)
                        throw new System.IO.IOException("Impossibile accedere al file di esportazion");

                    ExportWorker_ReportLogProgress(String.Format("Caricamento del file: '{0}'", (appParams.nomefile ?? "")), ExportWorkerProgressInfo.LogTypes.DebugLog);

                    // The buffer has the file's length, so the first FileGet fills it and normally
                    // reaches end of file; what is read is appended to any existing content.
                    FileSystem.FileOpen(1, appParams.nomefile, OpenMode.Binary, OpenAccess.Read);
                    buffer = Strings.Space(checked((int)FileSystem.LOF(1)));
                    while (!FileSystem.EOF(1))
                    {
                        FileSystem.FileGet(1, ref buffer);
                        appParams.contenutoFile = appParams.contenutoFile + buffer;
                    }
                    FileSystem.FileClose(new[] { 1 });
                }
                catch (UnauthorizedAccessException eAuthEx)
                {
                    throw new ExportException("Impossibile accedere al file di esportazione", eAuthEx);
                }
                catch (System.IO.IOException eIoEx)
                {
                    throw new ExportException("Impossibile accedere al file di esportazione", eIoEx);
                }

                // A fixed three-character prefix is stripped before the marker tests, which
                // compare from the first character.
                if (appParams.contenutoFile.StartsWith("ï»¿"))
                    appParams.contenutoFile = appParams.contenutoFile.Substring(3, checked(appParams.contenutoFile.Length - 3));

                if (Strings.InStr(1, appParams.contenutoFile, "int=SERKEY", CompareMethod.Binary) != 0)
                    FlagControllaSERKEY = true;

                MyApp.Logs.AppendDebug("Avvio della procedura di esportazione");

                // Only the terminal route returns data; the other two pass terminalData, still
                // null, so their success becomes the plain Succeded status.
                if (Operators.CompareString(Strings.Left(appParams.contenutoFile, 15), "@OBRETOR=LOCALE", false) == 0)
                    e.Result = ExportWorkerCompletedInfo.GetSuccesfullyCompleted(MAIN_ARGS.AppParams, ExportWorker_WorkInTerminal(ref appParams));
                else if (Operators.CompareString(Strings.Left(appParams.contenutoFile, 16), "@LISTINI=LISTINI", false) == 0)
                {
                    System.Exception raisedExceptionListini = null;
                    if (ExportWorker_WorkWithListini(ref appParams, new MainHiddenForm.ReportExportWorkerProgress(this.ExportWorker_ReportProgress), ref raisedExceptionListini))
                        e.Result = ExportWorkerCompletedInfo.GetSuccesfullyCompleted(MAIN_ARGS.AppParams, terminalData);
                    else
                        e.Result = ExportWorkerCompletedInfo.GetFailed(MAIN_ARGS.AppParams, raisedExceptionListini);
                }
                else
                {
                    Exception raisedException = null;
                    if (ExportWorker_ExecLocalExport(MAIN_ARGS.AppParams, FlagControllaSERKEY, ref raisedException))
                        e.Result = ExportWorkerCompletedInfo.GetSuccesfullyCompleted(MAIN_ARGS.AppParams, terminalData);
                    else
                        e.Result = ExportWorkerCompletedInfo.GetFailed(MAIN_ARGS.AppParams, raisedException);
                }
            }
            catch (Exception ex)
            {
                // A raw exception here, not an ExportException, leads RunWorkerCompleted to the
                // generic error message naming the file.
                e.Result = ExportWorkerCompletedInfo.GetFailed(MAIN_ARGS.AppParams, ex);
            }
        }

        /// <summary>
        /// Runs on the UI thread once DoWork returns. Failed hides the dialog and shows an alert
        /// for ExportException or a generic error otherwise; Succeded reports completion on the
        /// dialog; terminal data is put on the clipboard and the client's confirmation awaited. Any
        /// exception is logged, and Close always follows, ending the application.
        /// </summary>
        private void ExportWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                ExportWorkerCompletedInfo Info = (ExportWorkerCompletedInfo)e.Result;
                // A missing AppParams is replaced by a new instance so the file name lookup in the
                // generic error message still has an object to read.
                var oAppParams = (Info.AppParams is null) ? new ApplicationParametersInfo() : Info.AppParams;
                switch (Info.CompletionStatus)
                {
                    case ExportWorkerCompletedInfo.CompletionStatues.Failed:
                        {
                            MyApp.ProgressDialog.Hide();
                            MyApp.Logs.AppendError("Operazione fallita a causa del seguente errore:", Info.RaisedException);

                            switch (Info.RaisedException)
                            {
                                case ExportException expEx:
                                    {
                                        System.Text.StringBuilder bldr = new System.Text.StringBuilder();
                                        bldr.AppendLine("Esportazione fallita a causa del seguente errore:")
                                            .AppendLine();
                                        bldr.AppendFormat("- {0}", Info.RaisedException.Message)
                                            .AppendLine();
                                        ShowAlertMessage(bldr.ToString());
                                        break;
                                    }
                                default:
                                    {
                                        System.Text.StringBuilder bldr = new System.Text.StringBuilder();
                                        bldr.AppendLine("Errore imprevisto durante l'esportazione del file:")
                                            .AppendLine();
                                        bldr.AppendLine(System.IO.Path.GetFileNameWithoutExtension(oAppParams.nomefile))
                                            .AppendLine();
                                        bldr.AppendLine("Consultare i log per maggiori informazioni");
                                        ShowErrorMessage(bldr.ToString());
                                        break;
                                    }
                            }

                            break;
                        }
                    case ExportWorkerCompletedInfo.CompletionStatues.Succeded:
                        {
                            //esecuzione esportazione terminata
                            MyApp.Logs.AppendInfo("Esportazione completata con successo");
                            MyApp.ProgressDialog.ReportProgress("Esportazione", "Operazione completata con successo.", String.Empty, 1);
                            System.Windows.Forms.Application.DoEvents();
                            break;
                        }
                    case ExportWorkerCompletedInfo.CompletionStatues.SuccededWithTerminalDataAvailables:
                        {
                            //'esecuzione esportazione terminata dove il risultato deve essere copiato in clipboard
                            MyApp.Logs.AppendInfo("Preparazione dati da inviare al client in terminal server in corso...");
                            MyApp.ProgressDialog.ReportProgress("Esportazione", "Trasmissione dei dati al client...", null);
                            System.Windows.Forms.Application.DoEvents();

                            // The clipboard is cleared, then after one second the data is set; the
                            // wait for confirmation runs only if both calls succeed, and it
                            // deletes the .tmp written by the compressed terminal route.
                            if (ExpoExcel.Export.ClipboardUtils.Clear())
                            {
                                System.Threading.Thread.Sleep(1000);
                                if (ExpoExcel.Export.ClipboardUtils.SetText(Info.GeneratedTerminalData))
                                {
                                    MyApp.Logs.AppendInfo("Dati esportazione inviati al client via terminal server");
                                    // Attende la conferma di ricezione del client (@OBRETOR=OK), che nel frattempo legge la clipboard
                                    AttendiConfermaRicezioneFile("", oAppParams.nomefile + ".tmp");
                                }
                                else
                                    MyApp.Logs.AppendInfo("Impossibile accedere alla clipboard per l'invio dei dati");
                            }
                            else
                                MyApp.Logs.AppendInfo("Impossibile accedere alla clipboard per la pulizia");

                            System.Windows.Forms.Application.DoEvents();
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                MyApp.Logs.AppendError("Esportazione potenzialmente fallita, errore imprevisto durante l'elaborazione dei risultati dell'operazione.", ex);
            }

            this.Close();
        }

        private void ExportWorker_ReportClipboardProgress(string DataToCopyOnClipboard, bool ClearClipboardBeforeSetData)
        {
            var pInfo = new ExportWorkerProgressInfo();
            pInfo.DataToCopyOnClipboard = Conversions.ToString(true);
            pInfo.ClearClipboardBeforeSetData = false;
            this.ExportWorker.ReportProgress(0, pInfo);
        }

        /// <summary>
        /// (null, null) only pumps messages on the calling thread and posts nothing. Otherwise a
        /// dialog-only progress message is posted; WorkerReportsProgress is set in
        /// InitializeComponent, without which ReportProgress throws. The percentage is always 0
        /// because only the state object is read.
        /// </summary>
        private void ExportWorker_ReportProgress(string CurrentAction, string line1)
        {
            if (CurrentAction == null && line1 == null)
            {
                System.Windows.Forms.Application.DoEvents();
                return;
            }

            var pInfo = new ExportWorkerProgressInfo();
            pInfo.AppendOnProgressDialog = true;
            pInfo.AppendOnLog = false;
            pInfo.CurrentProgressAction = CurrentAction;
            pInfo.ProgressLine1 = line1;
            this.ExportWorker.ReportProgress(0, pInfo);
        }

        /// <summary>
        /// Posts a log-only message; ProgressChanged writes it with the matching log method on the
        /// UI thread, so export code can log from the worker.
        /// </summary>
        private void ExportWorker_ReportLogProgress(string Message, ExportWorkerProgressInfo.LogTypes logType)
        {
            var pInfo = new ExportWorkerProgressInfo();
            pInfo.AppendOnProgressDialog = false;
            pInfo.AppendOnLog = true;
            pInfo.LogType = logType;
            pInfo.LogMessage = Message;
            this.ExportWorker.ReportProgress(0, pInfo);
        }

        /// <summary>
        /// Runs on the UI thread for each posted message. Flags decide the targets, and one message
        /// may hit several: the log by LogType, the progress dialog, and the clipboard when
        /// DataToCopyOnClipboard is set, optionally cleared first with a one-second wait. The
        /// clipboard waits block the UI thread.
        /// </summary>
        private void ExportWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            var pInfo = (ExportWorkerProgressInfo)e.UserState;
            if (pInfo.AppendOnLog)
            {
                switch (pInfo.LogType)
                {
                    case ExportWorkerProgressInfo.LogTypes.AlertLog:
                        {
                            MyApp.Logs.AppendAlert(pInfo.LogMessage);
                            break;
                        }
                    case ExportWorkerProgressInfo.LogTypes.DebugLog:
                        {
                            MyApp.Logs.AppendDebug(pInfo.LogMessage);
                            break;
                        }
                    case ExportWorkerProgressInfo.LogTypes.ErrorLog:
                        {
                            MyApp.Logs.AppendError(pInfo.LogMessage);
                            break;
                        }
                    case ExportWorkerProgressInfo.LogTypes.InfoLog:
                        {
                            MyApp.Logs.AppendInfo(pInfo.LogMessage);
                            break;
                        }

                    default:
                        {
                            // A LogType outside the four members throws here, on the UI thread.
                            throw new Exception("Unsupported log type");
                        }
                }
            }

            if (pInfo.AppendOnProgressDialog)
                MyApp.ProgressDialog.ReportProgress(pInfo.CurrentProgressAction, pInfo.ProgressLine1, null);

            if (pInfo.DataToCopyOnClipboard != null)
            {
                System.Windows.Forms.Application.DoEvents();
                if (pInfo.ClearClipboardBeforeSetData)
                {
                    ExpoExcel.Export.ClipboardUtils.Clear();
                    System.Threading.Thread.Sleep(1000);
                }
                ExpoExcel.Export.ClipboardUtils.SetText(pInfo.DataToCopyOnClipboard);
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(500);
            }
        }

        #endregion

        #endregion

        #region " Nested Types "

        /// <summary>
        /// Argument handed to RunWorkerAsync and read back in DoWork; it owns a new
        /// ApplicationParametersInfo exposed read-only, so the reference cannot be swapped but its
        /// contents are filled by the command-line parsing.
        /// </summary>
        internal class ExportWorkerStartInfo
        {

            #region " Private Fields "

            private ApplicationParametersInfo _AppParams;

            #endregion

            #region " Constructors "
            /// <summary>
            /// Inizializza una nuova istanza dell'oggetto 'ExportWorkerStartInfo'
            /// </summary>
            /// <remarks></remarks>
            public ExportWorkerStartInfo()
            {
                _AppParams = new ApplicationParametersInfo();
            }

            #endregion

            #region " Public Properties "

            /// <summary>
            /// Ottiene i parametri dell'applicazione
            /// </summary>
            /// <value></value>
            /// <returns></returns>
            /// <remarks></remarks>
            public ApplicationParametersInfo AppParams
            {
                get
                {
                    return _AppParams;
                }
            }

            #endregion

        }

        /// <summary>
        /// One message from the worker to the UI thread. Which parts are used depends on
        /// AppendOnLog, AppendOnProgressDialog and a non-null DataToCopyOnClipboard; a new instance
        /// targets nothing until one of these is set.
        /// </summary>
        internal class ExportWorkerProgressInfo
        {

            #region " Public Fields "

            public string CurrentProgressAction;

            public string ProgressLine1;

            public bool AppendOnLog;

            public bool AppendOnProgressDialog;

            public string LogMessage;

            public LogTypes LogType;

            /// <summary>
            /// A non-null value makes ProgressChanged write it to the clipboard.
            /// </summary>
            public string DataToCopyOnClipboard;

            /// <summary>
            /// Defaults to true, so a clipboard message clears the clipboard and waits one second
            /// first unless this is set false.
            /// </summary>
            public bool ClearClipboardBeforeSetData;

            #endregion

            #region " Constructors "
            /// <summary>
            /// Inizializza una nuova istanza della classe 'ExportWorkerProgressInfo'
            /// </summary>
            /// <remarks></remarks>
            public ExportWorkerProgressInfo()
            {
                this.ProgressLine1 = null;
                this.AppendOnLog = false;
                this.AppendOnProgressDialog = false;
                this.LogMessage = null;
                // LogType defaults to InfoLog, not to ErrorLog, which is the enum's zero value.
                this.LogType = LogTypes.InfoLog;
                this.DataToCopyOnClipboard = null;
                this.ClearClipboardBeforeSetData = true;
            }

            #endregion

            #region " Nested Types "

            /// <summary>
            /// Possibili tipologie di messaggio di log
            /// </summary>
            /// <remarks></remarks>
            public enum LogTypes
            {
                ErrorLog = 0,
                DebugLog,
                InfoLog,
                AlertLog
            }

            #endregion

        }

        /// <summary>
        /// Result of a run, stored in DoWork's e.Result. Instances come from the two factory
        /// methods; the public constructor leaves the status at 0, which names no member, so
        /// RunWorkerCompleted would take no branch and only close.
        /// </summary>
        internal class ExportWorkerCompletedInfo
        {

            #region " Private Fields "

            private CompletionStatues _CompletionStatus;

            private ApplicationParametersInfo _AppParams;

            private System.Exception _RaisedException;

            private string _GeneratedTerminalData;

            #endregion

            #region " Constructors "

            public ExportWorkerCompletedInfo()
            {
            }

            #endregion

            #region " Public Methods "

            /// <summary>
            /// Genera una nuova istanza dell'oggetto 'ExportWorkerCompletedInfo' indicante che l'esportazione in file è avvenuta correttamente
            /// </summary>
            /// <param name="AppParams"></param>
            /// <param name="GeneratedTerminalData"></param>
            /// <returns></returns>
            /// <remarks></remarks>
            public static ExportWorkerCompletedInfo GetSuccesfullyCompleted(ApplicationParametersInfo AppParams, string GeneratedTerminalData)
            {
                // Status follows the data: "@FILE=..." or any other non-null, non-empty text gives
                // SuccededWithTerminalDataAvailables, while null or empty text gives Succeded.
                return new ExportWorkerCompletedInfo()
                {
                    _CompletionStatus = string.IsNullOrEmpty(GeneratedTerminalData) ? CompletionStatues.Succeded : CompletionStatues.SuccededWithTerminalDataAvailables,
                    _AppParams = AppParams,
                    _RaisedException = null,
                    _GeneratedTerminalData = GeneratedTerminalData
                };
            }

            /// <summary>
            /// Genera una nuova istanza dell'oggetto 'ExportWorkerCompletedInfo' indicante che l'esportazione in file non è avvenuta correttamente
            /// </summary>
            /// <param name="AppParams"></param>
            /// <param name="ex"></param>
            /// <returns></returns>
            /// <remarks></remarks>
            public static ExportWorkerCompletedInfo GetFailed(ApplicationParametersInfo AppParams, System.Exception ex)
            {
                // GeneratedTerminalData stays null for failures.
                return new ExportWorkerCompletedInfo()
                {
                    _CompletionStatus = CompletionStatues.Failed,
                    _AppParams = AppParams,
                    _RaisedException = ex
                };
            }

            #endregion

            #region " Public Properties "

            /// <summary>
            /// Ottiene lo stato dell'esportazione
            /// </summary>
            /// <value></value>
            /// <returns></returns>
            /// <remarks></remarks>
            public CompletionStatues CompletionStatus
            {
                get
                {
                    return _CompletionStatus;
                }
            }

            /// <summary>
            /// Ottiene i parametri di esecuzione
            /// </summary>
            /// <value></value>
            /// <returns></returns>
            /// <remarks></remarks>
            public ApplicationParametersInfo AppParams
            {
                get
                {
                    return _AppParams;
                }
            }


            /// <summary>
            /// Ottiene un eventuale errore raised durante l'esportazione
            /// </summary>
            /// <value></value>
            /// <returns></returns>
            /// <remarks></remarks>
            public System.Exception RaisedException
            {
                get
                {
                    return _RaisedException;
                }
            }

            /// <summary>
            /// Eventuale risultato generato, disponibile nello stato 'SuccededWithTerminalDataAvailables'
            /// </summary>
            /// <value></value>
            /// <returns></returns>
            /// <remarks></remarks>
            public string GeneratedTerminalData
            {
                get
                {
                    return _GeneratedTerminalData;
                }
            }
            #endregion

            #region " Nested Types "

            /// <summary>
            /// Possibili stati del completamento dell'esportazione
            /// </summary>
            /// <remarks></remarks>
            public enum CompletionStatues
            {
                /// <summary>
                /// Values are explicit and none is 0, so an unset status matches no member.
                /// </summary>
                Failed = -1,
                Succeded = 1,
                SuccededWithTerminalDataAvailables = 2
            }
            #endregion
        }

        #endregion
    }
}
