/*
 * Selects writing all items, only Info ones, or only Error ones.
 */
namespace Braranex.SDK.Logging
{
	public enum WritingModes
	{
		All,
		OnlyInfo,
		OnlyError
	}
}
