/*
 * Check result levels numbered 0 to 3: OK, Warning, Critical, Unknown.
 */
namespace Braranex.SDK.Monitoring.Nagios.NSCA.Client
{
	public enum Level
	{
		OK = 0,
		Warning = 1,
		Critical = 2,
		Unknown = 3
	}
}
