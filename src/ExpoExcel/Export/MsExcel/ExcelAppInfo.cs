using System;
using System.Globalization;

namespace ExpoExcel.Export.MsExcel
{
    /// <summary>
    /// A Microsoft Office Excel application instance information
    /// </summary>
    public class ExcelAppInfo : IDisposable
    {
        private Microsoft.Office.Interop.Excel.Application _ExcelApplication;
        /// <summary>
        /// Gets the Excel app instanced created
        /// </summary>
        /// <value>The excel instance.</value>
        public Microsoft.Office.Interop.Excel.Application ExcelApplication
        {
            get { return _ExcelApplication; }
        }

        /// <summary>
        /// PIDs of the processs instances created
        /// </summary>
        private int[] _CreatedExcelInstancesPids;
        /// <summary>
        /// Culture of the instanced app.
        /// </summary>
        private CultureInfo _Culture;


        /// <summary>
        /// Gets the PIDs of the processs instances created
        /// </summary>
        /// <value>The created excel instances pids.</value>
        public int[] CreatedExcelInstancesPids
        {
            get { return _CreatedExcelInstancesPids; }
        }

        /// <summary>
        /// Gets the culture of the instanced app.
        /// </summary>
        /// <value>The culture.</value>
        public CultureInfo Culture
        {
            get { return _Culture; }
        }

        private int _LanguageID;
        /// <summary>
        /// Gets the language ID.
        /// </summary>
        /// <value>The language ID.</value>
        public int LanguageID
        {
            get { return _LanguageID; }
        }

        private string _Iso639LanguageCode;
        /// <summary>
        /// Gets the ISO 639 language code.
        /// </summary>
        /// <value>The ISO 639 language code.</value>
        public string Iso639LanguageCode
        {
            get { return _Iso639LanguageCode; }            
        }

        private Version _Version;
        /// <summary>
        /// gets the version of the Excel app instance
        /// </summary>
        public Version Version
        {
            get { return _Version; }            
        }

        private int _MaxSupportedColumns;
        /// <summary>
        /// Gets the maximum supported columns in the current version
        /// </summary>
        public int MaxSupportedColumns
        {
            get { return _MaxSupportedColumns; }
        }

        /// <summary>
        /// Gets the decimal separator.
        /// </summary>
        /// <value>The decimal separator.</value>
        public string DecimalSeparator
        {
            get
            {
                if (_ExcelApplication.UseSystemSeparators)
                {
                    return System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                }
                else
                {
                    return _ExcelApplication.DecimalSeparator;
                }
            }
        }

        /// <summary>
        /// Gets the thousands separator.
        /// </summary>
        /// <value>The thousands separator.</value>
        public string ThousandsSeparator
        {
            get
            {
                if (_ExcelApplication.UseSystemSeparators)
                {
                    return System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSeparator;
                }
                else
                {
                    return _ExcelApplication.ThousandsSeparator;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelAppInfo"/> class.
        /// </summary>
        /// <param name="app">The application.</param>
        /// <param name="createdExcelInstancesPids">The created Excel instances pids.</param>
        public ExcelAppInfo(Microsoft.Office.Interop.Excel.Application app, int[] createdExcelInstancesPids)
        {
            if (app == null) { throw new ArgumentException("app parameter cannot be null"); }
            if (createdExcelInstancesPids == null) { createdExcelInstancesPids = new int[0]; }
            _ExcelApplication = app;
            _CreatedExcelInstancesPids = createdExcelInstancesPids;

            _Version = new Version(app.Version);
            if (_Version.CompareTo(new Version(11, 5)) <= 0)
            {
                _MaxSupportedColumns = 256;
            }
            else
            {
                _MaxSupportedColumns = 16384;
            }

            try
            {
                //legacy support to international versions or excotic versions
                _LanguageID = app.LanguageSettings.get_LanguageID(Microsoft.Office.Core.MsoAppLanguageID.msoLanguageIDInstall);
                if (_ExcelApplication.UseSystemSeparators)
                {
                    _Culture = System.Threading.Thread.CurrentThread.CurrentCulture;
                }
                else
                {
                    _Culture = new CultureInfo(app.LanguageSettings.get_LanguageID(Microsoft.Office.Core.MsoAppLanguageID.msoLanguageIDUI));
                }
            }
            catch (Exception) { _LanguageID = 1040; _Culture = System.Threading.Thread.CurrentThread.CurrentCulture; }

            _Iso639LanguageCode = _Culture.Parent.IetfLanguageTag;
        }

        #region IDisposable Members

        public void Dispose()
        {
            if (_ExcelApplication != null)
            {
                _ExcelApplication = null;
            }

            _CreatedExcelInstancesPids = null;
        }

        #endregion
    }
}
