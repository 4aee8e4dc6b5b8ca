/*
 * Signals a failure while parsing a CSS file; the constructor taking only an inner exception
 * supplies a fixed generic message.
 */
using System;

namespace Braranex.SDK.Styles.CSS
{
    public class CssParsingFileException : Exception
    {
        public CssParsingFileException(string message) : base(message){}
        public CssParsingFileException(Exception innerException) : base("Css parsing file error", innerException) { }
        public CssParsingFileException(string message, Exception innerException) : base(message, innerException) { }
    }
}
