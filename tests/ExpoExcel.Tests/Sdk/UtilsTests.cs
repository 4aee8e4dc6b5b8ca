/*
 * Pins the behaviour of the SDK's static helpers with fixed inputs and expected outputs. It covers
 * string tests and trimming, date parsing, rounding, culture-independent hashing, path joining,
 * file encoding detection and locking, directory copying, size parsing, ISO language codes,
 * fixed-width padding and IBAN validation. Only FileUtilities touches the disk, through an SdkTemp
 * folder. NumberUtilities switches the current culture and restores it in a finally block.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using Braranex.SDK;
using Braranex.SDK.CommonsUtils;
using Xunit;
using static Braranex.SDK.CommonsUtils.PaddingUtils;

namespace ExpoExcel.Tests.Sdk
{
    public class UtilsTests
    {
        [Fact]
        public void TextUtilities()
        {
            // Control characters alone count as empty; a space followed by a letter does not.
            Assert.True("\u0001\u001f".IsEmpty());
            Assert.False(" a".IsEmpty());
            Assert.Equal("x", ((string)null).NotNull("x"));
            // A sign and ',' as the decimal separator are accepted. Two separators, a trailing
            // letter or a lone '.' are not.
            Assert.True("-12,5".IsNumeric());
            Assert.False("1.2.3".IsNumeric());
            Assert.False("12a".IsNumeric());
            Assert.False(".".IsNumeric());
            // The range check accepts both ',' and '.' as the separator; 1.5 lies within 1 to 2.
            Assert.True("1,5".IsNumericInRange(1, 2));
            Assert.True("1.5".IsNumericInRange(1, 2));
            Assert.True("+7".IsInteger());
            // A value past int.MaxValue gives false instead of throwing.
            Assert.False("99999999999".IsIntegerInRange(0, int.MaxValue));
            // An empty search string leaves the text unchanged.
            Assert.Equal("abc", "abc".Replace("", "x", false));
            Assert.Equal("ab", "ab".Trim("", StringComparison.Ordinal));
            // The suffix is removed repeatedly and case-insensitively. ".xls" goes first, then
            // ".XLS", leaving "file".
            Assert.Equal("file", "file.XLS.xls".TrimEnd(".xls", StringComparison.OrdinalIgnoreCase));
            // Both leading backslashes are removed, not just one.
            Assert.Equal("path", "\\\\path".TrimStart("\\", StringComparison.Ordinal));
            // A length running past the end is clipped: from index 2 of "abcd" only "cd" remains.
            Assert.Equal("cd", "abcd".TakeSubstring(2, 10));
            // Twelve digits are read as yyyyMMddHHmm; the underscore form also carries seconds.
            Assert.Equal(new DateTime(2024, 1, 31, 13, 5, 0), "202401311305".ToDateTime_yyyyMMdd_());
            Assert.Equal(new DateTime(2024, 1, 31, 13, 5, 9), "20240131_130509".ToDateTime_yyyyMMdd_());
            // Unparsable text yields DateTime.MinValue rather than an exception.
            Assert.Equal(DateTime.MinValue, "2024xx31".ToDateTime_yyyyMMdd_());
        }

        [Fact]
        public void NumberUtilities()
        {
            // Halves round away from zero, so 2.5 gives 3 and -2.5 gives -3.
            Assert.Equal(3m, 2.5m.ArithmeticRound(0));
            Assert.Equal(-3m, (-2.5m).ArithmeticRound(0));
            // TruncateDecimal drops digits (1.239 becomes 1.23), while RoundUp raises any
            // remainder (1.231 becomes 1.24).
            Assert.Equal(1.23m, MathUtils.TruncateDecimal(1.239m, 2));
            Assert.Equal(1.24m, MathUtils.RoundUp(1.231m, 2));

            // The same value hashes the same under any culture
            var culture = CultureInfo.CurrentCulture;
            try
            {
                // it-IT writes 1.5 as "1,5". The numeric hashes must still equal the hash of
                // "1.5", so numbers are formatted without the current culture.
                CultureInfo.CurrentCulture = new CultureInfo("it-IT");
                Assert.Equal("1.5".GetMurmur2HashCode(), 1.5m.GetMurmur2HashCode());
                Assert.Equal("1.5".GetMurmur2HashCode(), 1.5.GetMurmur2HashCode());
            }
            finally { CultureInfo.CurrentCulture = culture; }
        }

        [Fact]
        public void PathUtilities()
        {
            // Null and blank parts are skipped and doubled backslashes at the joins collapse. The
            // leading "\\" of the UNC share is kept.
            Assert.Equal(@"\\srv\share\dir\f.txt", PathsUtils.CombineWinPath(@"\\srv\share\", @"\dir\", null, " ", "f.txt"));
            // The "//" after the scheme stays, while "//" inside the path collapses to one slash.
            Assert.Equal("http://host/a/b/c", PathsUtils.CombineUrl("http://host/", "/a//b/", "c"));
            Assert.Equal("a_b", PathsUtils.GetValidFileName("a/b", "_"));
            Assert.True(PathsUtils.IsRelative(@"..\x"));
            Assert.True(PathsUtils.IsRelative("dir/x"));
            Assert.False(PathsUtils.IsRelative(@"C:\x"));
            Assert.False(PathsUtils.IsRelative(@"\\srv\x"));
            Assert.Equal("img.png", PathsUtils.ChangeFileExtensionFromUri("img.gif", ".png"));
            // The dot in the host name is not taken as an extension, so a URL whose last segment
            // has none comes back unchanged.
            Assert.Equal("http://my.host/dir/img", PathsUtils.ChangeFileExtensionFromUri("http://my.host/dir/img", ".png"));
        }

        [Fact]
        public void FileUtilities()
        {
            using (var tmp = new SdkTemp())
            {
                string Write(string name, byte[] bytes) { var p = Path.Combine(tmp.Root, name); File.WriteAllBytes(p, bytes); return p; }
                // EF BB BF marks UTF-8 and FF FE marks UTF-16 little-endian (Encoding.Unicode).
                // Without a mark, even UTF-8 text or an empty file reports ASCII.
                Assert.Equal(Encoding.UTF8, FilesUtils.GetEncoding(Write("utf8.txt", new byte[] { 0xef, 0xbb, 0xbf, 0x41 })));
                Assert.Equal(Encoding.Unicode, FilesUtils.GetEncoding(Write("utf16.txt", new byte[] { 0xff, 0xfe, 0x41, 0 })));
                Assert.Equal(Encoding.ASCII, FilesUtils.GetEncoding(Write("plain.txt", Encoding.UTF8.GetBytes("città"))));
                Assert.Equal(Encoding.ASCII, FilesUtils.GetEncoding(Write("empty.txt", new byte[0])));

                var dir = tmp.Dir("d");
                // Because Pre000001.txt exists, the next free name uses index 2, zero-padded to
                // six digits.
                File.WriteAllText(PathsUtils.CombineWinPath(dir, "Pre000001.txt"), "");
                Assert.Equal(PathsUtils.CombineWinPath(dir, "Pre000002.txt"),
                    FilesUtils.GetNotExistentFilePath(dir, "Pre", null, ".txt", FilesUtils.NotExistentFileNameIdentifiers.BySixDigitIndex));

                var locked = Write("locked.xls", new byte[1]);
                Assert.False(FilesUtils.CheckIfFileIsInUse(locked));
                // Opening with FileShare.None makes the file in use; once the stream is closed it
                // can be deleted.
                using (new FileStream(locked, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                    Assert.True(FilesUtils.CheckIfFileIsInUse(locked));
                Assert.True(FilesUtils.TryToDelete(locked, true));
                Assert.False(File.Exists(locked));

                var source = tmp.Dir("src");
                var copy = tmp.Dir("copy");
                var readOnly = Write("src/ro.txt", new byte[1]);
                File.SetAttributes(readOnly, FileAttributes.ReadOnly);
                // The source file keeps its read-only flag, and the copy ends with plain Normal
                // attributes.
                DirectoriesUtils.Copy(source, copy, false, false, true);
                Assert.Equal(FileAttributes.ReadOnly, File.GetAttributes(readOnly) & FileAttributes.ReadOnly);
                Assert.Equal(FileAttributes.Normal, File.GetAttributes(PathsUtils.CombineWinPath(copy, "ro.txt")));
                // The read-only flag is cleared before SdkTemp deletes the folder.
                File.SetAttributes(readOnly, FileAttributes.Normal);
            }
            // Units are case-insensitive and may follow a space: 10 × 1024 × 1024 = 10485760. A
            // bare number counts as megabytes (512 × 1048576), and "2KB" is 2 × 1024.
            Assert.Equal(10485760ul, FilesUtils.GetFileSizeInBytes("10 Mb"));
            Assert.Equal(536870912ul, FilesUtils.GetFileSizeInBytes("512"));
            Assert.Equal(2048ul, FilesUtils.GetFileSizeInBytes("2KB"));
            // A fractional size is rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => FilesUtils.GetFileSizeInBytes("1.5Gb"));
        }

        [Fact]
        public void CultureUtilities()
        {
            // German has two ISO 639-2 codes, bibliographic "ger" and terminology "deu". The
            // lookup runs both ways, and a four-letter code throws.
            Assert.Equal("ger", CultureUtils.GetLanguageName(new CultureInfo("de-DE"), CultureUtils.ISOLanguageNameFormats.ISO639_2B));
            Assert.Equal("deu", CultureUtils.GetLanguageName(new CultureInfo("de-DE"), CultureUtils.ISOLanguageNameFormats.ISO639_2T));
            Assert.Equal("de", CultureUtils.GetNewFromISOLanguageName("ger", CultureUtils.ISOLanguageNameFormats.ISO639_2B).TwoLetterISOLanguageName);
            Assert.Equal("it", CultureUtils.GetNewFromISOLanguageName("ita", CultureUtils.ISOLanguageNameFormats.ISO639_2T).TwoLetterISOLanguageName);
            Assert.Throws<ArgumentException>(() => CultureUtils.GetNewFromISOLanguageName("ital", CultureUtils.ISOLanguageNameFormats.ISO639_2T));
        }

        [Fact]
        public void PaddingUtilities()
        {
            // Right alignment puts the pad characters on the left. Without a pad character, spaces
            // are used, and null pads as if empty.
            Assert.Equal("***ab", PadString("ab", 5, '*', AlignmentTypes.RightAlign));
            Assert.Equal("ab   ", PadString("ab", 5, AlignmentTypes.LeftAlign));
            Assert.Equal("000", PadString(null, 3, '0', AlignmentTypes.LeftAlign));
            // Decimals are cut, not rounded; the thousands separator counts in the integer width
            Assert.Equal(" 1.234,56", PadDecimal(1234.567m, 6, 2, ",", ".", ' ', true, AlignmentTypes.RightAlign));
            // The minus sign fills the eighth place of the integer width.
            Assert.Equal("-123.456", PadDecimal(-123456m, 8, 0, ",", ".", ' ', true, AlignmentTypes.RightAlign));
            // Null gives only blanks: 3 integer places, the separator and 2 decimals, so 6 spaces.
            Assert.Equal("      ", PadDecimal(null, 3, 2, ",", AlignmentTypes.RightAlign));
            // The text is parsed with the first format and rewritten with the second. "31-01-2024"
            // is then padded on the right to 12 characters.
            Assert.Equal("31-01-2024  ", PadDateTime("20240131", "yyyyMMdd", "dd-MM-yyyy", 12, ' ', AlignmentTypes.LeftAlign));
            // Text that does not match the input format is replaced by pad characters across the
            // whole width.
            Assert.Equal("########", PadDateTime("2024-01-31", "yyyyMMdd", "dd-MM-yyyy", 8, '#', AlignmentTypes.LeftAlign));
        }

        [Fact]
        public void FinancialUtilities()
        {
            string code = null, error = null;
            // Surrounding spaces and lowercase letters are accepted.
            Assert.True(FincialsUtils.ValidateItalianIBAN(" it60x0542811101000000123456 ", ref code));
            Assert.True(FincialsUtils.ValidateIBAN("DE89370400440532013000", ref code));
            // Changing the check digits from 60 to 61 fails the control check.
            Assert.False(FincialsUtils.ValidateIBAN("IT61X0542811101000000123456", null, ref code, ref error));
            Assert.Equal("Control code check", error);
            // The list names the allowed countries; an IT code is refused when only DE is listed.
            Assert.False(FincialsUtils.ValidateIBAN("IT60X0542811101000000123456", new[] { "DE" }, ref code, ref error));
            Assert.Equal("Invalid country code", error);
            // One digit short fails on length.
            Assert.False(FincialsUtils.ValidateIBAN("IT60X054281110100000012345", null, ref code, ref error));
            Assert.Equal("Invalid Iban length", error);
        }
    }
}
