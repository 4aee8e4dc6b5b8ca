/*
 * Report item kinds, Info or Error, serialized to XML under those names.
 */
namespace Braranex.SDK.Logging
{
    using System.Xml.Serialization;

	public enum ReportItemTypes
	{
		[XmlEnum("Info")]
		Info,
		[XmlEnum("Error")]
		Error
	}
}
