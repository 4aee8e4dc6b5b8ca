/*
 * Gives each test its own temporary folder, copying every .exe and .dll from the test output
 * folder into it and writing a terminal.ini with the chosen SpreadSheetType and paths. Run then
 * starts ExpoExcel.exe under mono in that folder and polls it until it exits. ReadXls and Log read
 * its results, and Dispose deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using NPOI.HSSF.UserModel;

namespace ExpoExcel.Tests
{
    /// <summary>
    /// Runs the built ExpoExcel.exe as a user does: a folder holding the program and its terminal.ini, one export file as argument
    /// </summary>
    internal sealed class ProgramRun : IDisposable
    {
        /// <summary>
        /// The Guid formatted with "N" is 32 hex digits without hyphens, so no two instances share
        /// a folder.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "expoexcel-" + Guid.NewGuid().ToString("N"));

        public ProgramRun(string spreadSheetType, string expoExcelKeys = "", string pathFile = "", string pathFileRemoto = "")
        {
            Directory.CreateDirectory(Dir);
            foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
                if (file.EndsWith(".exe") || file.EndsWith(".dll"))
                    File.Copy(file, Path.Combine(Dir, Path.GetFileName(file)));
            // Sets the execute bit on the copied zipaves.exe so it can be started as a command
            // here; waiting ensures the bit is set before any run.
            Process.Start("chmod", "+x \"" + Path.Combine(Dir, "zipaves.exe") + "\"").WaitForExit();
            // expoExcelKeys goes after the last key of [EXPO_EXCEL], so each extra key joins that
            // section and must end with \r\n, as the tests' keys do.
            File.WriteAllText(Path.Combine(Dir, "terminal.ini"),
                $"[PATH]\r\nPathFile={pathFile}\r\nPathFileRemoto={pathFileRemoto}\r\n\r\n[EXPO_EXCEL]\r\nSpreadSheetType={spreadSheetType}\r\n" +
                "OpenOfficeLanguage=ITA\r\nCustomMsExcelCultureCode=it-IT\r\n" + expoExcelKeys);
        }

        public string PathOf(string name) => Path.Combine(Dir, name);

        public string Write(string name, params string[] lines)
        {
            // The lines are joined with \r\n and ended with one more, so Write with no lines
            // leaves "\r\n" rather than an empty file; code page 850 stores è as one byte.
            File.WriteAllText(PathOf(name), string.Join("\r\n", lines) + "\r\n", Encoding.GetEncoding(850));
            return PathOf(name);
        }

        /// <summary>
        /// Starts the program in its folder and waits for its end; whileRunning is called every 100 ms until it returns true
        /// </summary>
        /// <returns>The program's exit code</returns>
        public int Run(string arguments, Func<bool> whileRunning = null, string lang = "C.UTF-8")
        {
            // The arguments follow "ExpoExcel.exe " unchanged, so names with spaces need quotes;
            // relative names resolve in Dir.
            var psi = new ProcessStartInfo("mono", "ExpoExcel.exe " + arguments) { WorkingDirectory = Dir, UseShellExecute = false };
            // MONO_IOMAP=all lets mono match paths without regard to case and with '\' as a
            // separator.
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            psi.EnvironmentVariables["LANG"] = lang;
            using (var proc = Process.Start(psi))
            {
                // With no callback, done starts true; once the callback returns true, it is not
                // called again.
                bool done = whileRunning == null;
                while (!proc.WaitForExit(100))
                {
                    if (!done) done = whileRunning();
                    // Time counts from the process start: after 3 minutes the process is killed
                    // and the test fails, instead of hanging on an open dialog.
                    if ((DateTime.Now - proc.StartTime).TotalMinutes > 3) { proc.Kill(); throw new TimeoutException("ExpoExcel did not end"); }
                }
                return proc.ExitCode;
            }
        }

        public HSSFWorkbook ReadXls(string name)
        {
            using (var fs = File.OpenRead(PathOf(name)))
                return new HSSFWorkbook(fs);
        }

        /// <summary>
        /// The log is read at call time from Log/Tools/&lt;today as yyyy-MM-dd&gt;_ExpoExcel.log.
        /// </summary>
        public string Log => File.ReadAllText(Path.Combine(Dir, "Log", "Tools", DateTime.Now.ToString("yyyy-MM-dd") + "_ExpoExcel.log"));

        /// <summary>Runs a command of this machine and gives what it printed</summary>
        public static string Shell(string file, string arguments)
        {
            var psi = new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (var proc = Process.Start(psi))
            {
                // Output is read while the command runs; after 5 seconds the command is killed,
                // and whatever it printed is returned.
                var output = proc.StandardOutput.ReadToEndAsync();
                if (!proc.WaitForExit(5000)) proc.Kill();
                return output.Result;
            }
        }

        public void Dispose()
        {
            // An IOException leaves the folder in place instead of failing the test.
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }
}
