// Stand-in for Microsoft Excel's interop assembly (Microsoft.Office.Interop.Excel): it writes .xls through NPOI.
// A Range is a rectangle of 1-based rows and columns on a sheet; its formats go to the NPOI cells' styles.
using System;
using System.Globalization;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using HAlign = NPOI.SS.UserModel.HorizontalAlignment;
using VAlign = NPOI.SS.UserModel.VerticalAlignment;

namespace Microsoft.Office.Interop.Excel
{
    internal enum RangeKind
    {
        Cells,
        Rows,
        Columns
    }

    public class Range
    {
        /// <summary>
        /// Rows and Columns span 65536 rows and 256 columns, the .xls limits, whereas Excel
        /// workbooks since Excel 2007 reach 1,048,576 rows and 16,384 columns.
        /// </summary>
        internal const int MaxRows = 65536;
        internal const int MaxColumns = 256;

        internal readonly Worksheet Worksheet;
        internal readonly int Row1, Column1, Row2, Column2;
        private readonly RangeKind kind;

        internal Range(Worksheet worksheet, RangeKind kind)
            : this(worksheet, 1, 1, MaxRows, MaxColumns, kind)
        {
        }

        internal Range(Worksheet worksheet, int row1, int column1, int row2, int column2, RangeKind kind)
        {
            Worksheet = worksheet;
            Row1 = row1;
            Column1 = column1;
            Row2 = row2;
            Column2 = column2;
            this.kind = kind;
        }

        private Workbook Workbook
        {
            get { return Worksheet.Workbook; }
        }

        /// <summary>
        /// The cell at (RowIndex, ColumnIndex) counted from the range's top left cell; setting it sets that cell's value.
        /// </summary>
        public object this[object RowIndex, object ColumnIndex]
        {
            get
            {
                int row = Row1 + Convert.ToInt32(RowIndex) - 1, column = Column1 + Convert.ToInt32(ColumnIndex) - 1;
                return new Range(Worksheet, row, column, row, column, RangeKind.Cells);
            }
            set { ((Range)this[RowIndex, ColumnIndex]).Value = value; }
        }

        /// <summary>
        /// The Index-th row of Rows, column of Columns, or cell (row by row) of a range of cells.
        /// </summary>
        public object this[object Index]
        {
            get
            {
                int i = Convert.ToInt32(Index) - 1;
                if (kind == RangeKind.Rows)
                    return new Range(Worksheet, Row1 + i, Column1, Row1 + i, Column2, RangeKind.Rows);
                if (kind == RangeKind.Columns)
                    return new Range(Worksheet, Row1, Column1 + i, Row2, Column1 + i, RangeKind.Columns);
                int width = Column2 - Column1 + 1;
                return this[i / width + 1, i % width + 1];
            }
        }

        public Range Columns
        {
            get { return new Range(Worksheet, Row1, Column1, Row2, Column2, RangeKind.Columns); }
        }

        /// <summary>
        /// The value of the top left cell (a formula gives its result); setting it sets every cell of the range.
        /// </summary>
        public object Value
        {
            // For a range of several cells Excel gives a two-dimensional array, and for a
            // date-formatted cell it gives a DateTime. This stub reads only the top left cell and
            // gives a date as its serial number.
            get
            {
                ICell cell = Worksheet.GetCell(Row1, Column1, false);
                if (cell == null)
                    return null;
                switch (cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType)
                {
                    case CellType.Numeric:
                        return cell.NumericCellValue;
                    case CellType.String:
                        return cell.StringCellValue;
                    case CellType.Boolean:
                        return cell.BooleanCellValue;
                    case CellType.Error:
                        return unchecked((int)0x800A0000) | (2000 + cell.ErrorCellValue);
                    default:
                        return null;
                }
            }
            set { Each(cell => SetValue(cell, value)); }
        }

        /// <summary>
        /// The interop passes the calling thread's locale to Excel, which reads the format codes in it:
        /// the culture's decimal and group separators, and in Italian g (giorno) and a (anno) for d and y.
        /// </summary>
        public object NumberFormat
        {
            set
            {
                string format = FileFormat(Convert.ToString(value), CultureInfo.CurrentCulture);
                Each(cell => Workbook.SetNumberFormat(cell, format));
            }
        }

