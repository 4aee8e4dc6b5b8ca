// Stand-in for Microsoft Excel's interop assembly (Microsoft.Office.Interop.Excel): it writes .xls through NPOI.
// There is no Excel window: Visible, WindowState and DisplayAlerts are only kept.
using System.Globalization;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public Application()
        {
            Workbooks = new Workbooks(this);
            NumberFormatInfo nfi = CultureInfo.CurrentCulture.NumberFormat;
            DecimalSeparator = nfi.NumberDecimalSeparator;
            ThousandsSeparator = nfi.NumberGroupSeparator;
        }

        public Workbooks Workbooks { get; private set; }

        public LanguageSettings LanguageSettings { get; } = new LanguageSettings();

        public string Version
        {
            get { return "16.0"; }
        }

        public bool Visible { get; set; }

        public XlWindowState WindowState { get; set; } = XlWindowState.xlNormal;

        public bool DisplayAlerts { get; set; } = true;

        public int SheetsInNewWorkbook { get; set; } = 1;

        public bool UseSystemSeparators { get; set; } = true;

        public string DecimalSeparator { get; set; }

        public string ThousandsSeparator { get; set; }

        /// <summary>
        /// The window of the active workbook; null while no workbook is open.
        /// </summary>
        public Window ActiveWindow
        {
            get { return Workbooks.Active == null ? null : Workbooks.Active.Window; }
        }

        public object ActiveSheet
        {
            get { return Workbooks.Active == null ? null : Workbooks.Active.ActiveSheet; }
        }

        public double CentimetersToPoints(double Centimeters)
        {
            return Centimeters * 72.0 / 2.54;
        }
    }

    public class ApplicationClass : Application
    {
    }

    public class Window
    {
        private readonly Workbook workbook;

        internal Window(Workbook workbook)
        {
            this.workbook = workbook;
        }

        public int SplitColumn { get; set; }

        public int SplitRow { get; set; }

        public XlWindowState WindowState { get; set; } = XlWindowState.xlNormal;

        /// <summary>
        /// Freezes the active sheet at SplitColumn / SplitRow; false removes the frozen panes.
        /// </summary>
        public bool FreezePanes
        {
            set
            {
                if (value)
                    workbook.ActiveWorksheet.Sheet.CreateFreezePane(SplitColumn, SplitRow);
                else
                    workbook.ActiveWorksheet.Sheet.CreateFreezePane(0, 0);
            }
        }
    }
}
