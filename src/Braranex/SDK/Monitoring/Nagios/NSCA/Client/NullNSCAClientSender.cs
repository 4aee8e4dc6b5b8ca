/*
 * Provides one shared sender that discards passive checks and always reports success.
 */
using Braranex.SDK.Configuration;
using Braranex.SDK.Monitoring.Nagios.NSCA;
using Braranex.SDK.Logging;

namespace Braranex.SDK.Monitoring.Nagios.NSCA.Client
{
	public class NullNSCAClientSender : INSCAClientSender
	{
        private static readonly NullNSCAClientSender instance = new NullNSCAClientSender();

        public static NullNSCAClientSender Instance
        {
            get { return instance; }
        }

        public bool SendPassiveCheck(Level level, string hostName, string serviceName, string message)
        {
            // Ignores every argument and sends nothing.
            return true;
        }
	}
}
