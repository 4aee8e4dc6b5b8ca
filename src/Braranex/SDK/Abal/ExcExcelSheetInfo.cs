using System;
using System.Collections.Generic;

namespace Braranex.SDK.Abal
{
    /// <summary>
    /// Class of the sheet of an Excel file.
    /// </summary>
    public class ExcExcelSheetInfo
    {
        #region Private Fields

        /// <summary>
        /// List of the rows of the sheet.
        /// </summary>
        private List<ExcExcelRowInfo> _rows;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the list of the types of columns.
        /// </summary>
        public List<Type> ColumnsTypes
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the list of the rows af the sheet.
        /// </summary>
        public List<ExcExcelRowInfo> Rows
        {
            get { return _rows; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initialize an instance of the ExcExcelSheetInfo class.
        /// </summary>
        public ExcExcelSheetInfo()
        {
            _rows = new List<ExcExcelRowInfo>();
        }

        #endregion
    }
}
