using System.Collections.Generic;

namespace Braranex.SDK.Abal
{
    /// <summary>
    /// Class of the row of the sheet of an Excel file.
    /// </summary>
    public class ExcExcelRowInfo
    {
        #region Private Fields

        /// <summary>
        /// List of the cells of the row.
        /// </summary>
        private List<string> _cells;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the list of the cells of the row.
        /// </summary>
        public List<string> Cells
        {
            get { return _cells; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initialize an instance of the ExcExcelRowInfo class.
        /// </summary>
        public ExcExcelRowInfo()
        {
            _cells = new List<string>();
        }

        #endregion
    }
}
