/*
 * Flags of formatting tags that combine bitwise, e.g. Bold | Italic is 3; Regular is 0.
 */
namespace Braranex.SDK.Html
{
    using System;

    [Flags]
    public enum HtmlTextFormattingTagTypes
    {
        Regular = 0,
        Bold = 1,
        Italic = 2,
        Underline = 4,
        Strike = 8,
        Center = 16
    }
}
