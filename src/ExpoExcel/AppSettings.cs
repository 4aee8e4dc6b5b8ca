/*
 * Reads terminal settings from an INI file into two nested settings objects: one for file paths
 * and one for spreadsheet export options. The constructor creates both objects empty, so Path and
 * ExpoExcel are never null but hold default values until Load runs. Load opens the INI file and
 * copies the PATH entries as they are. It maps the EXPO_EXCEL entries onto an enum, a flag, a
 * language code, a culture and a date format, falling back to defaults for absent or unrecognised
 * values. Callers read the results through the two read-only properties.
 */
using System;
using System.Linq;
using Braranex.SDK;
using Braranex.SDK.Configuration;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using System.Windows.Forms;
using System.IO;

namespace ExpoExcel
{
    public class AppSettings
    {
        /// <summary>
        /// Assigned by Load and replaced on each call, so it always refers to the file opened most
        /// recently.
        /// </summary>
        private IniFile terminalIniFile;
        
        public class PathSettings
        {
            private string _PathFile;
            private string _PathFileRemoto;

            public string PathFile
            {
                get { return _PathFile; }
                set { _PathFile = value; }
            }

            public string PathFileRemoto
            {
                get { return _PathFileRemoto; }
                set { _PathFileRemoto = value; }
            }
        }
        private PathSettings _Path;

        public class ExpoExcelSettings
        {
            /// <summary>
            /// Unknown is 0, so a new ExpoExcelSettings reports Unknown until Load sets another
            /// type.
            /// </summary>
            public enum SpreadSheetTypes
            {
                Unknown = 0,
                MicrosoftExcel_v1 = 101,
                MicrosoftExcel_v2 = 102,
                OpenOfficeCalc = 201
            }

            private SpreadSheetTypes _SpreadSheetType;
            private string _OpenOfficeLanguageCode;
            private string _CustomDateFormat;
            private System.Globalization.CultureInfo _CustomMsExcelCulture;
            private bool _DisableHeaderColumnFreeze;

            public SpreadSheetTypes SpreadSheetType
            {
                get { return _SpreadSheetType; }
                set { _SpreadSheetType = value; }
            }

            public string OpenOfficeLanguageCode
            {
                get { return _OpenOfficeLanguageCode; }
                set { _OpenOfficeLanguageCode = value; }
            }

            public string CustomDateFormat
            {
                get { return _CustomDateFormat; }
                set { _CustomDateFormat = value; }
            }

            public System.Globalization.CultureInfo CustomMsExcelCulture
            {
                get { return _CustomMsExcelCulture; }
                set { _CustomMsExcelCulture = value; }
            }

            public bool DisableHeaderColumnFreeze
            {
                get { return _DisableHeaderColumnFreeze; }
                set { _DisableHeaderColumnFreeze = value; }
            }
        }
        private ExpoExcelSettings _ExpoExcel;

        public AppSettings()
        {
            _Path = new PathSettings();
            _ExpoExcel = new ExpoExcelSettings();
        }