        /// <summary>
        /// The format codes as the .xls keeps them (Excel's English codes); quoted and bracketed parts stay.
        /// </summary>
        private static string FileFormat(string format, CultureInfo culture)
        {
            string decimalSeparator = culture.NumberFormat.NumberDecimalSeparator, groupSeparator = culture.NumberFormat.NumberGroupSeparator;
            bool italian = culture.TwoLetterISOLanguageName == "it";
            var file = new System.Text.StringBuilder();
            char? closing = null;
            bool escaped = false;
            foreach (char c in format)
            {
                string text = c.ToString();
                if (escaped || closing.HasValue)
                {
                    file.Append(c);
                    escaped = false;
                    if (c == closing)
                        closing = null;
                    continue;
                }
                escaped = c == '\\';
                closing = c == '"' ? '"' : c == '[' ? ']' : (char?)null;
                if (text == decimalSeparator)
                    file.Append('.');
                else if (text == groupSeparator)
                    file.Append(',');
                else if (italian && (c == 'g' || c == 'G'))
                    file.Append('d');
                else if (italian && (c == 'a' || c == 'A'))
                    file.Append('y');
                else
                    file.Append(c);
            }
            return file.ToString();
        }

        public object HorizontalAlignment
        {
            set
            {
                HAlign alignment;
                switch ((Constants)Convert.ToInt32(value))
                {
                    case Constants.xlLeft:
                        alignment = HAlign.Left;
                        break;
                    case Constants.xlCenter:
                        alignment = HAlign.Center;
                        break;
                    case Constants.xlRight:
                        alignment = HAlign.Right;
                        break;
                    // Excel also accepts other alignment constants, such as xlGeneral or
                    // xlJustify, but this stub throws for them.
                    default:
                        throw new ArgumentException("Unsupported horizontal alignment " + value);
                }
                Each(cell => Workbook.Restyle(cell, "halign=" + alignment, s => s.Alignment = alignment));
            }
        }

        public object VerticalAlignment
        {
            set
            {
                VAlign alignment;
                switch ((Constants)Convert.ToInt32(value))
                {
                    case Constants.xlTop:
                        alignment = VAlign.Top;
                        break;
                    case Constants.xlCenter:
                        alignment = VAlign.Center;
                        break;
                    case Constants.xlBottom:
                        alignment = VAlign.Bottom;
                        break;
                    // Excel also accepts xlJustify and xlDistributed here, but this stub throws
                    // for them.
                    default:
                        throw new ArgumentException("Unsupported vertical alignment " + value);
                }
                Each(cell => Workbook.Restyle(cell, "valign=" + alignment, s => s.VerticalAlignment = alignment));
            }
        }

        public object WrapText
        {
            set
            {
                bool wrap = Convert.ToBoolean(value);
                Each(cell => Workbook.Restyle(cell, "wrap=" + wrap, s => s.WrapText = wrap));
            }
        }

        /// <summary>
        /// True merges the range; false takes away the merges that touch it.
        /// </summary>
        public object MergeCells
        {
            set
            {
                ISheet sheet = Worksheet.Sheet;
                var area = new CellRangeAddress(Row1 - 1, Row2 - 1, Column1 - 1, Column2 - 1);
                if (Convert.ToBoolean(value))
                {
                    if (area.NumberOfCells > 1)
                        sheet.AddMergedRegion(area);
                    return;
                }
                for (int i = sheet.NumMergedRegions - 1; i >= 0; i--)
                {
                    CellRangeAddress merged = sheet.GetMergedRegion(i);
                    if (merged.FirstRow < Row2 && merged.LastRow >= Row1 - 1 && merged.FirstColumn < Column2 && merged.LastColumn >= Column1 - 1)
                        sheet.RemoveMergedRegion(i);
                }
            }
        }

        public object RowHeight
        {
            // No upper bound is checked here, whereas Excel rejects a row height above 409 points.
            set
            {
                for (int row = Row1; row <= Row2; row++)
                    (Worksheet.Sheet.GetRow(row - 1) ?? Worksheet.Sheet.CreateRow(row - 1)).HeightInPoints = (float)Convert.ToDouble(value);
            }
        }

        /// <summary>
        /// The width in characters of the default font, as Excel shows it (the .xls adds the cell's padding).
        /// </summary>
        public object ColumnWidth
        {
            set
            {
                int width = (int)Math.Round((Convert.ToDouble(value) + 5.0 / 7) * 256);
                for (int column = Column1; column <= Column2; column++)
                    Worksheet.Sheet.SetColumnWidth(column - 1, Math.Min(width, 255 * 256));
            }
        }

