/*
 * Delivery channels for a document; NotSet is zero and so the enum's default value.
 */
namespace Braranex.SDK.Abal
{
	public enum DeliveryModes
	{
		NotSet = 0,
		Mail = 10,
		Fax = 20,
		NotDeliver = 30,
	}
}
