using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Globalization;
using Excel = Microsoft.Office.Interop.Excel;

namespace ExpoExcel.Export.NPoiExport
{
    public static class ExportUtils
    {

        public static ExcelAppInfo CreateNewExcelApp(CultureInfo threadCulture,  out Exception raisedException)
        {
            return CreateNewExcelApp(threadCulture, false, out raisedException);
        }

        public static ExcelAppInfo CreateNewExcelApp(CultureInfo threadCulture, bool displayAlerts, out Exception raisedException)
        {
            raisedException = null;

            Excel.Application objApp = null;
            List<int> createdExcelInstancesPids = new List<int>();

            if (threadCulture != null)
                Thread.CurrentThread.CurrentCulture = threadCulture;

            try
            {
                // Get initial Excel processes.
                Process[] initialExcelProcesses = Process.GetProcessesByName("EXCEL");

                // Get active Excel application or create a new Excel application.
                try
                {
                    // Gets an Excel object already open.
                    objApp = System.Runtime.InteropServices.Marshal.GetActiveObject(
                        "Excel.Application") as Excel.Application;
                }
                catch (Exception)
                {
                    // Ignore all errors when tries to get an Excel object already Open
                }

                if (objApp == null)
                {
                    // Instantiates a new instance of Excel.
                    objApp = new Excel.ApplicationClass();
                }

                // Get recently opened Excel processes
                Process[] resultantExcelProcesses = Process.GetProcessesByName("EXCEL");

                if (initialExcelProcesses != null && resultantExcelProcesses != null)
                {
                    foreach (Process resultantProcess in resultantExcelProcesses)
                    {
                        // Check if current resultant excel process was already present in initial
                        // excel processes list
                        bool wasPresentBefore = false;
                        foreach (Process initialProcess in initialExcelProcesses)
                        {
                            if (resultantProcess.Id == initialProcess.Id)
                            {
                                wasPresentBefore = true;
                                break;
                            }
                        }

                        // If was not present before ... Well, it should be a new process of
                        // the recently created Excel application.
                        if (!wasPresentBefore)
                        {
                            createdExcelInstancesPids.Add(resultantProcess.Id);
                            break;
                        }
                    }
                }

                if (objApp != null)
                    objApp.DisplayAlerts = displayAlerts;
                return new ExcelAppInfo(objApp, createdExcelInstancesPids.ToArray());  //wrap the application
            }
            catch (Exception ex)
            {
                raisedException = ex;
                return null;
            }
        }

        public static void DisposeExcelApp(ExcelAppInfo app)
        {
            if (app == null)
                return;

            if (app.ExcelApplication != null)
            {
                app.Dispose();
                TryToKillProcesses(app.CreatedExcelInstancesPids);
            }
        }

        public static int[] TryToKillProcesses(int[] PIDs)
        {
            List<int> killedProcesses = new List<int>();
            foreach (int pid in PIDs)
            {
                try
                {
                    Process tempProcess = Process.GetProcessById(pid);
                    if (tempProcess != null)
                    {
                        tempProcess.Kill();
                        killedProcesses.Add(pid);
                    }
                }
                catch
                {
                }
            }
            
            return killedProcesses.ToArray();
        }

        public static bool WaitActiveWindowAvailability(ExcelAppInfo app)
        {
            // Might be two issues:
            // 1) Excel visibility is not enabled to write/open a spreadsheet
            // 2) Excel visibility is disabled and ActiveWindow is null
            // To solve issue 1 just write [app.Visible = true]
            // To solve issue 2 enable excel visibility AFTER selection changed is null

            int limit = 0;
            while (app.ExcelApplication.ActiveWindow == null && limit < 10)
            {
                Thread.Sleep(500);
                limit++;
            }

            return true;
        }
    }
}