        public Interior Interior
        {
            get { return new Interior(this); }
        }

        public Font Font
        {
            get { return new Font(this); }
        }

        public Borders Borders
        {
            get { return new Borders(this); }
        }

        /// <summary>
        /// Fits the widths of Columns to their contents, or the heights of Rows to their fonts and lines of text.
        /// </summary>
        public object AutoFit()
        {
            ISheet sheet = Worksheet.Sheet;
            if (kind == RangeKind.Columns)
            {
                for (int column = Column1; column <= Column2; column++)
                {
                    try
                    {
                        sheet.AutoSizeColumn(column - 1);
                    }
                    catch (Exception)
                    {
                        // Measuring text needs fonts; without them the width stays.
                    }
                }
                return true;
            }
            // Rows are estimated rather than measured as Excel does: a row's height is its tallest
            // font size times its number of wrapped lines times 1.275, so two wrapped lines in
            // 10-point type give 25.5 points. A row whose cells give no height goes back to the
            // default.
            for (int row = Row1; row <= Math.Min(Row2, sheet.LastRowNum + 1); row++)
            {
                IRow sheetRow = sheet.GetRow(row - 1);
                if (sheetRow == null)
                    continue;
                double height = 0;
                foreach (ICell cell in sheetRow)
                {
                    int lines = cell.CellType == CellType.String && cell.CellStyle.WrapText ? cell.StringCellValue.Split('\n').Length : 1;
                    height = Math.Max(height, lines * cell.CellStyle.GetFont(Workbook.Book).FontHeightInPoints * 1.275);
                }
                if (height > 0)
                    sheetRow.HeightInPoints = (float)height;
                else
                    sheetRow.Height = -1;
            }
            return true;
        }

        internal void Each(Action<ICell> action)
        {
            for (int row = Row1; row <= Row2; row++)
                for (int column = Column1; column <= Column2; column++)
                    action(Worksheet.GetCell(row, column, true));
        }

        internal static void SetValue(ICell cell, object value)
        {
            if (value == null || (value as string) == "")
                cell.SetCellType(CellType.Blank);
            else if (value is string)
                cell.SetCellValue((string)value);
            else if (value is bool)
                cell.SetCellValue((bool)value);
            else
                cell.SetCellValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
        }
    }

    public class Interior
    {
        private readonly Range range;

        internal Interior(Range range)
        {
            this.range = range;
        }

        /// <summary>
        /// A colour of Excel's 56-colour palette fills the cells; any other index takes the fill away.
        /// </summary>
        public object ColorIndex
        {
            set
            {
                int colorIndex = Convert.ToInt32(value);
                range.Each(cell => range.Worksheet.Workbook.Restyle(cell, "fill=" + colorIndex, s =>
                {
                    if (colorIndex >= 1 && colorIndex <= 56)
                    {
                        s.FillForegroundColor = Font.PaletteColor(colorIndex);
                        s.FillPattern = FillPattern.SolidForeground;
                    }
                    else
                        s.FillPattern = FillPattern.NoFill;
                }));
            }
        }
    }

    public class Font
    {
        private readonly Range range;

        internal Font(Range range)
        {
            this.range = range;
        }

        /// <summary>
        /// Excel's colour index 1-56 is the .xls palette index 8-63; other indexes mean the automatic colour.
        /// </summary>
        internal static short PaletteColor(int colorIndex)
        {
            return colorIndex >= 1 && colorIndex <= 56 ? (short)(colorIndex + 7) : (short)0x7FFF;
        }

        /// <summary>
        /// The style's name, in English or in Italian: "Bold" / "Grassetto", "Italic" / "Corsivo", both or neither.
        /// </summary>
        public object FontStyle
        {
            set
            {
                string style = Convert.ToString(value).ToLowerInvariant();
                bool bold = style.Contains("bold") || style.Contains("grassetto");
                bool italic = style.Contains("italic") || style.Contains("corsivo");
                Change("style=" + bold + italic, (book, f) => book.DeriveFont(f, bold: bold, italic: italic));
            }
        }

        public object ColorIndex
        {
            set
            {
                short color = PaletteColor(Convert.ToInt32(value));
                Change("color=" + color, (book, f) => book.DeriveFont(f, color: color));
            }
        }

