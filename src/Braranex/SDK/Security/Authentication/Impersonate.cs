/*
 * Starts impersonating a Windows account through P/Invoke. ImpersonateValidUser reverts the thread
 * to its own identity, logs the user on with LogonUser and duplicates the token. It then wraps the
 * duplicate in a WindowsIdentity and calls Impersonate on it. On success it returns the
 * impersonation context, which the caller must dispose to end impersonation, as ExampleUse1 does
 * with a using block. On each failure path the context stays null and the method returns false.
 */
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace Braranex.SDK.Security.Authentication
{
    /// <summary>
    /// Classe per l'impersonazione di un utente di rete
    /// </summary>
    /// <remarks>
    ///    <para>
    ///      -------------------------------------------------------------------------------------------------------
    ///      Revision
    ///      -------------------------------------------------------------------------------------------------------
    ///      
    ///      31/05/2012 Rev 1.2.1.0
    ///         * Aggiunta i metodi asychrome
    ///      24/05/2012 Rev 1.2.0.5
    ///          * Inziio stesura, implementati i metodi di autenticazione e impersonazione
    ///    </para>
    /// </remarks>
    public class Impersonate
    {
        [DllImport("advapi32.dll", EntryPoint = "LogonUser")]
        public static extern bool LogonUser(string lpszUserName, string lpszDomain, string lpszPassword, int dwLogonType, int dwLogonProvider, out System.IntPtr phToken);

        [DllImport("advapi32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        public static extern int DuplicateToken(System.IntPtr hToken, int impersonationLevel, ref System.IntPtr hNewToken);

        [DllImport("advapi32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        public static extern bool RevertToSelf();

        [System.Runtime.InteropServices.DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern bool CloseHandle(System.IntPtr handle);

        /// <summary>
        /// Provider value for LogonUser; ImpersonateValidUser passes LOGON32_PROVIDER_DEFAULT.
        /// </summary>
        private const int LOGON32_PROVIDER_DEFAULT = 0;
        private const int LOGON32_PROVIDER_WINNT35 = 1;
        /// <summary>
        /// Win32 logon type values; ImpersonateValidUser passes mode.ToIntValue() as the logon type
        /// rather than these constants directly.
        /// </summary>
        internal const int LOGON32_LOGON_INTERACTIVE = 2;
        internal const int LOGON32_LOGON_NETWORK = 3;
        internal const int LOGON32_LOGON_BATCH = 4;
        internal const int LOGON32_LOGON_SERVICE = 5;
        internal const int LOGON32_LOGON_UNLOCK = 7;
        internal const int LOGON32_LOGON_NETWORK_CLEARTEXT = 8;
        internal const int LOGON32_LOGON_NEW_CREDENTIALS = 9;

        public static bool ImpersonateValidUser(string userName, string password, string domainOrComputerName, ImpersonateUserModes mode, out System.Security.Principal.WindowsImpersonationContext impersonationContext)
        {
            System.IntPtr Token = System.IntPtr.Zero;
            System.IntPtr TokenDuplicate = System.IntPtr.Zero;

            impersonationContext = null;

            // Drops any current impersonation first so LogonUser runs as the process identity; if
            // RevertToSelf fails, nothing else is tried and false is returned.
            if (RevertToSelf())
            {
                if (LogonUser(userName, domainOrComputerName, password, mode.ToIntValue(), LOGON32_PROVIDER_DEFAULT, out Token))
                {
                    // DuplicateToken returns nonzero on success; the duplicate, made at
                    // impersonation level 2, is the handle the WindowsIdentity is built from.
                    if (DuplicateToken(Token, 2, ref TokenDuplicate) != 0)
                    {
                        System.Security.Principal.WindowsIdentity Identity = new System.Security.Principal.WindowsIdentity(TokenDuplicate);

                        impersonationContext = Identity.Impersonate();

                        if (impersonationContext != null)
                        {
                            // Both raw handles are closed before returning true; from here on the
                            // impersonation is held only by impersonationContext.
                            CloseHandle(Token);
                            CloseHandle(TokenDuplicate);

                            return true;
                        }
                    }
                }
            }

            // Failure path: closes whichever handles were opened, because a later step may have
            // failed after LogonUser had already set Token.
            if (Token != System.IntPtr.Zero)
                CloseHandle(Token);

            if (TokenDuplicate != System.IntPtr.Zero)
                CloseHandle(TokenDuplicate);

            return false;
        }

        private static void ExampleUse1()
        {
            System.Security.Principal.WindowsImpersonationContext impersonationContext;

            if (ImpersonateValidUser("username", "password", "domain", ImpersonateUserModes.LogonNewCredentials, out impersonationContext))
            {
                // Disposing the context at the end of the using block ends the impersonation, so
                // the directory is created under the logged-on user's credentials.
                using (impersonationContext)
                {
                    string newPath = @"\\server\C$\Test";

                    System.IO.Directory.CreateDirectory(newPath);
                }
            }


        }
    }
}
