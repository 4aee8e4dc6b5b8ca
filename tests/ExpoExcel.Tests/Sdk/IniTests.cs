/*
 * Covers the INI reader and writer. Lookups ignore the case of section and key, and keys before
 * any header are reached with a null or empty section. Text after ';' is cut unless the settings
 * keep inline comments. Values can be set, saved and read back, and an unclosed section header
 * makes loading fail. An in-memory manager built from lines is driven through the same IIniManager
 * interface.
 */
using System.IO;
using Braranex.SDK.Configuration;
using Xunit;

namespace ExpoExcel.Tests.Sdk
{
    public class IniTests
    {
        /// <summary>
        /// Each row gives whether inline comments are kept and the SpreadSheetType value then
        /// expected.
        /// </summary>
        [Theory]
        [InlineData(false, "xls")]
        [InlineData(true, "xls ; old: csv")]
        public void IniFileReadsSectionsCaseInsensitivelyAndStripsInlineCommentsUnlessIgnored(bool ignoreInlineComments, string expected)
        {
            using (var tmp = new SdkTemp())
            {
                var path = Path.Combine(tmp.Root, "terminal.ini");
                // The text holds a key before any section, a full-line comment, a padded header
                // with its own comment, a value with an inline comment, and a blank line.
                File.WriteAllText(path, "Version = 3\r\n; a comment\r\n  [EXPO_EXCEL]  ; section note\r\nSpreadSheetType = xls ; old: csv\r\n\r\n[PATH]\r\nPathFile=C:\\dati\r\n");
                var ini = new IniFile(path, new IniFile.IniFileInitializationSettings(ignoreInlineComments));

                Assert.Equal(expected, ini.GetValue("expo_excel", "spreadsheettype", "?"));
                Assert.Equal("C:\\dati", ini.GetValue("PATH", "PathFile", "?"));
                // A null section reaches Version, which comes before the first header.
                Assert.Equal("3", ini.GetValue(null, "Version", "?"));
                Assert.Equal("default", ini.GetValue("PATH", "Missing", "default"));
                Assert.Equal("default", ini.GetValue("NOSECTION", "PathFile", "default"));
            }
        }

        [Fact]
        public void IniFileSavesWhatWasSetAndAMissingFileReadsAsEmpty()
        {
            using (var tmp = new SdkTemp())
            {
                var path = Path.Combine(tmp.Root, "new.ini");
                // The file does not exist yet, so reads return the default instead of failing.
                var ini = new IniFile(path, new IniFile.IniFileInitializationSettings());
                Assert.Equal("none", ini.GetValue("A", "k", "none"));
                ini.SetValue("top", "1");
                ini.SetValue("A", "k", "v");
                ((IIniManager)ini).IniReadWriteValue("A", "added", "d");
                // "flag" is missing, so the default true is returned.
                Assert.True(ini.GetBoolValue("A", "flag", true));
                ini.Save();

                var reread = new IniFile(path, new IniFile.IniFileInitializationSettings());
                Assert.Equal("v", reread.GetValue("A", "k", null));
                Assert.Equal("d", reread.GetValue("A", "added", null));
                // The two-argument SetValue and GetValue reach the same entry, and it survives the
                // save.
                Assert.Equal("1", reread.GetValue("top", null));

                // A value set before the first read is not overwritten by the lazy load
                var fresh = new IniFile(path, new IniFile.IniFileInitializationSettings());
                // The value is set before any read, and the later lazy read must not replace "w"
                // with the saved "v".
                fresh.SetValue("A", "k", "w");
                Assert.Equal("w", fresh.GetValue("A", "k", null));
            }
        }

        [Fact]
        public void IniFileRejectsAnUnclosedSection()
        {
            using (var tmp = new SdkTemp())
            {
                var path = Path.Combine(tmp.Root, "bad.ini");
                File.WriteAllText(path, "[PATH\r\nPathFile=x\r\n");
                // The unclosed "[PATH" header makes Load throw; InvalidInputException is expected
                // as the inner exception of whatever is thrown.
                var ex = Assert.ThrowsAny<System.Exception>(() => new IniFile(path, new IniFile.IniFileInitializationSettings()).Load());
                Assert.IsType<IniFile.InvalidInputException>(ex.InnerException);
            }
        }

        [Fact]
        public void MemoryIniManagerReadsParsedLinesAndTakesWrites()
        {
            // The lines are parsed like a file: "global" comes before any section, and "Host"
            // carries an inline comment.
            using (IIniManager ini = new MemoryIniManager(new[] { "global=g", "[Mail]", "Host = smtp.local ; relay", "Tls=true", "Port=x" }))
            {
                Assert.Equal("g", ini.IniReadValue("", "global"));
                Assert.Equal("smtp.local", ini.IniReadValue("MAIL", "host"));
                Assert.True(ini.GetBoolValue("Mail", "Tls", false));
                // "x" is not a boolean, so the default false comes back.
                Assert.False(ini.GetBoolValue("Mail", "Port", false));
                Assert.Equal("25", ini.IniReadWriteValue("Mail", "Timeout", "25"));
                Assert.Equal("25", ini.GetStringValue("Mail", "Timeout", "?"));
                ini.IniWriteValue("New", "k", "v");
                // Once Host is deleted, reading it returns the default given to the read.
                ini.IniDeleteEntry("Mail", "Host");
                Assert.Equal("v", ini.IniReadValue("New", "k"));
                Assert.Equal("gone", ini.IniReadValue("Mail", "Host", "gone"));
            }
        }
    }
}
