// Stand-in for Microsoft Excel's interop assembly (Microsoft.Office.Interop.Excel): it writes .xls through NPOI.
// Here the two Microsoft.Office.Core names that ExpoExcel reads through Application.LanguageSettings.
using System.Globalization;

namespace Microsoft.Office.Core
{
    public enum MsoAppLanguageID
    {
        msoLanguageIDInstall = 1,
        msoLanguageIDUI = 2
    }

    public class LanguageSettings
    {
        /// <summary>
        /// The LCID of the language Office runs in: here the language the machine is installed with.
        /// </summary>
        public int get_LanguageID(MsoAppLanguageID Id)
        {
            return CultureInfo.InstalledUICulture.LCID;
        }
    }
}
