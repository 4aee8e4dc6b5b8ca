/*
 * CSS border styles, with None at zero as the default.
 */
namespace Braranex.SDK.Styles.CSS
{
    using System;

	public enum BorderStyles
	{
		None = 0,
		Solid = 1,
		Dotted = 2,
		Dashed = 3,
		Double = 4
	}
}
