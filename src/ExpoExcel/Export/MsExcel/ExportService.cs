/*
 * Converts a source file into an Excel workbook by way of a temporary CSV that Excel itself opens.
 * Export reads the file into a DataTable through the base class, writes it as semicolon-separated
 * text in code page 1252 next to the source, has an Excel instance open that text, names the
 * sheet, saves it as .xls beside it and leaves Excel visible. The CSV is deleted whether or not
 * Excel succeeds, and errors are logged and rethrown. GetSpreadsheetFunction builds localized
 * formula text such as DATE with semicolon-separated arguments.
 */
using System;
using System.IO;
using Braranex.SDK;
using Braranex.SDK.Collections;
using Braranex.SDK.Logging;
using Excel = Microsoft.Office.Interop.Excel;
using System.Windows.Forms;
using System.Threading;
using System.Reflection;
using System.Data;
using Braranex.SDK.CommonsUtils;
using System.Globalization;

namespace ExpoExcel.Export.MsExcel
{
    public class ExportService : BaseExportService, IDisposable
    {
        #region Fields

        private Delegates.WriteDataOnClipboard WriteDataOnClipboardDelegate;
        private SynchronizationContext mainFormSyncContext;
        /// <summary>
        /// Culture passed to ExportUtils.CreateNewExcelApp when Export starts Excel.
        /// </summary>
        private CultureInfo threadCulture;

        #endregion Fields

        #region Constructors

        public ExportService(ILoggingService logger, string languageCode, CultureInfo threadCulture, Delegates.WriteDataOnClipboard writeDataOnClipboardDelegate, SynchronizationContext mainFormSyncContext)
        {
            this.logger = logger;
            this.languageCode = languageCode;
            this.threadCulture = threadCulture;

            this.WriteDataOnClipboardDelegate = writeDataOnClipboardDelegate;
            this.mainFormSyncContext = mainFormSyncContext;
        }

        #endregion Constructors

        #region Methods
        /// <summary>
        /// Clears only the logger reference and leaves Excel untouched; Export must not run
        /// afterwards, because its error path writes to the logger.
        /// </summary>
        public void Dispose()
        {
            logger = null;
        }

