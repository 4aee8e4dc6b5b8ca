/*
 * Wraps a running Excel application together with facts read from it once, at construction: its
 * version and the column limit that follows from it, its install language id, a culture for number
 * formatting, and a parent-culture language tag. It also holds the process ids its creator
 * recorded; ExportUtils.CreateNewExcelApp fills these with at most one Excel process that appeared
 * while it started Excel. The separator properties query Excel on each call. Dispose drops
 * references only, and neither quits Excel nor kills processes.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using msoAppLanguageID = Microsoft.Office.Core.MsoAppLanguageID;
using Excel = Microsoft.Office.Interop.Excel;

namespace ExpoExcel.Export.NPoiExport
{
    public class ExcelAppInfo : IDisposable
    {
        Excel.Application _ExcelApplication;
        int[] _CreatedExcelInstancesPids;
        CultureInfo _Culture;
        int _LanguageID;
        string _Iso639LanguageCode;
        Version _Version;
        int _MaxSupportedColumns;

        #region Properties

        public Excel.Application ExcelApplication
        {
            get { return _ExcelApplication; }
        }

        public int[] CreatedExcelInstancesPids
        {
            get { return _CreatedExcelInstancesPids; }
        }

        public CultureInfo Culture
        {
            get { return _Culture; }
        }

        public int LanguageID
        {
            get { return _LanguageID; }
        }

        public string Iso639LanguageCode
        {
            get { return _Iso639LanguageCode; }
        }

        public Version Version 
        { 
            get 
            { 
                return _Version; 
            } 
        }

        /// <summary>
        /// Excel 2003 support a 256 columns limit.
        /// Excel 2007+ supports a 1048576 columns.
        /// </summary>
        public int MaxSupportedColumns
        {
            get { return _MaxSupportedColumns; }
        }

        /// <summary>
        /// Returns the decimal separator.
        /// In future versions maybe obsolete, we should only use the one provided by the culture.
        /// </summary>
        public string DecimalSeparator
        {
            get
            {
                // With system separators on, this reads the current thread's culture at call time,
                // which may differ from the Culture captured in the constructor.
                if (_ExcelApplication.UseSystemSeparators)
                    return Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                return _ExcelApplication.DecimalSeparator;
            }
        }

        /// <summary>
        /// Returns the thousands separator.
        /// In future versions maybe obsolete, we should only use the one provided by the culture.
        /// </summary>
        public string ThousandsSeparator
        {
            get
            {
                if (_ExcelApplication.UseSystemSeparators)
                    return Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSeparator;
                return _ExcelApplication.ThousandsSeparator;
            }
        }

        #endregion Properties

        public ExcelAppInfo(Excel.Application app, int[] createdExcelInstancesPids)
        {
            // A null app is rejected with ArgumentException; a null pid list becomes an empty
            // array so callers can iterate it.
            if (app == null)
                throw new ArgumentException("app parameter cannot be null");

            if (createdExcelInstancesPids == null)
                createdExcelInstancesPids = new int[0];

            _ExcelApplication = app;
            _CreatedExcelInstancesPids = createdExcelInstancesPids;

            // Parsed from Excel's version string; a string that Version can't parse throws here.
            _Version = new Version(app.Version);

            // E.g. '11.0' and '11.5' compare at or below 11.5 and give 256 columns, while '12.0'
            // and later give 16384.
            if (_Version.CompareTo(new Version(11, 5)) <= 0) //Excel 2003 ou inferior
                 _MaxSupportedColumns = 256;
            else
                _MaxSupportedColumns = 16384;

            try
            {
                // Any failure reading language settings or building the culture falls back to the
                // fixed id 1040 and the thread culture.
                _LanguageID = app.LanguageSettings.get_LanguageID(msoAppLanguageID.msoLanguageIDInstall);

                if (_ExcelApplication.UseSystemSeparators)
                    _Culture = Thread.CurrentThread.CurrentCulture;
                else
                    _Culture = new CultureInfo(app.LanguageSettings.get_LanguageID(msoAppLanguageID.msoLanguageIDUI));
            }
            catch (Exception)
            {
                _LanguageID = 1040;
                _Culture = Thread.CurrentThread.CurrentCulture;
            }

            // The parent of a specific culture gives the bare language, e.g. 'pt-PT' yields 'pt'.
            _Iso639LanguageCode = _Culture.Parent.IetfLanguageTag;
        }


        #region IDisposable implementation

        /// <summary>
        /// Clears references only; COM objects are not released and Excel keeps running, so the
        /// separator properties must not be read afterwards.
        /// </summary>
        public void Dispose()
        {
            if (_ExcelApplication != null)
            {
                _ExcelApplication = null;
            }

            _CreatedExcelInstancesPids = null;
        }

        #endregion IDisposable implementation

    }
}
