/*
 * Checks the CSS reader, which turns a style sheet, from a file or a string, into selector
 * dictionaries split by kind: type, class, id and descendant. Each selector holds typed values for
 * colours, fonts, borders, boxes and text, plus raw text for properties it does not map. Further
 * tests cover inheriting from a parent style, shorthand expansion, grouped selectors, number
 * parsing that does not depend on culture, an unclosed comment, and the colour helper's
 * eight-digit hex form. A value that cannot be read is collected, while a missing file throws.
 */
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Braranex.SDK.Styles.CSS;
using Braranex.SDK.WinForms.CommonUtils;
using Xunit;

namespace ExpoExcel.Tests.Sdk
{
    public class CssTests
    {
        /// <summary>
        /// The sheet mixes hex, rgb() and named colours, shorthands, a quoted family list, an
        /// !important flag, an unmapped property (cursor), an unreadable value (font-size: big) and
        /// a descendant selector, one case for each assertion below.
        /// </summary>
        const string Sheet = @"/* export styles */
td { color: #f00; font-size: 12px; font-weight: bold; border: 1px solid rgb(0,128,255) !important; cursor: pointer; }
.title { background-color: Navy; padding: 1px 2px 3px 4px; font-family: 'Arial', ""Times New Roman"" }
#total { font-size: big; text-align: right }
table td { vertical-align: middle }";

        [Fact]
        public void CssFileIsReadIntoSelectorsByKind()
        {
            using (var tmp = new SdkTemp())
            {
                var path = Path.Combine(tmp.Root, "export.css");
                File.WriteAllText(path, Sheet);
                // The sheet is written to disk so that the file-reading constructor is exercised
                // rather than the fragment parser.
                var css = new CssFileInfo(path);

                var td = css.TypeSelectors["td"];
                // The short form #f00 expands to red 255, green 0, blue 0; the channels are read
                // as nullable ints.
                Assert.Equal(new int?[] { 255, 0, 0 }, new[] { td.Color.R, td.Color.G, td.Color.B });
                Assert.Equal(12f, td.Font.SizeInPoints.Value);
                Assert.Equal(FontWheight.Bold, td.Font.Weight.Value);
                // The border shorthand fills every side. The bottom colour, the left width with
                // its !important flag and the top style show that each part reaches each side.
                Assert.Equal(new int?[] { 0, 128, 255 }, new[] { td.Border.Bottom.Color.R, td.Border.Bottom.Color.G, td.Border.Bottom.Color.B });
                Assert.True(td.Border.Left.Width.Important);
                Assert.Equal(BorderStyles.Solid, td.Border.Top.Style.Value);
                // cursor has no typed property, so its raw text is kept under its name in
                // UnmanagedProperties.
                Assert.Equal("pointer", td.UnmanagedProperties["cursor"]);

                var title = css.ClassSelectors["title"];
                // Named colours come back in lower case.
                Assert.Equal("navy", title.Background.Color.Name);
                // Four padding values are read clockwise from the top: top 1, right 2, bottom 3,
                // left 4.
                Assert.Equal(new[] { 1f, 2f, 3f, 4f }, new[] { title.Padding.Top.Value, title.Padding.Right.Value, title.Padding.Bottom.Value, title.Padding.Left.Value });
                // Both single and double quotes are stripped from the family names.
                Assert.Equal(new[] { "Arial", "Times New Roman" }, title.Font.Family.Value);

                // A value it cannot read is collected as an error; the rest of the selector still loads
                Assert.Equal(TextAlignments.Right, css.IdSelectors["total"].Text.Align.Value);
                Assert.IsType<StyleParsingException>(css.CssSerializationErrors.Single());

                // The descendant selector is keyed by its full text and cast to CssInsideSelector
                // to reach the parent name.
                var inside = (CssInsideSelector)css.InsideSelectors["table td"];
                Assert.Equal("table", inside.ParentSelectorName);
                Assert.Equal(VerticalAlignements.Middle, inside.Vertical.Align.Value);
            }
        }

        [Fact]
        public void MissingCssFileThrowsParsingException()
        {
            // The folder does not exist, so the read fails and the failure is reported as
            // CssParsingFileException.
            Assert.Throws<CssParsingFileException>(() => new CssFileInfo(Path.Combine(Path.GetTempPath(), "no-such-dir", "x.css")));
        }

        [Fact]
        public void ChildInheritsFontColorAndAlignButAnImportantParentValueWins()
        {
            var sheet = new CssSerializationService().DeserializeFragment(
                "table { color: red !important; font-size: 10px; font-weight: bold; text-align: center; padding: 5px }" +
                "td { color: blue; font-size: 14px }");
            // Traced: red comes from table because the parent's color is !important, beating the
            // child's blue. The size 14 is the child's own. Weight and alignment come from the
            // parent because the child lacks them. Padding is not inherited and stays null.
            var style = sheet.TypeSelectors["td"].InheritStyleFrom(sheet.TypeSelectors["table"]);

            Assert.Equal("red", style.Color.Name);
            Assert.Equal(14f, style.Font.SizeInPoints.Value);
            Assert.Equal(FontWheight.Bold, style.Font.Weight.Value);
            Assert.Equal(TextAlignments.Center, style.Text.Align.Value);
            Assert.Null(style.Padding.Top);
        }

        [Fact]
        public void GroupsShorthandsAndFractionalSizesAreReadAsCss()
        {
            var sheet = new CssSerializationService().DeserializeFragment(
                "h1, h2 { background: navy; padding: 1px 2px; margin: 0 auto; line-height: 1.5 }" +
                "td { margin: 1px 2px 3px; border-left-width: 0.5px }");
            // The group "h1, h2" gives both names the same declarations.
            var h2 = sheet.TypeSelectors["h2"];
            var td = sheet.TypeSelectors["td"];

            Assert.True(sheet.TypeSelectors.ContainsKey("h1"));
            Assert.Equal("navy", h2.Background.Color.Name);
            // With two values, 1px sets top and bottom and 2px sets right and left.
            Assert.Equal(new[] { 1f, 2f, 1f, 2f }, new[] { h2.Padding.Top.Value, h2.Padding.Right.Value, h2.Padding.Bottom.Value, h2.Padding.Left.Value });
            // "margin: 0 auto" gives right and left the Auto value type instead of a number.
            Assert.Equal(SizeValueTypes.Auto, h2.Margin.Right.ValueType);
            // With three values, top is 1, the middle 2 sets right and left, and bottom is 3.
            Assert.Equal(new[] { 1f, 2f, 3f, 2f }, new[] { td.Margin.Top.Value, td.Margin.Right.Value, td.Margin.Bottom.Value, td.Margin.Left.Value });
            Assert.Equal(1.5f, h2.Text.Line.Height.Value);
            Assert.Equal(0.5f, td.Border.Left.Width.Value);
        }

        [Fact]
        public async Task UnclosedCommentEndsTheSheet()
        {
            // Parsing runs on a pool task and is raced against a 10 s delay. A parser that loops
            // on the open comment then fails the test instead of hanging it, and the rule before
            // the comment must still be read.
            var parse = Task.Run(() => new CssSerializationService().DeserializeFragment("td { color: red } /* no end"));
            Assert.Same(parse, await Task.WhenAny(parse, Task.Delay(10000)));
            Assert.Equal("red", (await parse).TypeSelectors["td"].Color.Name);
        }

        [Fact]
        public void FractionsAreReadWithADotUnderACommaCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // it-IT writes decimals with a comma, yet the parser must read "2.5" and "10.5"
                // with a dot. The finally block restores the thread's culture for later tests.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
                var td = new CssSerializationService().DeserializeFragment("td { left: 2.5px; font-size: 10.5px }").TypeSelectors["td"];
                Assert.Equal(2.5f, td.Left.Value);
                Assert.Equal(10.5f, td.Font.SizeInPoints.Value);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void EightDigitHexColourEndsWithAlpha()
        {
            // In #RRGGBBAA the last pair is alpha, here 0x80 over red 0x11, green 0x22 and blue
            // 0x33. Comparing through ToArgb ignores any difference between named and unnamed
            // Color values.
            Assert.Equal(Color.FromArgb(0x80, 0x11, 0x22, 0x33).ToArgb(), DrawingUtils.GetColorFromRawValue("#11223380").Value.ToArgb());
        }
    }
}
