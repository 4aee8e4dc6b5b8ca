using System;
using System.Collections.Generic;
using System.Linq;

namespace ExpoExcel.Export.OpenOfficeCalc
{
    public static class ExportUtils
    {
        public static unoidl.com.sun.star.frame.XDesktop OpenNewOODesktop()
        {
            // uno.util.Bootstrap connects to an office process, starting one if needed; the
            // Desktop is created through the service manager of that context.
            var context = uno.util.Bootstrap.bootstrap();
            var multiServiceFactory = (unoidl.com.sun.star.lang.XMultiServiceFactory)context.getServiceManager();
            var componetLoader = (unoidl.com.sun.star.frame.XComponentLoader)multiServiceFactory.createInstance("com.sun.star.frame.Desktop");
            // The Desktop service implements both XComponentLoader and XDesktop, so this cast
            // succeeds and the loaders below cast it back to XComponentLoader.
            return (unoidl.com.sun.star.frame.XDesktop)componetLoader;
        }

        public static void ChangeOODesktopVisibility(unoidl.com.sun.star.frame.XDesktop desktop, bool isVisible)
        {
            desktop.getCurrentFrame().getContainerWindow().setVisible(isVisible);
        }

        public static void CloseOODesktop(unoidl.com.sun.star.frame.XDesktop desktop)
        {
            // terminate asks the office instance to shut down. The parameter is passed by value,
            // so the caller's reference is not cleared.
            desktop.terminate();
            desktop = null;
        }

        public static unoidl.com.sun.star.lang.XComponent CreateNewOODocument(unoidl.com.sun.star.frame.XDesktop desktop, bool hideDocument)
        {
            // The private:factory/scalc URL creates a new, empty Calc spreadsheet; the "_blank"
            // target with search flags 0 opens it in a new frame.
            var url = "private:factory/scalc";

            var properties = new List<unoidl.com.sun.star.beans.PropertyValue>();
            if (hideDocument)
            {
                properties.Add(new unoidl.com.sun.star.beans.PropertyValue(){ Name="Hidden", Value = new uno.Any(true)});
                properties.Add(new unoidl.com.sun.star.beans.PropertyValue(){ Name="MacroExecutionMode", Value = new uno.Any((short)4)});
            }

            return (desktop as unoidl.com.sun.star.frame.XComponentLoader).loadComponentFromURL(url, "_blank", 0, properties.ToArray());
        }

        public static unoidl.com.sun.star.lang.XComponent OpenCsvDocument(unoidl.com.sun.star.frame.XDesktop desktop, string documentFilePath, bool hideDocument)
        {
            var url = string.Format("file:///{0}", documentFilePath.Replace("\\", "/"));

            var properties = new List<unoidl.com.sun.star.beans.PropertyValue>();
            if (hideDocument)
            {
                properties.Add(new unoidl.com.sun.star.beans.PropertyValue() { Name = "Hidden", Value = new uno.Any(true) });
                properties.Add(new unoidl.com.sun.star.beans.PropertyValue() { Name = "MacroExecutionMode", Value = new uno.Any((short)4) });
                // The filter options give the field separator and the text delimiter as character
                // codes: 59 is ';' and 34 is '"', matching the CSV that ExportService writes.
                properties.Add(new unoidl.com.sun.star.beans.PropertyValue() { Name = "FilterName", Value = new uno.Any("Text - txt - csv (StarCalc)") });
                properties.Add(new unoidl.com.sun.star.beans.PropertyValue() { Name = "FilterOptions", Value = new uno.Any("59,34,0,1") });
            }

            return (desktop as unoidl.com.sun.star.frame.XComponentLoader).loadComponentFromURL(url, "_blank", 0, properties.ToArray());
        }

        public static unoidl.com.sun.star.lang.XComponent OpenOODocument(unoidl.com.sun.star.frame.XDesktop desktop, string documentFilePath, bool hideDocument)
        {
            var url = string.Format("file:///{0}", documentFilePath.Replace("\\", "/"));

            var properties = new List<unoidl.com.sun.star.beans.PropertyValue>();
            if (hideDocument)
            {
                properties.Add(new unoidl.com.sun.star.beans.PropertyValue() { Name = "Hidden", Value = new uno.Any(true) });
                properties.Add(new unoidl.com.sun.star.beans.PropertyValue() { Name = "MacroExecutionMode", Value = new uno.Any((short)0) });
            }

            return (desktop as unoidl.com.sun.star.frame.XComponentLoader).loadComponentFromURL(url, "_blank", 0, properties.ToArray());
        }

        public static void SaveOODocument(unoidl.com.sun.star.lang.XComponent document, string documentFilePath, SavableOpenOfficesFilesFormat format)
        {
            var url = string.Format("file:///{0}", documentFilePath.Replace("\\", "/"));

            var properties = new List<unoidl.com.sun.star.beans.PropertyValue>();
            // Overwrite lets storeAsURL replace a file that already exists at the same URL.
            properties.Add(new unoidl.com.sun.star.beans.PropertyValue() { Name = "Overwrite", Value = new uno.Any(true) });

            switch (format)
            {
                // ODF passes only Overwrite, while Excel97 also names the "MS Excel 97" filter;
                // any other enum value throws before anything is stored.
                case SavableOpenOfficesFilesFormat.ODF:
                    break;

                case SavableOpenOfficesFilesFormat.Excel97:
                    properties.Add(new unoidl.com.sun.star.beans.PropertyValue() { Name = "FilterName", Value = new uno.Any("MS Excel 97") });
                    break;

                default:
                    throw new ArgumentException("Unsupported file format");
            }

            (document as unoidl.com.sun.star.frame.XStorable).storeAsURL(url, properties.ToArray());
        }

        /// <summary>
        /// Taking the desktop by ref lets the caller's variable be set to null; a null desktop is
        /// ignored, so this can be called from a catch block even when bootstrapping failed.
        /// </summary>
        public static void CloseAndDisposeOODesktop(ref unoidl.com.sun.star.frame.XDesktop desktop)
        {
            if (desktop == null)
            {
                return;
            }

            desktop.terminate();
            desktop = null;
        }

        /// <summary>
        /// Disposes the document and clears the caller's variable through ref; a null document is
        /// ignored.
        /// </summary>
        public static void CloseAndDisposeOODocument(ref unoidl.com.sun.star.lang.XComponent document)
        {
            if (document == null)
            {
                return;
            }

            document.dispose();
            document = null;
        }

        public enum SavableOpenOfficesFilesFormat
        {
            ODF, //only open office file spreadsheet document
            Excel97       
        }
    }
}
