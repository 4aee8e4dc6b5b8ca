namespace Braranex.SDK.Monitoring
{
    using Braranex.SDK.Logging;

    /// <summary>
    /// Modalities used to clean up the monitoring messages.
    /// </summary>
	public enum CleanModalities
	{
        #region Fields
        /// <summary>
        /// Clean monitoring messages manually.
        /// </summary>
		Manually = 0,


        /// <summary>
        /// Clean monitoring messages On objects destruction.
        /// </summary>
		OnDispose = 0x1,

        /// <summary>
        /// Clean monitoring messages on a timer.
        /// </summary>
		OnTimer = 0x2
        #endregion Fields
	}
}
