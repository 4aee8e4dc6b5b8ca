using System;
using System.Collections.Generic;

namespace ExpoExcel.ExcelCommands
{
    /// <summary>
    /// Comando di riga scritto in una cella come &lt;%%NOME chiave=valore chiave=valore%%&gt;
    /// </summary>
    public class RowCommandInfo
    {
        public string CommandName;
        public List<KeyValuePair<string, string>> Parameters = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Legge il comando dal testo compreso tra &lt;%% e %%&gt;; restituisce null se il testo non contiene un nome
        /// </summary>
        public static RowCommandInfo GetNew(string rawCommand)
        {
            var parts = (rawCommand ?? string.Empty).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
                return null;

            var cmd = new RowCommandInfo() { CommandName = parts[0] };
            for (int i = 1; i < parts.Length; i++)
            {
                var eq = parts[i].IndexOf('=');
                if (eq > 0)
                    cmd.Parameters.Add(new KeyValuePair<string, string>(parts[i].Substring(0, eq), parts[i].Substring(eq + 1)));
            }
            return cmd;
        }
    }

    /// <summary>
    /// Stile intestazione (HEADER): IEC include le celle vuote, LCK blocca lo scorrimento sotto la riga
    /// </summary>
    public class HeaderStyleCommandInfo
    {
        public bool? IncludeEmptyCells;
        public bool? LockRowScroll;
    }

    /// <summary>
    /// Stile riga (ROW): F_BOLD grassetto
    /// </summary>
    public class RowStyleCommandInfo
    {
        public bool? Font_Bold;
    }
}
