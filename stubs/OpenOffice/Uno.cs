// Stand-in for the CLI-UNO bridge of OpenOffice Calc (cli_uno), which these machines lack: the bridge's own types
// that ExpoExcel calls (uno.util.Bootstrap, uno.Any, PropertyValue). The "office" behind them is in Calc.cs.
using System;

namespace uno
{
    /// <summary>A value of any type handed to or from the office.</summary>
    public struct Any
    {
        public Any(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }
}

namespace uno.util
{
    public static class Bootstrap
    {
        /// <summary>Starts an office in this process and gives its component context.</summary>
        public static unoidl.com.sun.star.uno.XComponentContext bootstrap()
        {
            return new cli_uno.ServiceManager();
        }
    }
}

namespace unoidl.com.sun.star.beans
{
    public class PropertyValue
    {
        public string Name;
        public global::uno.Any Value;
    }
}
