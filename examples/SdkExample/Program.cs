using System;
using System.IO;
using Braranex.SDK.Configuration;
using Braranex.SDK.Logging;

/// <summary>
/// Braranex.SDK in a few lines: reads a setting from an INI file and logs it to a dated log file.
/// Usage: SdkExample.exe [file.ini]; without an argument it writes and reads example.ini beside the exe.
/// The library joins paths with '\': under Mono run it with MONO_IOMAP=all.
/// </summary>
internal static class Program
{
    private static void Main(string[] args)
    {
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        string iniPath = args.Length > 0 ? Path.GetFullPath(args[0]) : Path.Combine(dir, "example.ini");
        if (!File.Exists(iniPath))
            File.WriteAllText(iniPath, "[EXPO_EXCEL]\r\nSpreadSheetType=MS_EXCEL ; MS_EXCEL, MS_EXCEL_V2 or OO_CALC\r\n");

        // Queued log items are written on Flush or Dispose; Dispose also deletes logs older than the retention
        var settings = new LoggingServiceSettings { AutoFlush = false, LogsRetentionsDays = 30 };
        settings.SetLogVerbosity(LogVerbosityLevels.All);
        var logs = LoggingService.GetNew(settings);
        string logDir = Path.Combine(dir, "Log");
        logs.AddAppender(IndentedTabbedFileLogAppender.GetNew(logDir, "<LOG_DATE|yyyy-MM-dd>_SdkExample.log"));

        var ini = new IniFile(iniPath, new IniFile.IniFileInitializationSettings(false));
        string type = ini.GetValue("EXPO_EXCEL", "SpreadSheetType", "MS_EXCEL");
        logs.AppendInfo("{0}: SpreadSheetType = {1}", iniPath, type);
        logs.Dispose();

        Console.WriteLine("SpreadSheetType = " + type + "; logged in " + logDir);
    }
}
