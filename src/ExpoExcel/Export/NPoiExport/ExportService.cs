/*
 * Exports a source file's data to a binary .xls workbook written with NPOI, with no Excel process
 * involved. Export reads the file into a DataTable through the base class, creates a workbook with
 * one sheet named Sheet1 laid out as one row per table row and one cell per column, and writes it
 * to destinationDirPath, which is used as a full file path. Failures are logged and rethrown.
 * GetSpreadsheetFunction builds localized formula text with semicolon-separated arguments.
 */
using System;
using System.IO;
using Braranex.SDK;
using Braranex.SDK.Logging;
using System.Windows.Forms;
using System.Threading;
using System.Data;
using System.Globalization;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Sheet = NPOI.HSSF.UserModel.HSSFSheet;

namespace ExpoExcel.Export.NPoiExport
{
    public class ExportService : BaseExportService, IDisposable
    {
        #region Fields


        private Delegates.WriteDataOnClipboard WriteDataOnClipboardDelegate;
        private SynchronizationContext mainFormSyncContext;
        private CultureInfo threadCulture;

        #endregion Fields

        #region Constructors

        public ExportService(ILoggingService logger, string languageCode, CultureInfo threadCulture, Delegates.WriteDataOnClipboard writeDataOnClipboardDelegate, SynchronizationContext mainFormSyncContext)
        {
            this.logger = logger;
            this.languageCode = languageCode;

            this.WriteDataOnClipboardDelegate = writeDataOnClipboardDelegate;
            this.mainFormSyncContext = mainFormSyncContext;
        }

        #endregion Constructors

        #region Methods
        /// <summary>
        /// Clears only the logger; Export must not run afterwards, since its error path writes to
        /// it.
        /// </summary>
        public void Dispose()
        {
            logger = null;
        }

        public void Export(string sourceFilePath, string destinationDirPath)
        {

            try
            {
                FileInfo originalFile = new FileInfo(sourceFilePath);
                string targetDir = originalFile.Directory.FullName;

                DataTable data = getExcFileContent(sourceFilePath);

                // Builds an empty workbook in the binary .xls (HSSF) format.
                HSSFWorkbook hssfworkbook = HSSFWorkbook.Create(NPOI.HSSF.Model.InternalWorkbook.CreateWorkbook());
                Sheet sheet1 = (Sheet) hssfworkbook.CreateSheet("Sheet1");

                // NPOI rows and cells are zero-based, e.g. the first DataTable row becomes sheet
                // row 0 and its first column cell 0.
                for (int i = 0; i < data.Rows.Count; ++i)
                {
                    IRow row = sheet1.CreateRow(i);
                    for(int j = 0; j < data.Columns.Count; ++j)
                    {
                        ICell cell = row.CreateCell(j);
                    }
                }

                // FileMode.Create overwrites an existing file, and the using block closes the
                // stream even when Write throws.
                using (FileStream stream = new FileStream(destinationDirPath, FileMode.Create, FileAccess.Write))
                {
                    hssfworkbook.Write(stream);
                }
            }
            catch (Exception Ex)
            {
                // Logs and then rethrows, so the caller still sees the failure.
                this.logger.AppendError(Ex);
                throw Ex;
            }
        }

        /// <summary>
        /// Only DateFunction is mapped; any other function, or a null or empty localized name,
        /// throws ArgumentException.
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

            if ((localizedFunctionName == null) || localizedFunctionName.IsEmpty())
            {
                throw new ArgumentException("Unsupported function or language");
            }

            System.Text.StringBuilder argsStringBuilder = new System.Text.StringBuilder();

            // Joins arguments with ';', e.g. a and b give '=NAME(a;b)' with NAME localized.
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
