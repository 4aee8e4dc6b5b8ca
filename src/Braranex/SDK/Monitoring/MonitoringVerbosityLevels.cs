/*
 * Same scale as log verbosity: All 100, Normal 50, Low 25, Minimal 10.
 */
namespace Braranex.SDK.Monitoring
{
    using Braranex.SDK.Logging;

	public enum MonitoringVerbosityLevels
	{
		All = 0x64,
		Normal = 0x32,
		Low = 0x19,
		Minimal = 10
	}
}
