namespace Braranex.SDK.Security.Authentication
{
    /// <summary>
    /// Indicates which mode will be used to logon in the operating system
    /// </summary>
	public enum ImpersonateUserModes
	{
        /// <summary>
        /// This logon type is intended for users who will be interactively using the computer, such as a user being logged on by a terminal server, 
        /// remote shell, or similar process. 
        /// </summary>
		LogonInteractive = 2,
        /// <summary>
        /// This logon type is intended for high performance servers to authenticate plaintext passwords.
        /// </summary>
        LogonNetwork = 3,
        /// <summary>
        /// This logon type is intended for batch servers, where processes may be executing on behalf of a user without their direct intervention. 
        /// This type is also for higher performance servers that process many plaintext authentication attempts at a time, such as mail or Web servers.
        /// </summary>
		LogonBatch,
        /// <summary>
        /// Indicates a service-type logon. The account provided must have the service privilege enabled. 
        /// </summary>
        LogonService,
        /// <summary>
        /// GINA DLLs logging on users who will be interactively using the computer. This logon type can generate a unique audit record that shows when the workstation was unlocked. 
        /// </summary>
        LogonUnlock = 7,
        /// <summary>
        /// This logon type preserves the name and password in the authentication package, which allows the server to make connections to other network servers while impersonating the client. 
        /// </summary>
        LogonNetworkClearText,
        /// <summary>
        /// This logon type is for clones of the current token. 
        /// Use it for impersonation or delegation. 
        /// This logon doesn't call a logon provider. 
        /// </summary>
		LogonNewCredentials
	}
}
