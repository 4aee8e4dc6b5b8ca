// Stand-in for zipaves.exe, the outside compressor that ExpoExcel runs in terminal mode and these machines lack.
// "zipaves.exe <level> <input> <output>" writes the zip <output> holding the file <input> under its own name.
// <level> is the compression level asked of System.IO.Compression: 0 none, 1 fastest, 2 (what ExpoExcel passes) and
// above the best. The zip is written under a temporary name and then renamed, so whoever waits for <output> never finds it half written.
using System.IO;
using System.IO.Compression;

namespace zipaves
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var level = args[0] == "0" ? CompressionLevel.NoCompression : args[0] == "1" ? CompressionLevel.Fastest : CompressionLevel.Optimal;
            var input = WithOwnSeparators(args[1]);
            var output = WithOwnSeparators(args[2]);

            var temporary = output + ".part";
            File.Delete(temporary);
            using (var zip = ZipFile.Open(temporary, ZipArchiveMode.Create))
            {
                zip.CreateEntryFromFile(input, Path.GetFileName(input), level);
            }
            File.Delete(output);
            File.Move(temporary, output);
        }

        //paths arrive Windows-style ("C:\dir\file" or "/dir\file"): where '/' separates, '\' is taken as one too
        private static string WithOwnSeparators(string path)
        {
            return Path.DirectorySeparatorChar == '/' ? path.Replace('\\', '/') : path;
        }
    }
}
