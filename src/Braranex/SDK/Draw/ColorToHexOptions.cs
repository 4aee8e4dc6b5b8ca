/*
 * Chooses hex color text with an alpha channel, ArgbHex, or without, RgbHex.
 */
namespace Braranex.SDK.Draw
{
    public enum ColorToHexOptions
    {
        ArgbHex,
        RgbHex
    }
}
