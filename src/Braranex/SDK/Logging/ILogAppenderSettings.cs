namespace Braranex.SDK.Logging
{
    /// <summary>
    /// Marks the settings classes of the log appenders.
    /// </summary>
    public interface ILogAppenderSettings
    {
    }
}
