// Stand-in for the CLI-UNO bridge of OpenOffice Calc (cli_uno), which these machines lack: the office interfaces
// (unoidl.com.sun.star.*) with only the members ExpoExcel calls. They are implemented in Calc.cs.

namespace unoidl.com.sun.star.uno
{
    public interface XComponentContext
    {
        unoidl.com.sun.star.lang.XMultiComponentFactory getServiceManager();
    }
}

namespace unoidl.com.sun.star.lang
{
    public interface XMultiComponentFactory
    {
    }

    public interface XMultiServiceFactory
    {
        object createInstance(string aServiceSpecifier);
    }

    public interface XComponent
    {
        void dispose();
    }
}

namespace unoidl.com.sun.star.frame
{
    public interface XComponentLoader
    {
        unoidl.com.sun.star.lang.XComponent loadComponentFromURL(string URL, string TargetFrameName, int SearchFlags, unoidl.com.sun.star.beans.PropertyValue[] Arguments);
    }

    public interface XDesktop
    {
        bool terminate();
        XFrame getCurrentFrame();
    }

    public interface XFrame
    {
        unoidl.com.sun.star.awt.XWindow getContainerWindow();
    }

    public interface XStorable
    {
        void storeAsURL(string sURL, unoidl.com.sun.star.beans.PropertyValue[] lArguments);
    }
}

namespace unoidl.com.sun.star.awt
{
    public interface XWindow
    {
        void setVisible(bool Visible);
    }
}

namespace unoidl.com.sun.star.container
{
    public interface XIndexAccess
    {
        global::uno.Any getByIndex(int Index);
    }
}

namespace unoidl.com.sun.star.sheet
{
    public interface XSpreadsheetDocument
    {
        XSpreadsheets getSheets();
    }

    public interface XSpreadsheets
    {
    }

    public interface XSpreadsheet : unoidl.com.sun.star.table.XCellRange
    {
    }
}

namespace unoidl.com.sun.star.table
{
    public interface XCellRange
    {
        XCell getCellByPosition(int nColumn, int nRow);
    }

    /// <summary>
    /// In the office, XCell also reads and writes a cell's value and formula (getValue, setValue,
    /// getFormula, setFormula); this stub declares none of them.
    /// </summary>
    public interface XCell
    {
    }
}

namespace unoidl.com.sun.star.beans
{
    public interface XPropertySet
    {
        void setPropertyValue(string aPropertyName, global::uno.Any aValue);
    }
}
