/*
 * Starts or attaches to a Microsoft Excel automation instance, records which EXCEL processes
 * appeared because of it, and later ends those processes. CreateNewExcelApp compares the EXCEL
 * process lists taken before and after getting the application object and passes the new PIDs to
 * ExcelAppInfo. DisposeExcelApp reads those PIDs back, disposes the info object and hands them to
 * TryToKillProcesses. WaitActiveWindowAvailability polls the application's ActiveWindow for a
 * bounded time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Excel;
using System.Diagnostics;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using Microsoft.Office;
using System.Threading;
using Braranex.SDK;
using System.Globalization;

namespace ExpoExcel.Export.MsExcel
{
    public static class ExportUtils
    {
        /// <summary>
        /// Creates an new Excel application instance.
        /// </summary>
        /// <param name="raisedException">The raised exception.</param>
        /// <returns>The information about created Excel app instance</returns>
        public static ExcelAppInfo CreateNewExcelApp(System.Globalization.CultureInfo threadCulture, out Exception raisedException)
        {
            // Alerts are turned off unless the caller uses the overload that takes displayAlerts.
            return CreateNewExcelApp(threadCulture, false, out raisedException);
        }

        /// <summary>
        /// Creates an new Excel application instance.
        /// </summary>
        /// <param name="raisedException">The raised exception.</param>
        /// <returns>The information about created Excel app instance</returns>
        public static ExcelAppInfo CreateNewExcelApp(System.Globalization.CultureInfo threadCulture, bool displayAlerts, out Exception raisedException)
        {
            raisedException = null;
            Microsoft.Office.Interop.Excel.Application excelApp = null;
            List<int> pidsOfCreatedExcelInstances = new List<int>();

            if (threadCulture != null)
            {
                // The culture is set on the calling thread and stays set after the method returns;
                // ExcelAppInfo reads this thread culture when Excel uses system separators.
                System.Threading.Thread.CurrentThread.CurrentCulture= threadCulture;
            }

            try
            {
                // Taken before the application object is obtained, so an EXCEL process missing
                // from this list was started during this call.
                Process[] initialExcelProcesses = Process.GetProcessesByName("EXCEL");

                try
                {
                    // An instance already registered as running is reused; failure to find one is
                    // ignored and a new instance is created below.
                    excelApp = Marshal.GetActiveObject("Excel.Application") as Microsoft.Office.Interop.Excel.Application;
                }
                catch (Exception) { }

                if (excelApp == null)
                {
                    excelApp = new Microsoft.Office.Interop.Excel.ApplicationClass();
                }

                Process[] resultingExcelProcesses = Process.GetProcessesByName("EXCEL");
                if (initialExcelProcesses != null && resultingExcelProcesses != null)
                {
                    foreach (var resultingProcess in resultingExcelProcesses)
                    {
                        bool match = false;
                        foreach (var initialProcess in initialExcelProcesses)
                        {
                            if (resultingProcess.Id == initialProcess.Id)
                            {
                                match = true;
                                break;
                            }
                        }
                        // Because of the break, only the first new PID is recorded. An instance
                        // reached through GetActiveObject was already in the first snapshot, so
                        // its process is not listed and is not killed later.
                        if (!match)
                        {
                            pidsOfCreatedExcelInstances.Add(resultingProcess.Id);
                            break;
                        }
                    }
                }

                if (excelApp != null)
                {
                    excelApp.DisplayAlerts = displayAlerts;
                }

                return new ExcelAppInfo(excelApp, pidsOfCreatedExcelInstances.ToArray());
            }
            catch (Exception ex)
            {
                // On failure the exception is handed back and null is returned, so callers must
                // test the result for null.
                raisedException = ex;                
            }

            return null;
        }

        /// <summary>
        /// Disposes an instance of an Excel app instance.
        /// </summary>
        /// <param name="app">The information about an Excel app instance.</param>
        public static void DisposeExcelApp(ExcelAppInfo app)
        {
            if (app == null)
            {
                return;
            }

            // An info object that was already disposed has a null application, so a second call
            // returns here and kills nothing.
            if (app.ExcelApplication == null)
            {
                return;
            }
            // The PIDs are read before Dispose because ExcelAppInfo.Dispose sets its PID array to
            // null.
            var createdPids = app.CreatedExcelInstancesPids;
            app.Dispose();
            TryToKillProcesses(createdPids);
        }

        /// <summary>
        /// Try to kill instance of excel processes.
        /// </summary>
        /// <param name="PIDs">The PIDs.</param>
        /// <returns></returns>
        public static int[] TryToKillProcesses(int[] PIDs)
        {
            List<int> killedPIDs = new List<int>();
            foreach (var pid in PIDs)
            {
                // GetProcessById throws when the process has already exited; that and any Kill
                // failure are swallowed, so the returned array holds only the PIDs that were
                // actually killed.
                try { Process process = Process.GetProcessById(pid);
                    if (process != null)
                    {
                        process.Kill();
                        killedPIDs.Add(pid);
                    }
                }
                catch { }
            }
            return killedPIDs.ToArray();            
        }

        /// <summary>
        /// Waits Excel application availability
        /// </summary>
        /// <param name="app"></param>
        /// <returns></returns>
        public static bool WaitActiveWindowAvailability(ExcelAppInfo app)
        {
            int i = 0;
            // Polls at most 10 times, 500 ms apart, so it waits about 5 seconds at most for a
            // window to exist.
            while (app.ExcelApplication.ActiveWindow == null && i < 10)
            {
                Thread.Sleep(500);
                i++;                 
            }
            return true;
        }        
    }
}
