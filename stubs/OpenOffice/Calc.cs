// Stand-in for OpenOffice Calc behind its CLI-UNO bridge, which these machines lack: an in-process "office" doing
// what ExpoExcel asks of it through NPOI. It reads a CSV by its FilterOptions, keeps CharWeight, CellBackColor and
// CharColor, writes a real .xls for the "MS Excel 97" filter and reads such a file back. Nothing is ever shown.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using unoidl.com.sun.star.beans;

namespace cli_uno
{
    internal class ServiceManager : unoidl.com.sun.star.uno.XComponentContext, unoidl.com.sun.star.lang.XMultiComponentFactory, unoidl.com.sun.star.lang.XMultiServiceFactory
    {
        public unoidl.com.sun.star.lang.XMultiComponentFactory getServiceManager()
        {
            return this;
        }

        public object createInstance(string aServiceSpecifier)
        {
            return aServiceSpecifier == "com.sun.star.frame.Desktop" ? new Desktop() : null;
        }
    }

    internal class Desktop : unoidl.com.sun.star.frame.XDesktop, unoidl.com.sun.star.frame.XComponentLoader
    {
        private readonly List<Document> documents = new List<Document>();

        public unoidl.com.sun.star.lang.XComponent loadComponentFromURL(string URL, string TargetFrameName, int SearchFlags, PropertyValue[] Arguments)
        {
            var path = Document.PathOf(URL);
            var filter = (string)Document.Argument(Arguments, "FilterName");
            Document document;
            if (filter == "Text - txt - csv (StarCalc)")
            {
                document = Document.FromCsv(path, (string)Document.Argument(Arguments, "FilterOptions"));
            }
            else if (filter == null)
            {
                using (var stream = File.OpenRead(path))
                {
                    document = new Document(new HSSFWorkbook(stream));
                }
            }
            else
            {
                throw new NotSupportedException("Filter not supported by this stand-in: " + filter);
            }
            documents.Add(document);
            return document;
        }

        public unoidl.com.sun.star.frame.XFrame getCurrentFrame()
        {
            return documents.Count == 0 ? null : new Frame();
        }

        /// <summary>Ends the office: every document it loaded is closed.</summary>
        public bool terminate()
        {
            documents.ForEach(d => d.dispose());
            documents.Clear();
            return true;
        }
    }

    internal class Frame : unoidl.com.sun.star.frame.XFrame, unoidl.com.sun.star.awt.XWindow
    {
        public unoidl.com.sun.star.awt.XWindow getContainerWindow()
        {
            return this;
        }

        public void setVisible(bool Visible)
        {
            //this stand-in has no window to show or hide
        }
    }

    internal class Document : unoidl.com.sun.star.lang.XComponent, unoidl.com.sun.star.sheet.XSpreadsheetDocument, unoidl.com.sun.star.sheet.XSpreadsheets, unoidl.com.sun.star.container.XIndexAccess, unoidl.com.sun.star.frame.XStorable
    {
        //localized function names that ExpoExcel writes (its LocalizationUtils) and their English names
        private static readonly Dictionary<string, string> LocalizedFunctions = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
        {
            { "SOMMA", "SUM" }, { "SE", "IF" }, { "ADESSO", "NOW" }, { "ANNO", "YEAR" }, { "ANNULLA.SPAZI", "TRIM" }, { "ARROTONDA", "ROUND" },
            { "ARROTONDA.DIFETTO", "FLOOR" }, { "ARROTONDA.ECCESSO", "CEILING" }, { "TRONCA", "TRUNC" }, { "CASUALE", "RAND" }, { "OGGI", "TODAY" }, { "DATA", "DATE" },
            { "СУММ", "SUM" }, { "ЕСЛИ", "IF" }, { "ТДАТА", "NOW" }, { "ГОД", "YEAR" }, { "СЖПРОБЕЛЫ", "TRIM" }, { "ОКРУГЛ", "ROUND" },
            { "ОКРВНИЗ", "FLOOR" }, { "ОКРВВЕРХ", "CEILING" }, { "ОТБР", "TRUNC" }, { "СЛЧИС", "RAND" }, { "СЕГОДНЯ", "TODAY" }, { "ДАТА", "DATE" }
        };

        private HSSFWorkbook workbook;
        private readonly Dictionary<string, ICellStyle> styles = new Dictionary<string, ICellStyle>();

