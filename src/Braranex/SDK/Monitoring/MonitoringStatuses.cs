/*
 * Monitoring outcome statuses, each serialized to XML under its own name; Ok is zero.
 */
namespace Braranex.SDK.Monitoring
{
    using Braranex.SDK.Logging;
    using System.Xml.Serialization;

	public enum MonitoringStatuses
	{
		[XmlEnum("Alert")]
		Alert = -20,
		[XmlEnum("Ok")]
		Ok = 0,
		[XmlEnum("Warning")]
		Warning = -10,
		[XmlEnum("Error")]
		Error = -20
	}
}
