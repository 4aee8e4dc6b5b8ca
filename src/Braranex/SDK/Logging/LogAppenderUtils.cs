namespace Braranex.SDK.Logging
{
    public static class LogAppenderUtils
    {
        /// <summary>
        /// crea un'identificazione univoca per l'appender (5 caratteri, come per i monitor appender)
        /// </summary>
        public static string GenerateInstanceID()
        {
            return Monitoring.InternalMonitorAppenderHelpers.GenerateInstanceID();
        }
    }
}