        public object Name
        {
            set
            {
                string name = Convert.ToString(value);
                Change("name=" + name, (book, f) => book.DeriveFont(f, name: name));
            }
        }

        public object Size
        {
            set
            {
                double points = Convert.ToDouble(value);
                Change("size=" + points, (book, f) => book.DeriveFont(f, points: points));
            }
        }

        public object Bold
        {
            set
            {
                bool bold = Convert.ToBoolean(value);
                Change("bold=" + bold, (book, f) => book.DeriveFont(f, bold: bold));
            }
        }

        public object Italic
        {
            set
            {
                bool italic = Convert.ToBoolean(value);
                Change("italic=" + italic, (book, f) => book.DeriveFont(f, italic: italic));
            }
        }

        /// <summary>
        /// True or false, or an XlUnderlineStyle value (-4142 none, -4119 double, others single).
        /// </summary>
        public object Underline
        {
            set
            {
                int style = value is bool ? ((bool)value ? 2 : -4142) : Convert.ToInt32(value);
                FontUnderlineType underline = style == -4142 ? FontUnderlineType.None : style == -4119 ? FontUnderlineType.Double : FontUnderlineType.Single;
                Change("underline=" + underline, (book, f) => book.DeriveFont(f, underline: underline));
            }
        }

        private void Change(string change, Func<Workbook, IFont, IFont> derive)
        {
            Workbook workbook = range.Worksheet.Workbook;
            range.Each(cell => workbook.Restyle(cell, "font." + change, s => s.SetFont(derive(workbook, s.GetFont(workbook.Book)))));
        }
    }

    public class Borders
    {
        private readonly Range range;

        internal Borders(Range range)
        {
            this.range = range;
        }

        public Border this[XlBordersIndex Index]
        {
            get { return new Border(range, Index); }
        }

        /// <summary>
        /// All the borders of every cell of the range.
        /// </summary>
        public object Weight
        {
            set
            {
                BorderStyle style = Border.LineOf(value);
                range.Each(cell => range.Worksheet.Workbook.Restyle(cell, "border=" + style, s =>
                {
                    s.BorderLeft = style;
                    s.BorderTop = style;
                    s.BorderRight = style;
                    s.BorderBottom = style;
                }));
            }
        }
    }

    public class Border
    {
        private readonly Range range;
        private readonly XlBordersIndex index;

        internal Border(Range range, XlBordersIndex index)
        {
            this.range = range;
            this.index = index;
        }

        internal static BorderStyle LineOf(object weight)
        {
            switch (Convert.ToInt32(weight))
            {
                case 1:
                    return BorderStyle.Hair;
                case 2:
                    return BorderStyle.Thin;
                case -4138:
                    return BorderStyle.Medium;
                case 4:
                    return BorderStyle.Thick;
                default:
                    throw new ArgumentException("Unsupported border weight " + weight);
            }
        }

        /// <summary>
        /// The border on this edge of the range.
        /// </summary>
        public object Weight
        {
            set
            {
                BorderStyle style = LineOf(value);
                Range edge;
                switch (index)
                {
                    case XlBordersIndex.xlEdgeLeft:
                        edge = new Range(range.Worksheet, range.Row1, range.Column1, range.Row2, range.Column1, RangeKind.Cells);
                        break;
                    case XlBordersIndex.xlEdgeRight:
                        edge = new Range(range.Worksheet, range.Row1, range.Column2, range.Row2, range.Column2, RangeKind.Cells);
                        break;
                    case XlBordersIndex.xlEdgeTop:
                        edge = new Range(range.Worksheet, range.Row1, range.Column1, range.Row1, range.Column2, RangeKind.Cells);
                        break;
                    // Any index other than the left, right and top edges borders the bottom row,
                    // whereas Excel would draw the inside or diagonal borders that index names.
                    default:
                        edge = new Range(range.Worksheet, range.Row2, range.Column1, range.Row2, range.Column2, RangeKind.Cells);
                        break;
                }
                edge.Each(cell => range.Worksheet.Workbook.Restyle(cell, "border" + index + "=" + style, s =>
                {
                    if (index == XlBordersIndex.xlEdgeLeft)
                        s.BorderLeft = style;
                    else if (index == XlBordersIndex.xlEdgeRight)
                        s.BorderRight = style;
                    else if (index == XlBordersIndex.xlEdgeTop)
                        s.BorderTop = style;
                    else
                        s.BorderBottom = style;
                }));
            }
        }
    }
}
