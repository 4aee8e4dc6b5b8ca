/*
 * Translates English spreadsheet function names inside tab-separated lines of cell text into the
 * names used by Italian, Russian or Japanese settings, and builds number and date format strings
 * for a culture. LocalizeSpreadsheetLine splits a line into cells, walks each formula cell
 * character by character, and hands each name that is followed by '(' to
 * LocalizeSpreadsheetFunction. That method picks one of three lookup tables by language code; each
 * table is built the first time it is read. Cells that are not formulas, text inside double quotes
 * and names missing from a table pass through unchanged. The two format methods read only the
 * supplied culture and share no state with the translation path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;
using Braranex.SDK;

namespace ExpoExcel.Export
{
    /// <summary>
    /// Defines a list of rutility method to build localized expression (e.g. worksheet formulas)
    /// </summary>
    public static class LocalizationUtils
    {
        /// <summary>
        /// Gets the italian functions dictionary.
        /// </summary>
        /// <value>The italian functions.</value>
        private static Dictionary<string, string> _ItalianFunctions;
        /// <summary>
        /// Built on first read and kept in the static field for the life of the process, so each
        /// later read returns the same instance.
        /// </summary>
        private static Dictionary<string, string> ItalianFunctions
        {
            get
            {
                if (_ItalianFunctions == null)
                {
                    // The invariant, case-insensitive comparer lets "sum" or "Sum" match the SUM
                    // key, and the value handed back is always the upper-case localized name, so
                    // "sum" becomes "SOMMA".
                    _ItalianFunctions = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                    _ItalianFunctions.Add("SUM", "SOMMA");
                    _ItalianFunctions.Add("IF", "SE");
                    _ItalianFunctions.Add("NOW", "ADESSO");
                    _ItalianFunctions.Add("YEAR", "ANNO");
                    _ItalianFunctions.Add("TRIM", "ANNULLA.SPAZI");
                    _ItalianFunctions.Add("ROUND", "ARROTONDA");
                    _ItalianFunctions.Add("FLOOR", "ARROTONDA.DIFETTO");
                    _ItalianFunctions.Add("CEILING", "ARROTONDA.ECCESSO");
                    _ItalianFunctions.Add("TRUNC", "TRONCA");
                    _ItalianFunctions.Add("RAND", "CASUALE");
                    _ItalianFunctions.Add("TODAY", "OGGI");
                    _ItalianFunctions.Add("DATE", "DATA");
                }
                return _ItalianFunctions;
            }
        }

        /// <summary>
        /// Gets the russian functions dictionary.
        /// </summary>
        /// <value>The russian functions.</value>
        private static Dictionary<string, string> _RussianFunctions;
        /// <summary>
        /// Built the same way as the Italian table, with the same twelve English keys.
        /// </summary>
        private static Dictionary<string, string> RussianFunctions
        {
            get
            {
                if (_RussianFunctions == null)
                {
                    _RussianFunctions = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                    _RussianFunctions.Add("SUM", "СУММ");
                    _RussianFunctions.Add("IF", "ЕСЛИ");
                    _RussianFunctions.Add("NOW", "ТДАТА");
                    _RussianFunctions.Add("YEAR", "ГОД");
                    _RussianFunctions.Add("TRIM", "СЖПРОБЕЛЫ");
                    _RussianFunctions.Add("ROUND", "ОКРУГЛ");
                    _RussianFunctions.Add("FLOOR", "ОКРВНИЗ");
                    _RussianFunctions.Add("CEILING", "ОКРВВЕРХ");
                    _RussianFunctions.Add("TRUNC", "ОТБР");
                    _RussianFunctions.Add("RAND", "СЛЧИС");
                    _RussianFunctions.Add("TODAY", "СЕГОДНЯ");
                    _RussianFunctions.Add("DATE", "ДАТА");
                }
                return _RussianFunctions;
            }
        }

        /// <summary>
        /// Gets the japanese functions dictionary.
        /// </summary>
        /// <value>The japanese functions.</value>
        private static Dictionary<string, string> _JapaneseFunctions;
        /// <summary>
        /// Every entry maps a name to itself, so a "ja" lookup only normalizes case, e.g. "today"
        /// becomes "TODAY".
        /// </summary>
        private static Dictionary<string, string> JapaneseFunctions
        {
            get            
            {
                if (_JapaneseFunctions == null)
                {
                    _JapaneseFunctions = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                    _JapaneseFunctions.Add("SUM", "SUM");
                    _JapaneseFunctions.Add("IF", "IF");
                    _JapaneseFunctions.Add("NOW", "NOW");
                    _JapaneseFunctions.Add("YEAR", "YEAR");
                    _JapaneseFunctions.Add("TRIM", "TRIM");
                    _JapaneseFunctions.Add("ROUND", "ROUND");
                    _JapaneseFunctions.Add("FLOOR", "FLOOR");
                    _JapaneseFunctions.Add("CEILING", "CEILING");
                    _JapaneseFunctions.Add("TRUNC", "TRUNC");
                    _JapaneseFunctions.Add("RAND", "RAND");
                    _JapaneseFunctions.Add("TODAY", "TODAY");
                    _JapaneseFunctions.Add("DATE", "DATE");
                }
                return _JapaneseFunctions;
            }
        }

        /// <summary>
        /// Localizes a spreadsheet line of text
        /// </summary>
        /// <param name="line">The original excpression.</param>
        /// <param name="languageCode">The language code.</param>
        /// <param name="raisedError">The eventual raised error.</param>
        /// <returns>
        /// The localised version of the line.
        /// </returns>
        public static string LocalizeSpreadsheetLine(string line, string languageCode, out Exception raisedError)
        {
            // Declared outside the try so the catch block can name the cell that was being
            // processed when the failure happened.
            string cellContent = null;
            raisedError = null;
            try
            {
                // Cells are tab-separated, and the output puts the same tabs back between the
                // localized cells, so "a<tab>=SUM(A1)" with "it" gives "a<tab>=SOMMA(A1)".
                string[] lineParts = line.Split('\t');
                StringBuilder localizedLine = new StringBuilder();
                for (int i = 0; i <= lineParts.Length - 1; i++)
                {
                    if (i > 0)
                    {
                        localizedLine.Append("\t");
                    }
                    cellContent = lineParts[i];
                    // Only a cell whose first non-blank character is '=' is treated as a formula;
                    // any other cell is copied unchanged.
                    if (!cellContent.TrimStart().StartsWith("="))
                    {
                        localizedLine.Append(cellContent);
                        continue;
                    }
                    StringBuilder localizedExpression = new StringBuilder();
                    // evaluatingAsCommand is on right after '=' or ';', the places where a
                    // function name may start; evaluatingAsString is on between double quotes;
                    // commandLine gathers the characters of a possible name until '(' shows it is
                    // one.
                    bool evaluatingAsCommand = false;
                    bool evaluatingAsString = false;
                    StringBuilder commandLine = new StringBuilder();
                    // Every character reaches the output exactly once, either directly or through
                    // commandLine; only text that is followed by '(' can be replaced.
                    foreach (char iChar in cellContent.ToCharArray())
                    {
                        // The text of a string stays as it is
                        if (evaluatingAsString && iChar != '"')
                        {
                            localizedExpression.Append(iChar);
                            continue;
                        }
                        // What was gathered as a function name and is followed by no '(' stays as it is
                        if (iChar == '"' || iChar == '=' || iChar == ';' || iChar == ')' || iChar == ' ')
                        {
                            localizedExpression.Append(commandLine);
                            commandLine.Clear();
                        }
                        // A double quote opens or closes a string and is copied itself; the
                        // pending name was flushed just above, so nothing gathered is lost.
                        if (iChar == '"')
                        {
                            if (evaluatingAsString)
                            {
                                evaluatingAsString = false;
                            }
                            else
                            {
                                evaluatingAsString = true;
                            }
                            localizedExpression.Append(iChar);
                            continue;
                        }
                        else if (iChar == '=' || iChar == ';')
                        {
                            // Both '=' and ';', the argument separator this code expects, start a
                            // new place where a function name can appear.
                            evaluatingAsCommand = true;
                            localizedExpression.Append(iChar);
                            continue;
                        }
                        else if (iChar == '(')
                        {
                            // The whole text gathered since the last '=' or ';' is looked up, and
                            // anything not in the table comes back unchanged. With "it",
                            // "=IF(A1>0;SUM(A1:A3);0)" becomes "=SE(A1>0;SOMMA(A1:A3);0)"; the
                            // final 0 is gathered after ';' and flushed unchanged at ')'.
                            if (evaluatingAsCommand)
                            {
                                localizedExpression.Append(LocalizeSpreadsheetFunction(commandLine.ToString(), languageCode));
                                commandLine = new StringBuilder();
                                evaluatingAsCommand = false;
                            }
                            localizedExpression.Append(iChar);
                            continue;
                        }
                        else if (iChar == ')')
                        {
                            // A closing parenthesis ends name gathering, so text after it up to
                            // the next '=' or ';' is copied directly.
                            evaluatingAsCommand = false;
                            localizedExpression.Append(iChar);
                            continue;
                        }
                        else if (iChar == ' ')
                        {
                            // A space flushes the pending text but leaves evaluatingAsCommand on,
                            // so in "= SUM(A1)" the name SUM is still translated.
                            localizedExpression.Append(iChar);
                            continue;
                        }

                        // Other characters are held back while a name may be forming and copied
                        // straight to the output otherwise.
                        if (evaluatingAsCommand)
                        {
                            commandLine.Append(iChar);
                            continue;
                        }

                        localizedExpression.Append(iChar);
                    }

                    // Text still gathered when the cell ends had no '(' after it and is appended
                    // untranslated, e.g. the "0" in "=0".
                    localizedLine.Append(localizedExpression).Append(commandLine);
                }

                return localizedLine.ToString();
            }
            catch (Exception ex)
            {
                // The error wraps the original exception and names the cell last assigned; the
                // method then returns the input line unchanged, so callers must check raisedError
                // to know that translation failed.
                raisedError = new Exception(string.Format("Errore durante la validazione della funzione nella cella con il seguente contenuto: '{0}'", cellContent.NotNull()), ex);
            }

            return line;
        }
        /// <summary>
        /// Localizes the spreadsheet function.
        /// </summary>
        /// <param name="englishCommand">The english command.</param>
        /// <param name="languageCode">The language code.</param>
        /// <returns>
        /// The translated command.
        /// </returns>
        public static string LocalizeSpreadsheetFunction(string englishCommand, string languageCode)
        {
            // A name for which IsEmpty holds yields String.Empty and no table lookup is made.
            if (englishCommand.IsEmpty())
            {
                return String.Empty;
            }
            string translated = englishCommand;

            // Only "it", "ru" and "ja" in any letter case have tables; for any other code the name
            // comes back exactly as given, without case normalization.
            switch (languageCode.ToLower())
            {
                case "it": 
                    if (ItalianFunctions.ContainsKey(englishCommand))
                    {
                        translated = ItalianFunctions[englishCommand];
                    }
                    break;
                case "ru": 
                    if (RussianFunctions.ContainsKey(englishCommand))
                    {
                        translated = RussianFunctions[englishCommand];
                    }
                    break;
                case "ja":
                    if (JapaneseFunctions.ContainsKey(englishCommand))
                    {
                        translated = JapaneseFunctions[englishCommand];
                    }
                    break;
            }

            return translated;
        }

        /// <summary>
        /// Localizes the date format.
        /// </summary>
        /// <param name="culture">The culture.</param>
        /// <returns>
        /// The date format
        /// </returns>
        public static string LocalizeSpreadsheetDateFormat(CultureInfo culture)           
        {           
            // The parent culture's tag is used so regional cultures share one answer: it-IT and
            // it-CH both give "it". A neutral culture such as "it" has the invariant culture as
            // its parent and so falls to the default.
            string codeToCheck = culture.Parent.IetfLanguageTag;

            switch (codeToCheck)
            {
                case "it": 
                    // Italian cultures get the day/month/year pattern written with Italian
                    // letters; English cultures such as en-US also get day/month/year, and all
                    // other languages get null.
                    return "gg/mm/aaaa";
                case "en":
                    return "dd/mm/yyyy";                    
                default: 
                    return null;
            }
        }

        /// <summary>
        /// Localizes the decimal separator.
        /// </summary>
        /// <param name="culture">The culture.</param>
        /// <param name="decimalDigits">The decimal digits.</param>
        /// <param name="applyThousandSeparators">if set to <c>true</c> [apply thousand separators].</param>
        /// <returns></returns>
        public static string LocalizeSpreadsheetNumberFormat(System.Globalization.CultureInfo culture, int decimalDigits, bool applyThousandSeparators)
        {
            // A decimalDigits of zero or below gives a whole-number format. The culture's own
            // separators are written into the pattern, so with it-IT ('.' for groups, ',' for
            // decimals) and 2 digits the result is "#.##0,00" with thousands separators or "0,00"
            // without.
            if (decimalDigits>0)
            {
                if (applyThousandSeparators)
                {
                    // new string('0', decimalDigits) gives one '0' placeholder per required
                    // decimal, so 3 digits add "000".
                    return string.Format("#{0}##0{1}{2}", culture.NumberFormat.NumberGroupSeparator, culture.NumberFormat.NumberDecimalSeparator, new string('0', decimalDigits));                                                
                }
                else
                {
                    return string.Format("0{0}{1}", culture.NumberFormat.NumberDecimalSeparator, new string('0', decimalDigits));
                }
            }
            else
            {
                if (applyThousandSeparators)
                {
                    // Without decimals, it-IT with separators gives "#.##0"; without separators
                    // the pattern is just "#".
                    return string.Format("#{0}##0", culture.NumberFormat.NumberGroupSeparator);
                }
                else
                {
                    return "#";
                }
            }
        }
    }
}
