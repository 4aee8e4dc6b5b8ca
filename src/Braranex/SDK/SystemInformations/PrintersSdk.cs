/*
 * Manages Windows printers and local printer ports. Adding and deleting ports goes through the
 * spooler's native XcvData call on the Local Port monitor, opened with server-admin access.
 * Adding, deleting, renaming, setting the default printer and lookups go through WMI's
 * Win32_Printer class on the default scope, with privileges enabled. Lookups find printers by
 * exact name through a WQL query after escaping backslashes and single quotes; where several
 * printers match, only the first one returned is used. PrinterInfo carries the values that are
 * sent to or read back from WMI.
 */
using System;
using System.Management;
using System.Runtime.InteropServices;
using System.Security;

namespace Braranex.SDK.SystemInformations
{
    public class PrinterInfo
    {
        public string Name { get; set; }

        public string PortName { get; set; }

        public string DriverName { get; set; }

        public string DeviceID { get; set; }

        public bool Shared { get; set; }

        /// <summary>
        /// The internal setter lets GetPrinterInfo fill this value while outside callers can only
        /// read it, so AddPrinter sends false unless it came from a lookup.
        /// </summary>
        public bool Network { get; internal set; }
    }

    [SecuritySafeCritical]
    public static class PrintersSettings
    {
        private const int MAX_PORTNAME_LEN = 64;
        private const int MAX_NETWORKNAME_LEN = 49;
        private const int MAX_SNMP_COMMUNITY_STR_LEN = 33;
        private const int MAX_QUEUENAME_LEN = 33;
        private const int MAX_IPADDR_STR_LEN = 16;
        private const int RESERVED_BYTE_ARRAY_SIZE = 540;

        /// <summary>
        /// The access request is passed by reference in a PrinterDefaults struct; only
        /// DesiredAccess is ever filled.
        /// </summary>
        [DllImport("winspool.Drv", EntryPoint = "OpenPrinter")]
        private static extern bool OpenPrinter(string printerName, out IntPtr phPrinter, ref PrintersSettings.PrinterDefaults printerDefaults);

        [DllImport("winspool.Drv", EntryPoint = "ClosePrinter")]
        private static extern bool ClosePrinter(IntPtr phPrinter);

        /// <summary>
        /// The Unicode charset marshals the command name, such as "AddPort", as a UTF-16 string.
        /// </summary>
        [DllImport("winspool.Drv", EntryPoint = "XcvData", CharSet = CharSet.Unicode)]
        private static extern bool XcvData(IntPtr hXcv, string pszDataName, IntPtr pInputData, uint cbInputData, out IntPtr pOutputData, uint cbOutputData, out uint pcbOutputNeeded, out uint pdwStatus);

        /// <summary>
        /// A null name throws, but an empty string is accepted and passed on. The method returns
        /// false when the monitor cannot be opened or the add fails.
        /// </summary>
        public static bool AddLocalPort(string portName)
        {
            if (portName == null)
                throw new ArgumentException("Parameter cannot be empty", "portName");
            PrintersSettings.PrinterDefaults printerDefaults = new PrintersSettings.PrinterDefaults()
            {
                DesiredAccess = PrintersSettings.PrinterAccess.ServerAdmin
            };
            IntPtr hXcv = IntPtr.Zero;
            // Opening this name gives a handle to the Local Port monitor's XcvData interface
            // rather than to a printer.
            if (!PrintersSettings.OpenPrinter(",XcvMonitor Local Port", out hXcv, ref printerDefaults))
                return false;
            // The native side reads a null-terminated UTF-16 string, so a terminator is appended
            // and the byte count is twice the character count. Example: "abc" becomes 4
            // characters, which is 8 bytes.
            if (!portName.EndsWith("\0"))
                portName += "\0";
            uint cbInputData = (uint)(portName.Length * 2);
            IntPtr inputData = Marshal.AllocHGlobal((int)cbInputData);
            // The characters are copied into an unmanaged buffer, which is freed only after
            // XcvData has returned.
            Marshal.Copy(portName.ToCharArray(), 0, inputData, portName.Length);
            IntPtr pOutputData;
            uint pcbOutputNeeded;
            uint pdwStatus;
            // Success needs both XcvData's own return value and pdwStatus, where 0 means success.
            // No output buffer is requested.
            bool called = PrintersSettings.XcvData(hXcv, "AddPort", inputData, cbInputData, out pOutputData, 0U, out pcbOutputNeeded, out pdwStatus);
            // The handle and the buffer are released before the result is returned, on both the
            // success and the failure path.
            PrintersSettings.ClosePrinter(hXcv);
            Marshal.FreeHGlobal(inputData);
            return called && (int)pdwStatus == 0;
        }

