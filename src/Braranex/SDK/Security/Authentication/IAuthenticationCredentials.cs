/*
 * Mutable username and password pair for authentication.
 */
namespace Braranex.SDK.Security.Authentication
{
    public interface IAuthenticationCredentials
    {
        #region Properties

        string Username { get; set; }
        string Password { get; set; }
        #endregion Properties
    }
}