        public Document(HSSFWorkbook workbook)
        {
            this.workbook = workbook;
        }

        /// <summary>"file:///C:/dir/x.csv" gives "C:/dir/x.csv"; on Linux "file:////tmp/x.csv" (and "file:///tmp/x.csv") give "/tmp/x.csv".</summary>
        public static string PathOf(string url)
        {
            var path = url.Substring("file:///".Length);
            return Path.DirectorySeparatorChar == '/' && !path.StartsWith("/") ? "/" + path : path;
        }

        public static object Argument(PropertyValue[] arguments, string name)
        {
            return arguments.FirstOrDefault(a => a.Name == name)?.Value.Value;
        }

        /// <summary>Reads a CSV as Calc does with FilterOptions "separator,quote,charset,first line" (e.g. "59,34,0,1"): values
        /// that look like numbers become numbers, and those starting with "=" formulas in Calc's syntax.</summary>
        public static Document FromCsv(string path, string filterOptions)
        {
            var options = filterOptions.Split(',');
            var separator = (char)int.Parse(options[0]);
            var quote = (char)int.Parse(options[1]);
            //options[2] is the character set: 0 is the system's
            var lines = File.ReadAllLines(path, Encoding.Default).Skip(int.Parse(options[3]) - 1).ToList();

            var document = new Document(new HSSFWorkbook());
            var sheet = document.workbook.CreateSheet(WorkbookUtil.CreateSafeSheetName(Path.GetFileNameWithoutExtension(path)));
            for (int r = 0; r < lines.Count; r++)
            {
                var row = sheet.CreateRow(r);
                var fields = SplitCsvLine(lines[r], separator, quote);
                for (int c = 0; c < fields.Count; c++)
                {
                    if (fields[c].Length > 0)
                    {
                        document.SetContent(row.CreateCell(c), fields[c]);
                    }
                }
            }
            return document;
        }

        private static List<string> SplitCsvLine(string line, char separator, char quote)
        {
            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char ch = line[i];
                if (quoted && ch == quote && i + 1 < line.Length && line[i + 1] == quote)
                {
                    field.Append(line[++i]);
                }
                else if (ch == quote && (quoted || field.Length == 0))
                {
                    quoted = !quoted;
                }
                else if (ch == separator && !quoted)
                {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else
                {
                    field.Append(ch);
                }
            }
            fields.Add(field.ToString());
            return fields;
        }

        private void SetContent(ICell cell, string text)
        {
            if (Regex.IsMatch(text, @"^-?\d+(\.\d+)?$"))
            {
                cell.SetCellValue(double.Parse(text, System.Globalization.CultureInfo.InvariantCulture));
                return;
            }
            if (text.StartsWith("="))
            {
                var formula = ToNpoiFormula(text.Substring(1));
                try
                {
                    cell.SetCellFormula(formula);
                    if (formula.StartsWith("DATE("))
                    {
                        Restyle(cell, format: workbook.CreateDataFormat().GetFormat("dd/mm/yyyy"));
                    }
                    return;
                }
                catch (NPOI.SS.Formula.FormulaParseException)
                {
                    //not a formula after all: kept as text
                }
            }
            cell.SetCellValue(text);
        }

        /// <summary>Calc's formula syntax ("DATA(2024;1;31)", "1234,5") in NPOI's ("DATE(2024,1,31)", "1234.5").</summary>
        private static string ToNpoiFormula(string formula)
        {
            var result = new StringBuilder();
            var word = new StringBuilder();
            bool inString = false;
            foreach (char ch in formula)
            {
                if (inString)
                {
                    result.Append(ch);
                    inString = ch != '"';
                    continue;
                }
                if (char.IsLetterOrDigit(ch) || ch == '.' || ch == '_')
                {
                    word.Append(ch);
                    continue;
                }
                string english;
                result.Append(ch == '(' && LocalizedFunctions.TryGetValue(word.ToString(), out english) ? english : word.ToString());
                word.Clear();
                result.Append(ch == ';' ? ',' : ch == ',' ? '.' : ch);
                inString = ch == '"';
            }
            return result.Append(word).ToString();
        }

