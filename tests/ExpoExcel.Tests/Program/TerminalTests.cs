using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using Xunit;

namespace ExpoExcel.Tests.Program
{
    /// <summary>
    /// Terminal-server mode (@OBRETOR=LOCALE): the data goes back to the client through the clipboard, or zipped into PathFile
    /// </summary>
    public class TerminalTests
    {
        private static readonly string[] TerminalFile = { "@OBRETOR=LOCALE", "A\tA\tZ", "Codice\tDescrizione", "A01\tPenna" };

        /// <summary>
        /// Runs the program as the terminal client sees it: reads the clipboard while the program runs, then confirms with @OBRETOR=OK
        /// </summary>
        private static string RunAndReadClipboard(ProgramRun run, string file)
        {
            string data = null;
            run.Run(file, () =>
            {
                if (data == null)
                {
                    var text = ProgramRun.Shell("xclip", "-o -selection clipboard");
                    if (!text.StartsWith("@")) return false;
                    data = text;
                    Clipboard.SetText("@OBRETOR=OK");
                }
                // Serves the confirmation to the program through this process's clipboard
                Application.DoEvents();
                return false;
            });
            return data;
        }

        [Fact]
        public void WithoutPaths_TheDataGoesToTheClipboard()
        {
            using (var run = new ProgramRun("MS_EXCEL"))
            {
                var data = RunAndReadClipboard(run, run.Write("TERM.TXT", TerminalFile));
                Assert.Equal("@OBRETOR=LOCALE\r\n@OBRETOR=EXPOEX\r\n@VERSIONE=1.0.0.0\r\nA\tA\tZ\r\nCodice\tDescrizione\r\nA01\tPenna\r\n", data);
                Assert.Empty(Directory.GetFiles(run.Dir, "*.xls"));
            }
        }

        [Fact]
        public void WithPaths_TheDataIsZippedIntoPathFile()
        {
            using (var output = new Sdk.SdkTemp())
            using (var run = new ProgramRun("MS_EXCEL", pathFile: output.Root, pathFileRemoto: @"\\server\share\"))
            {
                var data = RunAndReadClipboard(run, run.Write("TERM.TXT", TerminalFile));
                Assert.Equal(@"@FILE=\\server\share\TERM.zip", data);
                using (var archive = ZipFile.OpenRead(Path.Combine(output.Root, "TERM.zip")))
                using (var reader = new StreamReader(Assert.Single(archive.Entries).Open()))
                    Assert.StartsWith("@OBRETOR=LOCALE\r\n@OBRETOR=EXPOEX\r\n@VERSIONE=1.0.0.0\r\nA\tA\tZ\r\n", reader.ReadToEnd());
                // The client confirmed the receipt: the file handed to the compressor is gone
                Assert.False(File.Exists(run.PathOf("TERM.TXT.tmp")));
            }
        }
    }
}
