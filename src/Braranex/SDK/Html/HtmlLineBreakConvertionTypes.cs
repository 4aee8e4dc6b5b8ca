/*
 * Options for rendering line breaks as paragraph tags, line break tags, or both.
 */
namespace Braranex.SDK.Html
{
    public enum HtmlLineBreakConvertionTypes
    {
        UseParagraphAndLineBreakTags,
        UseLineBreakTagOnly,
        UseParagraphOnly
    }
}