        /// <summary>Gives the cell a style like its own with the given changes; cells that look alike share one style.</summary>
        private void Restyle(ICell cell, bool? bold = null, short? color = null, short? back = null, short? format = null)
        {
            var old = cell.CellStyle;
            var oldFont = old.GetFont(workbook);
            var newBold = bold ?? oldFont.IsBold;
            var newColor = color ?? oldFont.Color;
            var newBack = back ?? (old.FillPattern == FillPattern.SolidForeground ? old.FillForegroundColor : (short)-1);
            var newFormat = format ?? old.DataFormat;
            var key = string.Join("|", newBold, newColor, newBack, newFormat);
            ICellStyle style;
            if (!styles.TryGetValue(key, out style))
            {
                var font = workbook.CreateFont();
                font.IsBold = newBold;
                font.Color = newColor;
                style = workbook.CreateCellStyle();
                style.SetFont(font);
                style.DataFormat = newFormat;
                if (newBack >= 0)
                {
                    style.FillForegroundColor = newBack;
                    style.FillPattern = FillPattern.SolidForeground;
                }
                styles.Add(key, style);
            }
            cell.CellStyle = style;
        }

        public unoidl.com.sun.star.sheet.XSpreadsheets getSheets()
        {
            return this;
        }

        public uno.Any getByIndex(int Index)
        {
            return new uno.Any(new Spreadsheet(this, workbook.GetSheetAt(Index)));
        }

        /// <summary>Saves the document; only the "MS Excel 97" filter (.xls) is there.</summary>
        public void storeAsURL(string sURL, PropertyValue[] lArguments)
        {
            var filter = (string)Argument(lArguments, "FilterName");
            if (filter != "MS Excel 97")
            {
                throw new NotSupportedException("Filter not supported by this stand-in: " + filter);
            }
            //formulas get their values stored as Calc does; one NPOI cannot work out is left for the reader to compute
            var evaluator = new HSSFFormulaEvaluator(workbook);
            for (int i = 0; i < workbook.NumberOfSheets; i++)
            {
                var rows = workbook.GetSheetAt(i).GetRowEnumerator();
                while (rows.MoveNext())
                {
                    foreach (var cell in ((IRow)rows.Current).Cells.Where(c => c.CellType == CellType.Formula))
                    {
                        try
                        {
                            evaluator.EvaluateFormulaCell(cell);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            var mode = true.Equals(Argument(lArguments, "Overwrite")) ? FileMode.Create : FileMode.CreateNew;
            using (var stream = new FileStream(PathOf(sURL), mode))
            {
                workbook.Write(stream);
            }
        }

        public void dispose()
        {
            workbook = null;
        }

        internal class Spreadsheet : unoidl.com.sun.star.sheet.XSpreadsheet
        {
            private readonly Document document;
            private readonly ISheet sheet;

            public Spreadsheet(Document document, ISheet sheet)
            {
                this.document = document;
                this.sheet = sheet;
            }

            public unoidl.com.sun.star.table.XCell getCellByPosition(int nColumn, int nRow)
            {
                var row = sheet.GetRow(nRow) ?? sheet.CreateRow(nRow);
                return new Cell(document, row.GetCell(nColumn) ?? row.CreateCell(nColumn));
            }
        }

        internal class Cell : unoidl.com.sun.star.table.XCell, unoidl.com.sun.star.beans.XPropertySet
        {
            private readonly Document document;
            private readonly ICell cell;

            public Cell(Document document, ICell cell)
            {
                this.document = document;
                this.cell = cell;
            }

            /// <summary>Keeps CharWeight (150 and more is bold), CellBackColor and CharColor (RGB, as the nearest colour of the .xls palette).</summary>
            public void setPropertyValue(string aPropertyName, uno.Any aValue)
            {
                switch (aPropertyName)
                {
                    case "CharWeight":
                        document.Restyle(cell, bold: Convert.ToSingle(aValue.Value) >= 150f);
                        break;
                    case "CellBackColor":
                        document.Restyle(cell, back: PaletteIndex(aValue));
                        break;
                    case "CharColor":
                        document.Restyle(cell, color: PaletteIndex(aValue));
                        break;
                    default:
                        throw new NotSupportedException("Property not kept by this stand-in: " + aPropertyName);
                }
            }

            private short PaletteIndex(uno.Any rgbValue)
            {
                var rgb = Convert.ToInt32(rgbValue.Value);
                return document.workbook.GetCustomPalette().FindSimilarColor((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb).Indexed;
            }
        }
    }
}
