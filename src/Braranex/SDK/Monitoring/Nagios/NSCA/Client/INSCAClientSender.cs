/*
 * Sends one passive check result with a level, host name, service name and message, returning
 * success as a bool.
 */
namespace Braranex.SDK.Monitoring.Nagios.NSCA.Client
{
    public interface INSCAClientSender
    {
        #region Method

        bool SendPassiveCheck(Level level, string hostName, string serviceName, string message);

        #endregion Methods

    }
}
