/*
 * Declares the Windows shell's ShellExecute function from shell32.dll so managed code can call it.
 */
using System.Runtime.InteropServices;

namespace ExpoExcel
{
    internal static class WinAPI
    {
        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        public static extern int ShellExecute(int hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);
    }
}