        /// <summary>
        /// Same flow as AddLocalPort, but it sends the "DeletePort" command.
        /// </summary>
        public static bool DeleteLocalPort(string portName)
        {
            if (portName == null)
                throw new ArgumentException("Parameter cannot be empty", "portName");
            PrintersSettings.PrinterDefaults printerDefaults = new PrintersSettings.PrinterDefaults()
            {
                DesiredAccess = PrintersSettings.PrinterAccess.ServerAdmin
            };
            IntPtr hXcv = IntPtr.Zero;
            if (!PrintersSettings.OpenPrinter(",XcvMonitor Local Port", out hXcv, ref printerDefaults))
                return false;
            if (!portName.EndsWith("\0"))
                portName += "\0";
            uint cbInputData = (uint)(portName.Length * 2);
            IntPtr inputData = Marshal.AllocHGlobal((int)cbInputData);
            Marshal.Copy(portName.ToCharArray(), 0, inputData, portName.Length);
            IntPtr pOutputData;
            uint pcbOutputNeeded;
            uint pdwStatus;
            bool called = PrintersSettings.XcvData(hXcv, "DeletePort", inputData, cbInputData, out pOutputData, 0U, out pcbOutputNeeded, out pdwStatus);
            PrintersSettings.ClosePrinter(hXcv);
            Marshal.FreeHGlobal(inputData);
            return called && (int)pdwStatus == 0;
        }

        /// <summary>
        /// All three values are required to be non-null. DeviceID reuses the printer name, and
        /// Shared and Network stay false.
        /// </summary>
        public static void AddPrinter(string printerName, string driverName, string portName)
        {
            if (printerName == null)
                throw new ArgumentException("Parameter cannot be empty", "printerName");
            if (driverName == null)
                throw new ArgumentException("Parameter cannot be empty", "driverName");
            if (portName == null)
                throw new ArgumentException("Parameter cannot be empty", "portName");
            PrintersSettings.AddPrinter(new PrinterInfo()
            {
                Name = printerName,
                DeviceID = printerName,
                DriverName = driverName,
                PortName = portName
            });
        }

        /// <summary>
        /// Connects to WMI, builds a new Win32_Printer instance, sets the six values and commits it
        /// with Put. Failures surface as WMI exceptions, not as a return value.
        /// </summary>
        public static void AddPrinter(PrinterInfo printer)
        {
            if (printer == null)
                throw new ArgumentNullException("printer", "Parameter cannot be null");
            ConnectionOptions connectionOptions = new ConnectionOptions();
            connectionOptions.EnablePrivileges = true;
            ManagementScope managementScope = new ManagementScope(ManagementPath.DefaultPath, connectionOptions);
            managementScope.Connect();
            ManagementPath managementPath = new ManagementPath("Win32_Printer");
            ObjectGetOptions objectGetOptions = new ObjectGetOptions();
            ManagementObject instance = new ManagementClass(managementScope, managementPath, objectGetOptions).CreateInstance();
            instance.Properties["Name"].Value = printer.Name;
            instance.Properties["DeviceID"].Value = printer.DeviceID;
            instance.Properties["DriverName"].Value = printer.DriverName;
            instance.Properties["PortName"].Value = printer.PortName;
            instance.Properties["Network"].Value = printer.Network;
            instance.Properties["Shared"].Value = printer.Shared;
            instance.Put();
        }

