/*
 * Exports data read from a source file to an .xls workbook through OpenOffice Calc over UNO.
 * Export writes the content as a semicolon-separated temporary CSV next to the source, loads it
 * hidden with the helpers in OpenOfficeCalc.ExportUtils and styles the first row's cells. It then
 * saves the sheet in Excel 97 format in the destination folder and reopens the saved file in a
 * visible window. The temporary CSV is removed on both success and failure, and any error is
 * logged and rethrown. GetSpreadsheetFunction builds localized formula text from LocalizationUtils
 * and joins arguments with ';'.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using Braranex.SDK.Logging;
using System.Threading;
using Braranex.SDK.CommonsUtils;
using Braranex.SDK;

namespace ExpoExcel.Export.OpenOfficeCalc
{
    public class ExportService : BaseExportService, IDisposable
    {
        private Delegates.WriteDataOnClipboard WriteDataOnClipboardDelegate;
        private SynchronizationContext mainFormSyncContext;

        /// <summary>
        /// logger and languageCode are not declared in this class; they are fields inherited from
        /// BaseExportService.
        /// </summary>
        public ExportService(ILoggingService logger, string languageCode, Delegates.WriteDataOnClipboard writeDataOnClipboardDelegate, SynchronizationContext mainFormSyncContext)
        {
            this.logger = logger;
            this.languageCode = languageCode;
            this.WriteDataOnClipboardDelegate = writeDataOnClipboardDelegate;
            this.mainFormSyncContext = mainFormSyncContext;
        }

        public void Export(string sourceFilePath, string destinationDirPath)
        {
            try
            {
                var sourceFile = new FileInfo(sourceFilePath);
                // The temporary CSV goes in the source file's folder, not in destinationDirPath.
                var destDir = sourceFile.Directory.FullName;

                var excFileContent = getExcFileContent(sourceFilePath);
                // Keeps the source base name and swaps the extension: "report.dat" becomes
                // "report.csv".
                var temporaryCsvFileName = sourceFile.Name.Substring(0, sourceFile.Name.Length - sourceFile.Extension.Length) + ".csv";
                var temporaryCsvFile = new FileInfo(PathsUtils.CombineWinPath(destDir, temporaryCsvFileName));
                //if temporary csv file cannot be deleted then generate a new valid file name
                if (!FilesUtils.TryToDelete(temporaryCsvFile.FullName, true))
                {
                    // A leftover CSV that cannot be deleted is left in place, and another name is
                    // requested, built from the base name followed by '-'.
                    var otherTemporaryCsvFileName = FilesUtils.GetNotExistentFileName(destDir, temporaryCsvFile.Name.Substring(0, temporaryCsvFile.Name.Length - temporaryCsvFile.Extension.Length) + "-", "", ".csv", FilesUtils.NotExistentFileNameIdentifiers.BySixDigitIndex);
                    temporaryCsvFile = new FileInfo(PathsUtils.CombineWinPath(destDir, otherTemporaryCsvFileName));
                }
                //converts the content of the excel file into CSV
                File.WriteAllText(temporaryCsvFile.FullName, ConvertExcAsCsv(excFileContent, ";"));

                //creates a new OO spreadsheet document and open csv file as source document
                var desktop = default(unoidl.com.sun.star.frame.XDesktop);
                var csvDocument = default(unoidl.com.sun.star.lang.XComponent);
                try
                {
                    // The CSV is opened hidden; the ';' passed to ConvertExcAsCsv matches the
                    // field separator in the filter options that OpenCsvDocument sets.
                    desktop = ExpoExcel.Export.OpenOfficeCalc.ExportUtils.OpenNewOODesktop();
                    csvDocument = ExpoExcel.Export.OpenOfficeCalc.ExportUtils.OpenCsvDocument(desktop, temporaryCsvFile.FullName, true);

                    var spreadSheets = (csvDocument as unoidl.com.sun.star.sheet.XSpreadsheetDocument).getSheets();
                    var sheetsEnumerator = spreadSheets as unoidl.com.sun.star.container.XIndexAccess;

                    // Index 0 is the first sheet of the loaded CSV document.
                    uno.Any spreadSheetAny = sheetsEnumerator.getByIndex(0);
                    var spreadsheet = (unoidl.com.sun.star.sheet.XSpreadsheet)spreadSheetAny.Value;

                    //applying style to header cell
                    for (int j = 0; j < excFileContent.Columns.Count; j++)
                    {
                        // getCellByPosition takes the column first and then the row, so this walks
                        // row 0 with one cell per source column.
                        var cell = (spreadsheet as unoidl.com.sun.star.table.XCellRange).getCellByPosition(j, 0);
                        var cellPropertySetter = (cell as unoidl.com.sun.star.beans.XPropertySet);
                        // A CharWeight of 150 is the UNO bold weight; the two colors are passed as
                        // integer RGB values.
                        cellPropertySetter.setPropertyValue("CharWeight", new uno.Any((float)150));
                        cellPropertySetter.setPropertyValue("CellBackColor", new uno.Any(16711680));
                        cellPropertySetter.setPropertyValue("CharColor", new uno.Any(16777215));
                    }
                    
                    //saving changes in destination xls file
                    var destinationXlsFileName = string.Format("{0}.xls", temporaryCsvFile.Name.Substring(0, temporaryCsvFile.Name.Length - temporaryCsvFile.Extension.Length));
                    // The workbook name is taken from the temporary CSV name, so if that name got
                    // a '-' suffix the .xls gets it too; an existing .xls that cannot be deleted
                    // is handled the same way as the CSV.
                    var destinationFileInfo = new FileInfo(PathsUtils.CombineWinPath(destinationDirPath, destinationXlsFileName));
                    if (!FilesUtils.TryToDelete(destinationFileInfo.FullName, true))
                    {
                        var otherDestinationXlsFileName = FilesUtils.GetNotExistentFileName(destinationDirPath, destinationFileInfo.Name.Substring(0, destinationFileInfo.Name.Length - destinationFileInfo.Extension.Length) + "-", "", ".xls",FilesUtils.NotExistentFileNameIdentifiers.BySixDigitIndex);
                        destinationFileInfo = new FileInfo(PathsUtils.CombineWinPath(destinationDirPath, otherDestinationXlsFileName));
                    }
                    ExpoExcel.Export.OpenOfficeCalc.ExportUtils.SaveOODocument(csvDocument, destinationFileInfo.FullName, ExpoExcel.Export.OpenOfficeCalc.ExportUtils.SavableOpenOfficesFilesFormat.Excel97);
                    // The hidden CSV document is disposed once the workbook has been stored.
                    ExpoExcel.Export.OpenOfficeCalc.ExportUtils.CloseAndDisposeOODocument(ref csvDocument);
                    
                    desktop = ExpoExcel.Export.OpenOfficeCalc.ExportUtils.OpenNewOODesktop();
                    // The saved workbook is opened in a new, visible window (hideDocument false);
                    // the references to it are not kept after the method returns.
                    csvDocument = ExpoExcel.Export.OpenOfficeCalc.ExportUtils.OpenOODocument(desktop, destinationFileInfo.FullName, false);
                }
                catch (Exception ex)
                {
                    // Only the desktop is terminated here; the rethrown exception then reaches the
                    // outer catch, which logs it.
                    ExpoExcel.Export.OpenOfficeCalc.ExportUtils.CloseAndDisposeOODesktop(ref desktop);
                    throw ex;
                }
                finally
                {
                    // Runs on both paths, so the temporary CSV is removed even when loading or
                    // saving fails.
                    FilesUtils.TryToDelete(temporaryCsvFile.FullName, true);
                }

            }
            catch (Exception ex)
            {
                logger.AppendError(ex);
                throw ex;
            } 
        }

        /// <summary>
        /// Only DateFunction has a mapping. For "it" and args {"A1","B1","C1"} the result is
        /// "=DATA(A1;B1;C1)"; a language with no table gives "=DATE(A1;B1;C1)", and no args give
        /// "=DATA()".
        /// </summary>
        protected override string GetSpreadsheetFunction(SpreadSheetFunctions function, string languageCode, params string[] args)
        {
            string functionsName = null;
            switch (function)
            {
                case SpreadSheetFunctions.DateFunction:
                    functionsName = LocalizationUtils.LocalizeSpreadsheetFunction("DATE", languageCode);
                    break;                
            }

            if (functionsName.IsEmpty())
            {
                throw new ArgumentException("Unsupported function or language");
            }
            
            StringBuilder builder = new StringBuilder();
            // Arguments are joined with ';' and no separator follows the last, the same separator
            // LocalizeSpreadsheetLine treats as an argument break.
            for (int i = 0; i <= args.Length - 1; i++)
            {
                builder.Append(args[i]);
                if (i < args.Length-1)
                {
                    builder.Append(";");
                }
            }
            return string.Format("={0}({1})", functionsName, builder.ToString());
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Only the logger reference is dropped.
            logger = null;
        }

        #endregion
    }
}
