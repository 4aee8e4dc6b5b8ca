namespace Braranex.SDK.Abal
{
    public class StxFaxInfo
    {
        #region Properties

        /// <summary>
        /// Gets or sets the recipient of the fax.
        /// </summary>
        public string Recipient
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the fax number to wich the document should be send.
        /// </summary>
        public string FaxNumber
        {
            get;
            set;
        }

        #endregion
    }
}