        public void Load(string terminalIniFilePath)
        {
            IniFile.IniFileInitializationSettings terminalIniSettings 
                = new IniFile.IniFileInitializationSettings(false);

            terminalIniFile = new IniFile(terminalIniFilePath, terminalIniSettings);
            
            //------------------
            //  [PATH]
            //------------------

            this._Path.PathFile
                = terminalIniFile.GetValue("PATH", "PathFile", string.Empty);
            // Both PATH keys fall back to an empty string when missing, so a missing key yields ""
            // rather than null.
            this._Path.PathFileRemoto
                = terminalIniFile.GetValue("PATH", "PathFileRemoto", string.Empty);

            //------------------
            //  [EXPO_EXCEL]
            //------------------

            switch (terminalIniFile.GetValue("EXPO_EXCEL", "SpreadSheetType", "").NotNull().ToUpper())
            {
                // The value is upper-cased before matching, so "ms_excel" also selects
                // MicrosoftExcel_v1. Any other text, including an empty or missing key, gives
                // Unknown.
                case "MS_EXCEL":
                    _ExpoExcel.SpreadSheetType = ExpoExcelSettings.SpreadSheetTypes.MicrosoftExcel_v1;
                    break;
                case "MS_EXCEL_V2":
                    _ExpoExcel.SpreadSheetType = ExpoExcelSettings.SpreadSheetTypes.MicrosoftExcel_v2;
                    break;
                case "OO_CALC":
                    _ExpoExcel.SpreadSheetType = ExpoExcelSettings.SpreadSheetTypes.OpenOfficeCalc;
                    break;
                default:
                    _ExpoExcel.SpreadSheetType = ExpoExcelSettings.SpreadSheetTypes.Unknown;
                    break;
            }

            // Only trimmed, not case-folded: " 1 " matches true, but "True" or "yes" fall to the
            // default and give false.
            switch (terminalIniFile.GetValue("EXPO_EXCEL", "DisableHeaderColumnFreeze", "false").NotNull().Trim())
            {
                case "false":
                case "0":
                    _ExpoExcel.DisableHeaderColumnFreeze = false;
                    break;
                case "true":
                case "1":
                    _ExpoExcel.DisableHeaderColumnFreeze = true;
                    break;
                default:
                    _ExpoExcel.DisableHeaderColumnFreeze = false; // Default value.
                    break;
            }

            
            // The value is lower-cased before matching, and a missing key reads as "ITA", giving
            // "it". The three-letter codes listed below become two-letter codes.
            switch (terminalIniFile.GetValue("EXPO_EXCEL", "OpenOfficeLanguage", "ITA").NotNull().ToLower())
            {
                case "ita":
                    _ExpoExcel.OpenOfficeLanguageCode = "it";
                    break;
                case "eng":
                    _ExpoExcel.OpenOfficeLanguageCode = "en";
                    break;
                case "rus":
                    _ExpoExcel.OpenOfficeLanguageCode = "ru";
                    break;
                case "ger":
                    _ExpoExcel.OpenOfficeLanguageCode = "de";
                    break;
                case "fra":
                    _ExpoExcel.OpenOfficeLanguageCode = "fr";
                    break;
                case "por":
                    _ExpoExcel.OpenOfficeLanguageCode = "pt";
                    break;
                case "jpn":
                    _ExpoExcel.OpenOfficeLanguageCode = "ja";
                    break;
                default:
                    // An unlisted value is kept as read but lower-cased, so "ESP" is stored as
                    // "esp".
                    _ExpoExcel.OpenOfficeLanguageCode = terminalIniFile.GetValue("EXPO_EXCEL", "OpenOfficeLanguage", "ITA").NotNull().ToLower(); // raw value read from ini file.
                    break;
            }

            // A missing key gives "en-US". A key that IsEmpty reports empty leaves the culture
            // null. A name the CultureInfo constructor does not recognise makes it throw, and Load
            // stops before CustomDateFormat is set.
            string cultureCodeTemp = terminalIniFile.GetValue("EXPO_EXCEL", "CustomMsExcelCultureCode", "en-US").NotNull();
            _ExpoExcel.CustomMsExcelCulture = cultureCodeTemp.IsEmpty() ? null : new System.Globalization.CultureInfo(cultureCodeTemp);

            // Stored lower-cased, with an empty string when the key is missing.
            _ExpoExcel.CustomDateFormat = terminalIniFile.GetValue("EXPO_EXCEL", "CustomDateFormat", "").NotNull().ToLower();
        }

        /// <summary>
        /// Returns the instance created in the constructor. Load fills it in place, so a reference
        /// taken before Load sees the loaded values.
        /// </summary>
        public PathSettings Path
        {
            get { return _Path; }
        }

        public ExpoExcelSettings ExpoExcel
        {
            get { return _ExpoExcel; }
        }
    }
}
