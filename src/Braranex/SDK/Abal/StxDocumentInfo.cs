using System.Collections.Generic;

namespace Braranex.SDK.Abal
{
    public class StxDocumentInfo
    {
        #region Private Variables

        private IEnumerable<string> _rawData;  

        #endregion

        #region Properties

        public uint PrintID
        {
            get;
            set;
        }

        public uint? ArchiviationID
        {
            get;
            set;
        }

        public string DocumentPath
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets an instance of the StxMailInfo class.
        /// </summary>
        public StxMailInfo Mail
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets an instance of the StxFaxInfo class.
        /// </summary>
        public StxFaxInfo Fax
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the data of the file if this is text based.
        /// </summary>
        public IEnumerable<string> RawData
        {
            get { return _rawData; }
        }

        /// <summary>
        /// Gets or sets the type of the layout of the document.
        /// </summary>
        public StxDocumentLayoutTypes LayoutType
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the delivery mode of the document.
        /// </summary>
        public DeliveryModes DeliveryMode
        {
            get;
            set;
        }

        #endregion

        #region Constructors

        public StxDocumentInfo(string documentPath)
        {
            DocumentPath = documentPath;
            PrintID = 0;
            ArchiviationID = null;
            Mail = null;
            Fax = null;
            DeliveryMode = DeliveryModes.NotSet;
            LayoutType = StxDocumentLayoutTypes.NotSet;
            _rawData = new List<string>();
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Sets the data of the document.
        /// </summary>
        /// <param name="value">Value for the RawData property</param>
        internal void SetRawData(IEnumerable<string> value)
        {
            if (value == null)
            {
                _rawData = new List<string>();
                return;
            }

            _rawData = value;
        }

        #endregion
    }
}
