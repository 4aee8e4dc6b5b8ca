/*
 * Defines an exception type that adds no members of its own and passes a message, optionally with
 * a causing exception, to Exception.
 */
using System;

namespace Braranex.SDK.Abal
{
    public class ExcParsingFileException : Exception
    {
        #region Constructors

        public ExcParsingFileException(string message) 
            : base(message)
        {

        }

        /// <summary>
        /// The causing exception is kept as InnerException.
        /// </summary>
        public ExcParsingFileException(string message, Exception innerException) 
            : base(message, innerException)
        {

        }

        #endregion
    }
}
