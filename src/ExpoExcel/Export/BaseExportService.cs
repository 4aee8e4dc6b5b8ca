/*
 * Turns a tab-separated export file into a DataTable of cell text ready for a spreadsheet, and can
 * render such a table as CSV. getExcFileContent reads the file twice. The first pass takes the
 * first non-blank line as column type codes and the next one as column titles. The second pass
 * converts each later line cell by cell according to its column's type. Numbers are read in
 * Italian format and rewritten as formulas in the culture of languageCode, dates become date
 * functions built by the subclass through GetSpreadsheetFunction, and ConvertExcAsCsv writes
 * captions and values with quoting from parseCsvValue.
 */
using System;
using System.IO;
using System.Data;
using System.Collections.Generic;
using System.Text;
using Braranex.SDK;
using Braranex.SDK.Logging;


namespace ExpoExcel.Export
{
    public abstract class BaseExportService
    {
        /// <summary>
        /// Used only to report localization failures as alerts; it is not assigned here, so a
        /// subclass must set it before a data line containing "=" is read.
        /// </summary>
        protected ILoggingService logger;
        /// <summary>
        /// Selects the culture numbers are written in, the language for line localization and the
        /// language passed to GetSpreadsheetFunction; if it is empty, numbers use the thread's
        /// current culture instead.
        /// </summary>
        protected string languageCode = "it";

