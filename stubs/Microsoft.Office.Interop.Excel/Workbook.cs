// Stand-in for Microsoft Excel's interop assembly (Microsoft.Office.Interop.Excel): it writes .xls through NPOI.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Wraps an NPOI HSSFWorkbook in Excel-like Workbook, Sheets, Worksheet, PageSetup and
    /// HPageBreaks objects. Wrap caches one Worksheet per NPOI sheet. Restyle and DeriveFont look
    /// for an existing style or font before making a new one.
    /// </summary>
    public class Workbook
    {
        internal readonly HSSFWorkbook Book = new HSSFWorkbook();
        internal readonly Window Window;
        private readonly Dictionary<ISheet, Worksheet> worksheets = new Dictionary<ISheet, Worksheet>();
        private readonly Dictionary<string, ICellStyle> derivedStyles = new Dictionary<string, ICellStyle>();
        private int createdSheets;

        internal Workbook()
        {
            Window = new Window(this);
        }

        internal Worksheet ActiveWorksheet
        {
            get { return Wrap(Book.GetSheetAt(Book.ActiveSheetIndex)); }
        }

        public object ActiveSheet
        {
            get { return ActiveWorksheet; }
        }

        public Sheets Sheets
        {
            get { return new Sheets(this); }
        }

        /// <summary>
        /// Writes the workbook as an Excel 97-2003 .xls file, whatever FileFormat says.
        /// </summary>
        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended, object CreateBackup,
            XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru, object TextCodepage, object TextVisualLayout, object Local)
        {
            // Only Filename is used: Password, WriteResPassword, CreateBackup, AccessMode and the
            // other arguments are ignored here, while Excel applies them.
            using (FileStream stream = new FileStream(Convert.ToString(Filename), FileMode.Create, FileAccess.Write))
            {
                Book.Write(stream);
            }
        }

        /// <summary>
        /// Adds a sheet named SheetN at the given 0-based position and makes it the active sheet.
        /// </summary>
        internal Worksheet AddSheet(int position)
        {
            string name;
            do
                name = "Sheet" + (++createdSheets);
            while (Book.GetSheet(name) != null);
            Book.CreateSheet(name);
            Book.SetSheetOrder(name, position);
            Activate(position);
            return Wrap(Book.GetSheetAt(position));
        }

        internal void Activate(int position)
        {
            Book.SetActiveSheet(position);
            Book.SetSelectedTab(position);
        }

        internal Worksheet Wrap(ISheet sheet)
        {
            Worksheet worksheet;
            if (!worksheets.TryGetValue(sheet, out worksheet))
            {
                worksheet = new Worksheet(this, sheet);
                worksheets.Add(sheet, worksheet);
            }
            return worksheet;
        }

        /// <summary>
        /// Gives the cell the style it has with one change, reusing the style made for the same change before.
        /// </summary>
        internal void Restyle(ICell cell, string change, Action<ICellStyle> apply)
        {
            string key = cell.CellStyle.Index + "|" + change;
            ICellStyle style;
            if (!derivedStyles.TryGetValue(key, out style))
            {
                style = Book.CreateCellStyle();
                style.CloneStyleFrom(cell.CellStyle);
                apply(style);
                derivedStyles.Add(key, style);
            }
            cell.CellStyle = style;
        }

        internal void SetNumberFormat(ICell cell, string format)
        {
            Restyle(cell, "fmt=" + format, s => s.DataFormat = Book.CreateDataFormat().GetFormat(format));
        }

        /// <summary>
        /// The font like the given one with the given changes, an existing one when there is one.
        /// </summary>
        internal IFont DeriveFont(IFont from, bool? bold = null, bool? italic = null, short? color = null, double? points = null, string name = null, FontUnderlineType? underline = null)
        {
            short boldWeight = (bold ?? from.IsBold) ? (short)FontBoldWeight.Bold : (short)FontBoldWeight.Normal;
            short height = points.HasValue ? (short)Math.Round(points.Value * 20) : (short)from.FontHeight;
            IFont font = Book.FindFont(boldWeight, color ?? from.Color, height, name ?? from.FontName, italic ?? from.IsItalic, from.IsStrikeout, from.TypeOffset, underline ?? from.Underline);
            if (font == null)
            {
                font = Book.CreateFont();
                font.Boldweight = boldWeight;
                font.Color = color ?? from.Color;
                font.FontHeight = height;
                font.FontName = name ?? from.FontName;
                font.IsItalic = italic ?? from.IsItalic;
                font.IsStrikeout = from.IsStrikeout;
                font.TypeOffset = from.TypeOffset;
                font.Underline = underline ?? from.Underline;
                font.Charset = from.Charset;
            }
            return font;
        }
    }

    public class Sheets : IEnumerable
    {
        private readonly Workbook workbook;

        internal Sheets(Workbook workbook)
        {
            this.workbook = workbook;
        }

        public int Count
        {
            get { return workbook.Book.NumberOfSheets; }
        }

        /// <summary>
        /// A sheet by its 1-based position or by its name.
        /// </summary>
        public object this[object Index]
        {
            get
            {
                ISheet sheet = null;
                if (Index is string)
                    sheet = workbook.Book.GetSheet((string)Index);
                else if (Convert.ToInt32(Index) >= 1 && Convert.ToInt32(Index) <= Count)
                    sheet = workbook.Book.GetSheetAt(Convert.ToInt32(Index) - 1);
                // A missing name or an out-of-range position throws ArgumentException here,
                // whereas Excel raises a COMException.
                if (sheet == null)
                    throw new ArgumentException("No sheet " + Index);
                return workbook.Wrap(sheet);
            }
        }

        /// <summary>
        /// Adds a sheet before the active sheet; it becomes the active sheet.
        /// </summary>
        public object Add(object Before, object After, object Count, object Type)
        {
            // Before, After, Count and Type are ignored, so exactly one sheet is always added in
            // front of the active one; Excel places the sheet by Before or After and adds Count
            // sheets.
            return workbook.AddSheet(workbook.Book.ActiveSheetIndex);
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
                yield return workbook.Wrap(workbook.Book.GetSheetAt(i));
        }
    }

    public class Worksheet
    {
        internal readonly Workbook Workbook;
        internal readonly ISheet Sheet;

        internal Worksheet(Workbook workbook, ISheet sheet)
        {
            Workbook = workbook;
            Sheet = sheet;
        }

        public string Name
        {
            get { return Sheet.SheetName; }
            set { Workbook.Book.SetSheetName(Workbook.Book.GetSheetIndex(Sheet), value); }
        }

        public Range Cells
        {
            get { return new Range(this, RangeKind.Cells); }
        }

        public Range Rows
        {
            get { return new Range(this, RangeKind.Rows); }
        }

        public Range Columns
        {
            get { return new Range(this, RangeKind.Columns); }
        }

        /// <summary>
        /// Range[Cell1, Cell2]: the rectangle spanning both cells.
        /// </summary>
        public RangeIndexer Range
        {
            get { return new RangeIndexer(); }
        }

        public PageSetup PageSetup
        {
            get { return new PageSetup(Sheet); }
        }

        public HPageBreaks HPageBreaks
        {
            get { return new HPageBreaks(Sheet); }
        }

        internal ICell GetCell(int row, int column, bool create)
        {
            IRow sheetRow = Sheet.GetRow(row - 1);
            if (sheetRow == null && create)
                sheetRow = Sheet.CreateRow(row - 1);
            if (sheetRow == null)
                return null;
            ICell cell = sheetRow.GetCell(column - 1);
            if (cell == null && create)
                cell = sheetRow.CreateCell(column - 1);
            return cell;
        }
    }

    public class RangeIndexer
    {
        internal RangeIndexer()
        {
        }

        public Range this[object Cell1, object Cell2]
        {
            get
            {
                // Both arguments must be Range objects; Excel also accepts address strings such as
                // A1, which fail this cast.
                Range first = (Range)Cell1, second = (Range)Cell2;
                return new Range(first.Worksheet, Math.Min(first.Row1, second.Row1), Math.Min(first.Column1, second.Column1),
                    Math.Max(first.Row2, second.Row2), Math.Max(first.Column2, second.Column2), RangeKind.Cells);
            }
        }
    }

    public class PageSetup
    {
        private readonly ISheet sheet;

        internal PageSetup(ISheet sheet)
        {
            this.sheet = sheet;
        }

        public XlPageOrientation Orientation
        {
            // These page setup values can only be set in this stub, whereas Excel's PageSetup also
            // returns them.
            set { sheet.PrintSetup.Landscape = value == XlPageOrientation.xlLandscape; }
        }

        // Margins are in points; the .xls keeps them in inches.
        public double TopMargin
        {
            set { sheet.SetMargin(MarginType.TopMargin, value / 72); }
        }

        public double BottomMargin
        {
            set { sheet.SetMargin(MarginType.BottomMargin, value / 72); }
        }

        public double LeftMargin
        {
            set { sheet.SetMargin(MarginType.LeftMargin, value / 72); }
        }

        public double RightMargin
        {
            set { sheet.SetMargin(MarginType.RightMargin, value / 72); }
        }

        public double HeaderMargin
        {
            set { sheet.PrintSetup.HeaderMargin = value / 72; }
        }

        public double FooterMargin
        {
            set { sheet.PrintSetup.FooterMargin = value / 72; }
        }

        public bool CenterHorizontally
        {
            set { sheet.HorizontallyCenter = value; }
        }
    }

    public class HPageBreaks
    {
        private readonly ISheet sheet;

        internal HPageBreaks(ISheet sheet)
        {
            this.sheet = sheet;
        }

        /// <summary>
        /// Breaks the page above the row of Before.
        /// </summary>
        public void Add(object Before)
        {
            int row = ((Range)Before).Row1;
            if (row > 1)
                sheet.SetRowBreak(row - 2);
        }
    }
}
