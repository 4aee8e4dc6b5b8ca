using System;
using System.IO;
using System.Text;

namespace Braranex.SDK
{
    /// <summary>
    /// Utilities for the programs started by the Obretor (Abal) terminal.
    /// </summary>
    public static class ObretorUtils
    {
        public static class App
        {
            /// <summary>
            /// Version as the terminal shows it: "Major.Minor.Build", with ".Revision" added when withRevision.
            /// </summary>
            public static string GetObretorTerminalFormatVersion(Version version, bool withRevision)
            {
                return version.ToString(withRevision ? 4 : 3);
            }
        }

        /// <summary>
        /// Readers of the text files written by the Abal programs. All open through OpenAbalFile,
        /// so they decode and number lines alike.
        /// </summary>
        public static class File
        {
            public static StreamReader OpenExportFile(string filePath) { return OpenAbalFile(filePath); }

            public static StreamReader OpenAbalTextFileReader(string filePath) { return OpenAbalFile(filePath); }

            public static StreamReader OpenTerminalFile(string filePath) { return OpenAbalFile(filePath); }

            /// <summary>
            /// Abal writes text in the DOS code page 850; a file already converted in place to UTF-8
            /// starts with its byte-order mark, which the reader detects.
            /// </summary>
            private static StreamReader OpenAbalFile(string filePath)
            {
                return new StreamReader(filePath, Encoding.GetEncoding(850), true);
            }
        }
    }
}