        /// <summary>
        /// Returns a table with one string column per title, whose cells hold plain text, plain
        /// "0", "=" followed by a number, or a date function, so the spreadsheet receiving them
        /// computes the values itself.
        /// </summary>
        protected DataTable getExcFileContent(string filePath)
        {
            // Input numbers and dates are always read in Italian form (comma decimals, dd/MM
            // dates), whatever output culture is chosen below.
            System.Globalization.CultureInfo worCulture = System.Globalization.CultureInfo.GetCultureInfo("it-IT");
            System.Globalization.CultureInfo locCulture = System.Globalization.CultureInfo.CurrentCulture;
            if (!languageCode.IsEmpty())
            {
                locCulture = new System.Globalization.CultureInfo(languageCode);
            }

            try
            {
                DataTable result = new DataTable();

                List<string> typeList = null;
                List<string> titleList = null;

                // Creazione campi tabella
                int lineNumber = 0;
                // Counts physical lines including blank ones, so lineNumber ends up equal to the
                // file line holding the titles and the second pass can skip exactly that many
                // lines.
                int readLineNumber = 0;
                using (StreamReader rdr = Braranex.SDK.ObretorUtils.File.OpenAbalTextFileReader(filePath))
                {
                    while (rdr.Peek() >= 0)
                    {
                        readLineNumber++;
                        string sLine = rdr.ReadLine().TrimEnd();
                        if (sLine.IsEmpty()) continue;

                        // Processamento lista tipi di colonna
                        if (typeList == null)
                        {
                            // Creazione Tipi di dato
                            List<string> vTypeList = new List<string>();
                            // Type codes stop at a "Z" entry; for example "0\t1\tD\tZ\tx" yields
                            // the types 0, 1 and D.
                            foreach (string sDatum in sLine.Split('\t'))
                            {
                                if (sDatum == "Z")
                                {
                                    break;
                                }
                                else
                                {
                                    vTypeList.Add(sDatum);
                                }
                            }
                            typeList = new List<string>(vTypeList);
                        }
                        else if (titleList == null)
                        {
                            // The title line is kept whole, empty entries included; once it is
                            // read the header is complete and the first pass stops.
                            titleList = new List<string>(sLine.Split('\t'));
                            lineNumber = readLineNumber;
                            break;
                        }
                    }
                }

                // An empty file leaves both lists empty, which yields a table with no columns.
                if (typeList == null) typeList = new List<string>();
                if (titleList == null) titleList = new List<string>();
                // Missing type codes default to "A", which no conversion case matches, so those
                // columns keep their text; e.g. types 0, D with four titles become 0, D, A, A.
                // More types than titles are not trimmed and fail the check below.
                if (typeList.Count < titleList.Count)
                {
                    for (int index = typeList.Count; index < titleList.Count; index++)
                    {
                        typeList.Add("A");
                    }
                }
                string[] typeArr = typeList.ToArray();
                string[] titleArr = titleList.ToArray();

                if (typeArr.Length != titleArr.Length)
                {
                    throw new Exception("Il numero dei tipi di colonna non coincide con il numero di campi");
                }

                List<string> vlTypeList = new List<string>();
                for (int index = 0; index < typeArr.Length; index++)
                {
                    // Nome colonna
                    DataColumn col = new DataColumn(Guid.NewGuid().ToString(), typeof(string));
                    // Columns are named with fresh GUIDs so duplicate or blank titles never
                    // collide; the visible title lives in Caption, which ConvertExcAsCsv writes as
                    // the header.
                    col.Caption = titleArr[index];
                    result.Columns.Add(col);

                    // Tipo colonna
                    string type = typeArr[index].Substring(0, 1).ToUpper();
                    switch (type)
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
                            vlTypeList.Add(typeArr[index]);
                            break;
                        case "D":
                            vlTypeList.Add(typeArr[index]);
                            break;
                        default:
                            vlTypeList.Add(typeArr[index]);
                            break;
                    }
                }
                typeArr = vlTypeList.ToArray();

                // Reopens the file from the start; lines up to lineNumber are the header and are
                // skipped, and if no title line was found lineNumber is 0 and nothing is skipped.
                using (StreamReader rdr = Braranex.SDK.ObretorUtils.File.OpenTerminalFile(filePath))
                {
                    int dataRowNumber = 0;
                    while (rdr.Peek() >= 0)
                    {
                        string rowLine = rdr.ReadLine();
                        dataRowNumber++; if (dataRowNumber <= lineNumber) { continue; }

                        if (rowLine.IsEmpty())
                        {
                            result.Rows.Add(new string[typeArr.Length - 1]);
                        }
                        else
                        {
                            // Only lines containing "=" go through localization; a reported error
                            // is logged as an alert and the line returned by the call is still
                            // used.
                            if (rowLine.IndexOf("=") >= 0)
                            {
                                Exception locError = null;
                                rowLine = LocalizationUtils.LocalizeSpreadsheetLine(rowLine, languageCode, out locError);
                                if (locError != null)
                                {
                                    logger.AppendAlert(locError.ToString());
                                }
                            }

                            // Data la riga di dati il match tra tipo e colonna avverrĆ  per posizione
                            string[] rowData = rowLine.TrimEnd().Split('\t');
                            if (rowData.Length == 0) continue;

                            // Cells are matched to types by position; a line with more cells than
                            // types aborts the whole read, and the message gives the physical line
                            // number counted from the start of the file, header included.
                            if (rowData.Length > typeArr.Length)
                            {
                                string message = string.Format("La riga '{0}' contiene più campi di quelli previsti dalle definizioni di colonna", dataRowNumber.ToString());
                                throw new Exception(message);
                            }

                            List<object> rowContent = new List<object>();
                            for (int index = 0; index < rowData.Length; index++)
                            {
                                try
                                {
                                    object objValue = null;
                                    // Matching is on the whole code, so only the exact codes
                                    // listed are converted; any other code, including the "A"
                                    // padding, passes the cell through unchanged.
                                    switch (typeArr[index])
                                    {
                                        case "0":
                                            if (rowData[index].Trim().Length == 0)
                                            {
                                                objValue = "0";
                                            }
                                            else
                                            {
                                                // The text is parsed as a decimal, then rounded to
                                                // an integer by Convert.ToInt32; e.g. "1.234,6"
                                                // becomes 1234.6, then 1235, giving "=1235". A blank
                                                // cell becomes plain "0" without "=".
                                                objValue = string.Format("={0}", Convert.ToInt32(decimal.Parse(rowData[index].Trim(), worCulture)).ToString(locCulture));
                                            }
                                            break;
                                        case "1":
                                        case "2":
                                        case "3":
                                        case "4":
                                        case "5":
                                        case "6":
                                        case "7":
                                        case "9":
                                            if (rowData[index].IsEmpty()) { rowData[index] = ""; }
                                            string num = rowData[index].Trim();
                                            // Blank and literal "0" both give plain "0"; other
                                            // values are written in the output culture, e.g.
                                            // "12,5" with languageCode "en" gives "=12.5".
                                            if (num.Length == 0 || num == "0")
                                            {
                                                objValue = "0";
                                            }
                                            else
                                            {
                                                decimal number = decimal.Parse(num, worCulture);
                                                objValue = string.Format("={0}", number.ToString(locCulture));
                                            }
                                            break;
                                        case "D": // Data
                                            if (rowData[index].Trim().Length == 0)
                                            {
                                                objValue = string.Empty;
                                            }
                                            else
                                            {
                                                // A 10-character value is read as dd/MM/yyyy and any
                                                // other length as dd/MM/yy; e.g. "05/03/2024" passes
                                                // year "2024", month "3" and day "5" to
                                                // GetSpreadsheetFunction.
                                                DateTime loadTime = DateTime.ParseExact(rowData[index], rowData[index].Length == 10 ? "dd/MM/yyyy" : "dd/MM/yy", worCulture);
                                                objValue = GetSpreadsheetFunction(SpreadSheetFunctions.DateFunction, languageCode, loadTime.Year.ToString(), loadTime.Month.ToString(), loadTime.Day.ToString());
                                            }
                                            break;
                                        default:
                                            objValue = rowData[index];
                                            break;
                                    }
                                    rowContent.Add(objValue);
                                }
                                catch (Exception)
                                {
                                    // Any conversion failure, such as a malformed number or date
                                    // or an Int32 overflow, keeps the raw cell text instead of
                                    // stopping the read.
                                    rowContent.Add(rowData[index]);
                                }
                            }
                            result.Rows.Add(rowContent.ToArray());
                        }
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Subclasses build the formula text for a spreadsheet function in the given language from
        /// string arguments; here it is called only for dates, with year, month and day.
        /// </summary>
        protected abstract string GetSpreadsheetFunction(SpreadSheetFunctions function, string languageCode, params string[] args);

        /// <summary>
        /// Writes one header line of column captions, then one line per row, with separatorChar
        /// between values and a line break after every line, the last included; DBNull cells become
        /// empty text.
        /// </summary>
        protected string ConvertExcAsCsv(DataTable excTable, string separatorChar)
        {
            StringBuilder sb = new StringBuilder();

            for (int index = 0; index < excTable.Columns.Count; index++)
            {
                sb.Append(parseCsvValue(excTable.Columns[index].Caption, separatorChar));
                if (index < excTable.Columns.Count - 1)
                {
                    sb.Append(separatorChar);
                }
            }
            sb.AppendLine();

            for (int rIndex = 0; rIndex < excTable.Rows.Count; rIndex++)
            {
                for (int index = 0; index < excTable.Columns.Count; index++)
                {
                    sb.Append(parseCsvValue(excTable.Rows[rIndex][index].ToString(), separatorChar));
                    if (index < excTable.Columns.Count - 1)
                    {
                        sb.Append(separatorChar);
                    }
                }
                sb.AppendLine();
            }

            return sb.ToString();
        }

        /// <summary>
        /// Doubles embedded quotes and wraps the value in quotes when it contains the separator, a
        /// quote, CR or LF; e.g. with ";" the value a"b;c becomes "a""b;c". An empty separator
        /// matches every value, so every value gets quoted.
        /// </summary>
        protected string parseCsvValue(string value, string sepChar)
        {
            if (value.Contains("\""))
            {
                value = value.Replace("\"", "\"\"");
            }
            if (value.Contains(sepChar) || value.IndexOfAny(new[] { '"', '\r', '\n' }) >= 0)
            {
                value = "\"" + value + "\"";
            }
            return value;
        }
    }
}
