// Stand-in for Microsoft Excel's interop assembly (Microsoft.Office.Interop.Excel): it writes .xls through NPOI.
// Only the enumeration members that ExpoExcel names, with Excel's values.

namespace Microsoft.Office.Interop.Excel
{
    public enum Constants
    {
        xlBottom = -4107,
        xlCenter = -4108,
        xlLeft = -4131,
        xlRight = -4152,
        xlTop = -4160
    }

    public enum XlPlatform
    {
        xlWindows = 2
    }

    public enum XlTextParsingType
    {
        xlDelimited = 1
    }

    public enum XlTextQualifier
    {
        xlTextQualifierDoubleQuote = 1
    }

    public enum XlWindowState
    {
        xlMaximized = -4137,
        xlNormal = -4143
    }

    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1
    }

    public enum XlPageOrientation
    {
        xlPortrait = 1,
        xlLandscape = 2
    }

    public enum XlBordersIndex
    {
        xlEdgeLeft = 7,
        xlEdgeTop = 8,
        xlEdgeBottom = 9,
        xlEdgeRight = 10
    }

    public enum XlBorderWeight
    {
        xlThin = 2,
        xlThick = 4
    }
}