        /// <summary>
        /// Writes the .xls into the source file's directory; the outer catch logs any failure
        /// before rethrowing it.
        /// </summary>
        public void Export(string sourceFilePath, string destinationDirPath)
        {
            ExcelAppInfo objAppInfo = null;
            try
            {
                FileInfo originalFile = new FileInfo(sourceFilePath);
                string targetDir = originalFile.Directory.FullName;

                DataTable data =  getExcFileContent(sourceFilePath);

                // Swaps the extension for .csv, e.g. 'report.txt' becomes 'report.csv'; a name
                // without an extension is kept whole.
                string intermediateFileName = originalFile.Name.Substring(0, originalFile.Name.Length - originalFile.Extension.Length) + ".csv";


                FileInfo intermediateFile = new FileInfo(PathsUtils.CombineWinPath(targetDir, intermediateFileName));
                // If a CSV of that name is already there and can't be removed, FilesUtils supplies
                // a fresh name built from the base name plus '-' and an index, still ending in
                // .csv.
                if (!FilesUtils.TryToDelete(intermediateFile.FullName, true))
                {
                    string notExistentFileName = FilesUtils.GetNotExistentFileName(targetDir, intermediateFile.Name.Substring(0, intermediateFile.Name.Length - intermediateFile.Extension.Length) + "-", "", ".csv",
                        FilesUtils.NotExistentFileNameIdentifiers.BySixDigitIndex
                    );

                    intermediateFile = new FileInfo(PathsUtils.CombineWinPath(targetDir, notExistentFileName));
                }
                // The ';' separator here is what the semicolon flag of OpenText below splits on,
                // so change both together.
                File.WriteAllText(intermediateFile.FullName, ConvertExcAsCsv(data, ";"), System.Text.Encoding.GetEncoding(1252));

                // The inner block owns the Excel instance: on failure it is released, and on every
                // path the CSV is removed in finally.
                try
                {
                    Exception objException;
                
                    // Cria uma instancia do objecto Excel.

                    objAppInfo = ExportUtils.CreateNewExcelApp(this.threadCulture, out objException);

                    // Indica que a nova Workbook terá apenas 1 Worksheet .
                    objAppInfo.ExcelApplication.SheetsInNewWorkbook = 1;


                    // Parses the CSV as delimited text with double-quote qualifiers, splitting on
                    // semicolons and reading '.' as the decimal and ',' as the thousands separator
                    // instead of taking them from the system culture.
                    objAppInfo.ExcelApplication.Workbooks.OpenText(intermediateFile.FullName, //Filename
                        Excel.XlPlatform.xlWindows, //Origin 
                        Type.Missing, //StartRow
                        Excel.XlTextParsingType.xlDelimited, //DataType
                        Excel.XlTextQualifier.xlTextQualifierDoubleQuote, //TextQualifier
                        Type.Missing, //ConsecutiveDelimiter
                        Type.Missing, //Tab
                        true, //semiColon
                        Type.Missing, //Comma
                        Type.Missing, //Space
                        Type.Missing, //Other
                        Type.Missing, //OtherChar
                        Type.Missing, //FieldInfo
                        Type.Missing, //TextVisualLayout
                        ".", //DecimalSeparator,
                        ",", //ThousandsSeparator,
                        Type.Missing, //TrailingMinusNumbers
                        Type.Missing //Local
                    );


                    // Workbooks are numbered from 1 and OpenText appends, so the highest index is
                    // the CSV just opened; e.g. with two books already open it is index 3.
                    Excel.Workbook workbook = objAppInfo.ExcelApplication.Workbooks[objAppInfo.ExcelApplication.Workbooks.Count];


                    Excel.Worksheet firstWorksheet = workbook.ActiveSheet as Excel.Worksheet;

                    firstWorksheet.Name = "OBRETOR";

                    ExportUtils.WaitActiveWindowAvailability(objAppInfo);

                    // Names the .xls after the CSV actually written, including any fallback name,
                    // e.g. 'report.csv' gives 'report.xls' in the same folder.
                    string xlsFileName = string.Format("{0}.xls", intermediateFile.Name.Substring(0, intermediateFile.Name.Length - intermediateFile.Extension.Length));
                    string xlsFilePath = PathsUtils.CombineWinPath(intermediateFile.DirectoryName, xlsFileName);

                    // Saves with empty passwords, no read-only recommendation, no backup and an
                    // unchanged access mode.
                    workbook.SaveAs(
                        xlsFilePath,
                        Excel.XlWindowState.xlNormal,
                        "",
                        "",
                        false,
                        false,
                        Excel.XlSaveAsAccessMode.xlNoChange,
                        Type.Missing,
                        Type.Missing,
                        Type.Missing,
                        Type.Missing,
                        Type.Missing
                    );

                    // Shows Excel last so the user gets the saved workbook; on success the
                    // instance is left running rather than disposed.
                    objAppInfo.ExcelApplication.Visible = true;
                }
                catch (Exception ex)
                {
                    // Hands the Excel instance to DisposeExcelApp before finally deletes the CSV
                    // and the outer handler logs the error.
                    ExportUtils.DisposeExcelApp(objAppInfo);
                    throw ex;
                }
                finally
                {
                    // Runs on success and on failure, since the CSV only carries the data into
                    // Excel's import.
                    FilesUtils.TryToDelete(intermediateFile.FullName, true);
                }
            }
            catch (Exception Ex)
            {
                // Inner failures arrive here after cleanup, so each error is logged once and then
                // rethrown to the caller.
                this.logger.AppendError(Ex);
                throw Ex;
            }
        }

        /// <summary>
        /// Returns formula text for a function in the given language; only DateFunction is mapped,
        /// and any other function throws.
        /// </summary>
        protected override string GetSpreadsheetFunction(SpreadSheetFunctions function, string languageCode, params string[] args)
        {
            string localizedFunctionName = null;

            switch (function)
            {
                case SpreadSheetFunctions.DateFunction:

                    localizedFunctionName = LocalizationUtils.LocalizeSpreadsheetFunction("DATE", languageCode);
                    break;
            }

            // A null or empty localized name also throws, so an unknown language fails the same
            // way as an unknown function.
            if ((localizedFunctionName == null) || localizedFunctionName.IsEmpty())
            {
                throw new ArgumentException("Unsupported function or language");
            }

            System.Text.StringBuilder argsStringBuilder = new System.Text.StringBuilder();

            // Joins arguments with ';', e.g. args a, b, c give '=NAME(a;b;c)' with NAME localized,
            // and no arguments give '=NAME()'.
            for (int i = 0; i < args.Length; i++)
            {
                argsStringBuilder.Append(args[i]);
                if (i < args.Length - 1)
                {

                    argsStringBuilder.Append(";");
                }
            }
            return string.Format("={0}({1})", localizedFunctionName, argsStringBuilder.ToString());
                
        }

        #endregion Methods
    }
}
