namespace Braranex.SDK.Logging
{
    /// <summary>
    /// Time units used in LogsExpiration.
    /// </summary>
	public enum LogsExpirationUnits
	{
        #region Fields
        /// <summary>
        /// Days time units.
        /// </summary>
		Days,

        /// <summary>
        /// Hours time units
        /// </summary>
		Hours
        #endregion Fields
	}
}
