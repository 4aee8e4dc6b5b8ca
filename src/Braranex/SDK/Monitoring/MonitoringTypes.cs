/*
 * Entry kinds by value: Alert -20, Error -10, NotSet 0, then Warning, Info, Check and Operation
 * rising by ten.
 */
namespace Braranex.SDK.Monitoring
{
    using Braranex.SDK.Logging;
    using System.Xml.Serialization;

	public enum MonitoringTypes
	{
		[XmlEnum("Alert")]
		Alert = -20,
		[XmlEnum("Error")]
		Error = -10,
		[XmlEnum("NotSet")]
		NotSet = 0,
		[XmlEnum("Warning")]
		Warning = 10,
		[XmlEnum("Info")]
		Info = 20,
		[XmlEnum("Check")]
		Check = 30,
		[XmlEnum("Operation")]
		Operation = 40
	}
}
