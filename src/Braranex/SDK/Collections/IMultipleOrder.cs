namespace Braranex.SDK.Collections
{
    /// <summary>
    /// Allows the purpose of a data source multiple ordering.
    /// </summary>
    public interface IMultipleOrder
    {
        #region Properties
        /// <summary>
        /// Get or sets the multiple order property.
        /// </summary>
        bool MultipleOrder { get; set; }
        #endregion Properties
    }
}
