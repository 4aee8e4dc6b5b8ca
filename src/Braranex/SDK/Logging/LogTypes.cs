/*
 * Log severities, lower meaning more severe: Fatal -20 up to Debug 20; Warning serializes to XML
 * as ALERT.
 */
namespace Braranex.SDK.Logging
{
    using System.Xml.Serialization;

	public enum LogTypes
	{
		[XmlEnum("FATAL")]
		Fatal = -20,
		[XmlEnum("ERROR")]
		Error = -10,
		[XmlEnum("INFO")]
		Info = 0,
		[XmlEnum("ALERT")]
		Warning = 10,
		[XmlEnum("DEBUG")]
		Debug = 20
	}
}
