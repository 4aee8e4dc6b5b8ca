namespace Braranex.SDK.Logging
{
	public enum CleanModalities
	{
		/// <summary>
		/// Logs clean up will be performed manually
		/// </summary>
		Manually = 0,
		/// <summary>
		/// Logs clean up will be performed on dispose
		/// </summary>
		OnDispose = 1,
		/// <summary>
		/// Logs clean up will be performed by a timer
		/// </summary>
		OnTimer = 2
	}
}
