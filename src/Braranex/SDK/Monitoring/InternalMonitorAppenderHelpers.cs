/*
 * Turns a hash of the current process ID joined with a fresh GUID into a five-character appender
 * ID, or five dashes if anything throws, such as Math.Abs on int.MinValue.
 */
using System;
using System.Diagnostics;

namespace Braranex.SDK.Monitoring
{
    internal static class InternalMonitorAppenderHelpers
    {
        /// <summary>
        /// crea un'identificazione univoca per l'appender
        /// </summary>
        public static string GenerateInstanceID()
        {
            try
            {
                var processIdPart = Process.GetCurrentProcess().Id.ToString();
                var guidPart = Guid.NewGuid().ToString();
                var newID = Math.Abs((processIdPart + guidPart).GetHashCode()).ToString();
                // Fits the digits to five characters: 1234567890 keeps its first three and last
                // two digits, giving "12390", while 42 is padded to "***42".
                if (newID.Length < 5)
                    newID = new string('*', 5 - newID.Length) + newID;
                else if (newID.Length > 5)
                    newID = newID.Substring(0, 3) + newID.Substring(newID.Length - 2, 2);

                return newID;
            }
            catch { return new string('-', 5); }
        }
    }
}