        public static bool DeletePrinter(string printerName)
        {
            if (printerName == null)
                throw new ArgumentException("Parameter cannot be empty", "printerName");
            ConnectionOptions connectionOptions = new ConnectionOptions();
            connectionOptions.EnablePrivileges = true;
            ManagementScope managementScope = new ManagementScope(ManagementPath.DefaultPath, connectionOptions);
            managementScope.Connect();
            SelectQuery selectQuery = new SelectQuery();
            // The name is embedded in a WQL string literal. Backslashes are doubled before quotes
            // are escaped, so the backslash added for a quote is not doubled again. Example: a'b\c
            // becomes a\'b\\c.
            selectQuery.QueryString = string.Format("SELECT * FROM Win32_Printer WHERE Name = '{0}'", printerName.Replace("\\", "\\\\").Replace("'", "\\'"));
            ManagementObjectCollection results = new ManagementObjectSearcher(managementScope, selectQuery).Get();
            // Only the first match is deleted, which returns true; false means no printer had that
            // name.
            if (results.Count != 0)
            {
                foreach (ManagementObject managementObject in results)
                {
                    managementObject.Delete();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Does nothing when no printer has that name; otherwise the WMI method is invoked on the
        /// first match.
        /// </summary>
        public static void SetDefaultPrinter(string printerName)
        {
            if (printerName == null)
                throw new ArgumentException("Parameter cannot be empty", "printerName");
            ConnectionOptions connectionOptions = new ConnectionOptions();
            connectionOptions.EnablePrivileges = true;
            ManagementScope managementScope = new ManagementScope(ManagementPath.DefaultPath, connectionOptions);
            managementScope.Connect();
            SelectQuery selectQuery = new SelectQuery();
            selectQuery.QueryString = string.Format("SELECT * FROM Win32_Printer WHERE Name = '{0}'", printerName.Replace("\\", "\\\\").Replace("'", "\\'"));
            ManagementObjectCollection results = new ManagementObjectSearcher(managementScope, selectQuery).Get();
            if (results.Count == 0)
                return;
            foreach (ManagementObject managementObject in results)
            {
                managementObject.InvokeMethod("SetDefaultPrinter", new object[1]
        {
          printerName
        });
                break;
            }
        }

        /// <summary>
        /// A missing printer is silently ignored, and newPrinterName is passed as the only argument
        /// of the WMI RenamePrinter call on the first match.
        /// </summary>
        public static void RenamePrinter(string printerName, string newPrinterName)
        {
            if (printerName == null)
                throw new ArgumentException("Parameter cannot be empty", "printerName");
            if (printerName == null)
                throw new ArgumentException("Parameter cannot be empty", "printerName");
            ConnectionOptions connectionOptions = new ConnectionOptions();
            connectionOptions.EnablePrivileges = true;
            ManagementScope managementScope = new ManagementScope(ManagementPath.DefaultPath, connectionOptions);
            managementScope.Connect();
            SelectQuery selectQuery = new SelectQuery();
            selectQuery.QueryString = string.Format("SELECT * FROM Win32_Printer WHERE Name = '{0}'", printerName.Replace("\\", "\\\\").Replace("'", "\\'"));
            ManagementObjectCollection results = new ManagementObjectSearcher(managementScope, selectQuery).Get();
            if (results.Count == 0)
                return;
            foreach (ManagementObject managementObject in results)
            {
                managementObject.InvokeMethod("RenamePrinter", new object[1]
        {
          newPrinterName
        });
                break;
            }
        }

        /// <summary>
        /// Returns true when at least one printer has exactly this name.
        /// </summary>
        public static bool IsPrinterInstalled(string printerName)
        {
            if (printerName == null)
                throw new ArgumentException("Parameter cannot be empty", "printerName");
            ConnectionOptions connectionOptions = new ConnectionOptions();
            connectionOptions.EnablePrivileges = true;
            ManagementScope scope = new ManagementScope(ManagementPath.DefaultPath, connectionOptions);
            scope.Connect();
            SelectQuery query = new SelectQuery();
            query.QueryString = string.Format("SELECT * FROM Win32_Printer WHERE Name = '{0}'", printerName.Replace("\\", "\\\\").Replace("'", "\\'"));
            return new ManagementObjectSearcher(scope, query).Get().Count > 0;
        }

        /// <summary>
        /// When nothing matches, the returned PrinterInfo has null strings and false flags. For a
        /// match, missing WMI values become empty strings, and the flags are parsed from their
        /// text, so "True" sets them while unparsable text leaves them false.
        /// </summary>
        public static PrinterInfo GetPrinterInfo(string printerName)
        {
            if (printerName == null)
                throw new ArgumentException("Parameter cannot be empty", "printerName");
            ConnectionOptions connectionOptions = new ConnectionOptions();
            connectionOptions.EnablePrivileges = true;
            ManagementScope scope = new ManagementScope(ManagementPath.DefaultPath, connectionOptions);
            scope.Connect();
            SelectQuery query = new SelectQuery();
            query.QueryString = string.Format("SELECT * FROM Win32_Printer WHERE Name = '{0}'", printerName.Replace("\\", "\\\\").Replace("'", "\\'"));
            ManagementObjectCollection objectCollection = new ManagementObjectSearcher(scope, query).Get();
            PrinterInfo printerInformation = new PrinterInfo();
            bool result;
            // Both branches break, so only the first matching printer is read.
            foreach (ManagementObject managementObject in objectCollection)
            {
                printerInformation.Name = (managementObject["Name"] ?? "").ToString();
                printerInformation.PortName = (managementObject["PortName"] ?? "").ToString();
                printerInformation.DriverName = (managementObject["DriverName"] ?? "").ToString();
                printerInformation.DeviceID = (managementObject["DeviceID"] ?? "").ToString();
                if (bool.TryParse((managementObject["Network"] ?? "").ToString(), out result))
                    printerInformation.Network = result;
                if (bool.TryParse((managementObject["Shared"] ?? "").ToString(), out result))
                {
                    printerInformation.Shared = result;
                    break;
                }
                else
                    break;
            }
            return printerInformation;
        }

        /// <summary>
        /// Mirrors the native printer-defaults layout: a data type string, a DEVMODE pointer and an
        /// access mask. The first two are left null or zero.
        /// </summary>
        private struct PrinterDefaults
        {
            public string pDataType;
            public IntPtr pDevMode;
            public PrintersSettings.PrinterAccess DesiredAccess;
        }

        /// <summary>
        /// PrinterAllAccess equals StandardRightsRequired plus PrinterAdmin (4) and PrinterUse (8):
        /// 983040 + 12 = 983052.
        /// </summary>
        private enum PrinterAccess
        {
            ServerAdmin = 1,
            ServerEnum = 2,
            PrinterAdmin = 4,
            PrinterUse = 8,
            JobAdmin = 16,
            JobRead = 32,
            StandardRightsRequired = 983040,
            PrinterAllAccess = 983052,
        }
    }
}
