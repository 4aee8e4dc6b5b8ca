using System;
using System.Collections.Generic; // List<T>
using System.Linq; // for IEnumerable
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization; // culture informaition provider
using Braranex.SDK.Security.Hashing;
using Braranex.SDK.Html;
using System.Web;
using System.ComponentModel;

namespace Braranex.SDK {
    /// <summary>
    /// A class of extension to string object allowed some usefull feature
    /// </summary>
    public static class StringExtensions {
        // constants
        // ------------------------------------------------------------------------------------
        #region CONSTANTS
        private const string PARAGRAPH_BREAK = "\r\n\r\n";
        #endregion
        
        #region bool
        /// <summary>
        /// Check if a string is equal to any of the given values
        /// </summary>
        /// <param name="v">string source</param>
        /// <param name="IgnoreCase">true if en ignore character type</param>
        /// <param name="values">array of items</param>
        /// <returns>a true value if equal</returns>
        public static bool EqualOfAny(this string v, bool IgnoreCase, params string[] values) {
            bool result = false;
            if (string.IsNullOrEmpty(v) == true || values == null || values.Length == 0) {
                return false;
            }
            foreach (string token in values) {
                if (string.Compare(v, token, IgnoreCase) == 0) {
                    result = true;
                    break;
                }
            }
            return result;
        }
        #endregion

        #region string
        /// <summary>
        /// return a safe not values strings
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public static string NotNull(this string v) {
            return v ?? string.Empty;
        }
        /// <summary>
        /// return a default valie if value is null
        /// </summary>
        /// <param name="v"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static string NotNull(this string v, string defaultValue) {
            return v ?? defaultValue;
        }
        /// <summary>
        /// If source is not empty return itself else return defoult value
        /// </summary>
        /// <param name="v">source string</param>
        /// <param name="Default">default value</param>
        /// <returns>string</returns>
        public static string GetDefaultIfEmpty(this string v, string Default) {
            if (v.IsEmpty() == false) {
                return v;
            }
            return Default;
        }
        /// <summary>
        /// Overload searches for a specified character value within a string, 
        /// and returns all positions in the source.
        /// ignoring case.
        /// </summary>
        /// <param name="v">Source</param>
        /// <param name="value">Value to find</param>
        /// <returns>if found an array of index else an empty array</returns>
        public static int[] AllIndexesOf(this string v, char value, bool ignoreCase) {
            List<int> indices = new List<int>();
            for (int i = 0; i <= v.Length - 1; i++) {
                char[] chars = v.ToCharArray();
                if (string.Compare(chars[i].ToString(), value.ToString(), ignoreCase) == 0) {
                    indices.Add(i);
                }
            }
            return indices.ToArray();
        }
        /// <summary>
        /// Search for all substrings in a string
        /// </summary>
        /// <param name="source">the source string</param>
        /// <param name="value">the substring to find</param>
        /// <returns>array of all substring founded</returns>
        public static int[] AllIndexesOf(this string source, string value) {
            if (source.IsEmpty() == true) {
                return new int[0];
            }
            List<int> indices = new List<int>();
            for (int i = 0; i < source.Length; i++) {
                i = source.IndexOf(value, i);
                if (i < 0) {
                    break;
                }
                indices.Add(i);
            }
            return indices.ToArray();
        }
        /// <summary>
        /// Search for all substrings in a string
        /// </summary>
        /// <param name="source">the source string</param>
        /// <param name="value">the substring to find</param>
        /// <param name="ignoreCase">true if case insensitive search</param>
        /// <returns>array of all substring founded</returns>
        public static int[] AllIndexesOf(this string source, string value, bool ignoreCase) {
            if (source.IsEmpty() == true) {
                return new int[0];
            }
            List<int> indices = new List<int>();
            for (int i = 0; i < source.Length; i++) {
                i = source.IndexOf(value, i,
                    ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal
                    );
                if (i < 0) {
                    break;
                }
                indices.Add(i);
            }
            return indices.ToArray();
        }
        /// <summary>
        /// Returns a new string in which all occurrences of a specified string in the current 
        /// instance are replaced with another specified string.
        /// </summary>
        /// <param name="v">source string</param>
        /// <param name="oldValue">old string to replace</param>
        /// <param name="newValue">new substring</param>
        /// <param name="ignoreCase">true if ignore case</param>
        /// <returns></returns>
        public static string Replace(this string v, string oldValue, string newValue, bool ignoreCase) {
            // safe variables
            int sourceLength = v.Length;
            int startIndex = 0;
            int oldValueLength = oldValue.Length;
            // object use
            StringBuilder sb = new StringBuilder(sourceLength);
            CompareInfo compare;
            CompareOptions comparisonOptions;
            // action
            if (ignoreCase) {
                compare = CultureInfo.InvariantCulture.CompareInfo;
                comparisonOptions = CompareOptions.IgnoreCase |
                      CompareOptions.IgnoreKanaType |
                      CompareOptions.IgnoreWidth;

            }
            else {
                compare = CultureInfo.CurrentCulture.CompareInfo;
                comparisonOptions = CompareOptions.Ordinal;
            }
            while (startIndex < sourceLength) {
                if (oldValueLength == 0) {
                    sb.Append(v.Substring(startIndex));
                    break;
                }
                int pos = compare.IndexOf(v, oldValue, startIndex, comparisonOptions);
                if (pos < 0) {
                    sb.Append(v.Substring(startIndex));
                    break;
                }
                sb.Append(v.Substring(startIndex, pos - startIndex));
                sb.Append(newValue);
                startIndex = pos + oldValueLength;
            }
            return sb.ToString();
        }
        /// <summary>
        /// Replace characters at begin of source
        /// </summary>
        /// <param name="v">srouce</param>
        /// <param name="oldValue">old value to replace</param>
        /// <param name="newValue">new value to set</param>
        /// <param name="comparisonType">comparison options</param>
        /// <returns>the new string</returns>
        public static string ReplaceStart(this string v, string oldValue, string newValue, StringComparison comparisonType) {
            if (v.StartsWith(oldValue, comparisonType) == false) {
                return v;
            }
            // setting new value
            return newValue + v.Substring(oldValue.Length);
        }
        /// <summary>
        /// Replace string values at end of source string
        /// </summary>
        /// <param name="v"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        /// <param name="comparisonType"></param>
        /// <returns></returns>
        public static string ReplaceEnd(this string v, string oldValue, string newValue, StringComparison comparisonType) {
            if (v.EndsWith(oldValue, comparisonType) == false) {
                return v;
            }

            // setting new value
            return v.Substring(0, v.Length - oldValue.Length) + newValue;
        }
        /// <summary>
        /// replace firstly instance of strings with a new string
        /// </summary>
        /// <param name="v">first string</param>
        /// <param name="oldValues">values to replace</param>
        /// <param name="newValue">value to set instead all old values</param>
        /// <param name="ignoreCase">if overload parameter is used and value is ignore case value</param>
        /// <returns></returns>
        public static string ReplaceAll(this string v, string[] oldValues, string newValue, bool ignoreCase) {
            if (v == null) {
                return v;
            }
            if (oldValues == null) {
                return v;
            }
            string strRestoured = v;
            foreach (string f in oldValues) {
                if (f == null) {
                    continue;
                }
                if (f.Length == 0) {
                    continue;
                }
                strRestoured = strRestoured.Replace(f, newValue, ignoreCase);
            }
            return strRestoured;
        }
        /// <summary>
        /// Retrieve a part of a string substring
        /// </summary>
        /// <param name="v">string value</param>
        /// <param name="startIndex">start of substring</param>
        /// <param name="endIndex">end of substring</param>
        /// <returns>substring requested</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public static string MiddlePart(this string v, int startIndex, int endIndex) {
            if (v == null) {
                throw new ArgumentException("Value cannot be null");
            }
            if (startIndex < 0) {
                throw new ArgumentException("Start index must be 0 or a positive number");
            }
            if (endIndex < 0) {
                throw new ArgumentException("Start index must be 0 or a positive number");
            }
            if (startIndex > endIndex) {
                throw new ArgumentException("End index must be major then start index");
            }
            if (startIndex > v.Length - 1) {
                throw new ArgumentException("Start index is not contained on the specified string");
            }
            if (endIndex > v.Length - 1) {
                throw new ArgumentException("End index is not contained on the specified string");
            }

            return v.Substring(startIndex, endIndex - startIndex + 1);
        }
        /// <summary>
        /// Get the left part of source string
        /// </summary>
        /// <param name="source">string source</param>
        /// <param name="length">length int</param>
        /// <returns>string value</returns>
        public static string LeftPart(this string source, int length) {
            if (length < 0) {
                throw new ArgumentException("Lenght must be 0 or a positive number");
            }
            if (source == null) {
                return string.Empty;
            }
            return source.TakeSubstring(0, length);
        }
        /// <summary>
        /// Get the right part of source string
        /// </summary>
        /// <param name="source">string source</param>
        /// <param name="length">length int</param>
        /// <returns>string value</returns>
        public static string RightPart(this string source, int length) {
            if (length < 0) {
                throw new ArgumentException("Lenght must be 0 or a positive number");
            }
            if (source == null) {
                return string.Empty;
            }
            if (length > source.Length) {
                return source;
            }
            return source.TakeSubstring(source.Length - length, length);
        }
        /// <summary>
        /// Convert a string to a byte array
        /// </summary>
        /// <param name="v">string</param>
        /// <returns>Convert a string object in an array of bytes</returns>
        public static byte[] ConvertToBytes(this string v) {
            UTF8Encoding encoding = new UTF8Encoding();
            return v.ConvertToBytes(encoding);
        }
        /// <summary>
        /// Convert a string to a byte array using specific encoding
        /// </summary>
        /// <param name="v">string</param>
        /// <param name="encoding">specific encoding</param>
        /// <returns>Convert a string object in an array of bytes</returns>
        public static byte[] ConvertToBytes(this string v, Encoding encoding) {
            return encoding.GetBytes(v);
        }
        /// <summary>
        /// Retrieve the reverse char value
        /// </summary>
        /// <param name="v">string value</param>
        /// <returns>reversered string chars</returns>
        public static string ReverseChars(this string v) {
            if (string.IsNullOrEmpty(v) == true) {
                return v;
            }
            StringBuilder sb = new StringBuilder();
            for (int i = v.Length - 1; i >= 0; i--) {
                sb.Append(v[i]);
            }
            return sb.ToString();
        }
        /// <summary>
        /// Split a string into a fixed length group
        /// </summary>
        /// <param name="v">string value</param>
        /// <param name="charsCount">fixed length as int</param>
        /// <returns>an array of splitted strings</returns>
        public static string[] SplitOnFixedLengthSubStrings(this string v, int charsCount) {
            List<string> list = new List<string>();
            if (string.IsNullOrEmpty(v) == true || charsCount <= 0) {
                return list.ToArray();
            }
            double subStringCount = (double)v.Length / charsCount;
            if (subStringCount > Math.Truncate(subStringCount)) {
                subStringCount = Math.Truncate(subStringCount) + 1;
            }
            for (int i = 0; i <= v.Length; i = i + charsCount) {
                if (i + charsCount <= v.Length) {
                    list.Add(v.Substring(i, charsCount));
                }
            }
            if (list.Count < subStringCount) {
                list.Add(v.Substring(list.Count * charsCount, v.Length - (list.Count * charsCount)));
            }
            return list.ToArray();
        }
        /// <summary>
        /// Split lines of text by universal CR/LF
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public static string[] SplitLines(this string v) {
            if (v.IsEmpty()) {
                return new string[0];
            }
            return v.Replace("\r", string.Empty).Split('\n');
        }
        /// <summary>
        /// Trim trimString from start of v
        /// </summary>
        /// <param name="v">string value</param>
        /// <param name="trimString">string to trim</param>
        /// <param name="comparisonType">comparison type</param>
        /// <returns>string trimmed</returns>
        public static string TrimStart(this string v, string trimString, StringComparison comparisonType) {
            if (string.IsNullOrEmpty(v) == true) {
                return v;
            }
            string prefixRemoved = v;
            while (trimString != string.Empty && prefixRemoved.StartsWith(trimString, comparisonType) == true) {
                prefixRemoved = prefixRemoved.ReplaceStart(trimString, "", comparisonType);
            }
            return prefixRemoved;
        }
        /// <summary>
        /// Trim trimString from end of v
        /// </summary>
        /// <param name="v">string value</param>
        /// <param name="trimString">string to trim</param>
        /// <param name="comparisonType">comparison type</param>
        /// <returns>string trimmed</returns>
        public static string TrimEnd(this string v, string trimString, StringComparison comparisonType) {
            if (string.IsNullOrEmpty(v) == true) {
                return v;
            }
            string suffixRemoved = v;
            while (trimString != string.Empty && suffixRemoved.EndsWith(trimString, comparisonType) == true) {
                suffixRemoved = suffixRemoved.ReplaceEnd(trimString, "", comparisonType);
            }
            return suffixRemoved;
        }
        /// <summary>
        /// Trim trimString from both start and ent of v
        /// </summary>
        /// <param name="v">string value</param>
        /// <param name="trimString">string to trim</param>
        /// <param name="comparisonType">comparison type</param>
        /// <returns>string trimmed</returns>
        public static string Trim(this string v, string trimString, StringComparison comparisonType) {
            if (string.IsNullOrEmpty(v) == true) {
                return v;
            }
            string prefixRemoved = v.TrimStart(trimString, comparisonType);
            string prefixAndSuffixRemoved = prefixRemoved.TrimEnd(trimString, comparisonType);
            return prefixAndSuffixRemoved;
        }
        /// <summary>
        /// Compare a source string with a target string
        /// </summary>
        /// <param name="v">string source</param>
        /// <param name="value">string target</param>
        /// <param name="ignoreCase">if ignoring case or not</param>
        /// <returns></returns>
        public static bool IsEqual(this string v, string value, bool ignoreCase) {
            return v.IsEqual(value, ignoreCase == false
                                        ? StringComparison.CurrentCulture
                                        : StringComparison.CurrentCultureIgnoreCase);
        }
        /// <summary>
        /// Compare a source string with a target string
        /// </summary>
        /// <param name="v">string source</param>
        /// <param name="value">string target</param>
        /// <returns></returns>
        public static bool IsEqual(this string v, string value) {
            return v.IsEqual(value, StringComparison.CurrentCulture);
        }
        /// <summary>
        /// Compare a source string with a target string
        /// </summary>
        /// <param name="v">string source</param>
        /// <param name="value">string target</param>
        /// <param name="comparisonType">comparison behaviour</param>
        /// <returns>true if equal otherwise false</returns>
        public static bool IsEqual(this string v, string value, StringComparison comparisonType) {
            if (v == null && value == null) {
                return true;
            }
            if (v == null && value != null) {
                return false;
            }
            if (v != null && value == null) {
                return false;
            }
            int retVal = string.Compare(v, value, comparisonType);
            if (retVal != 0) {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Determines whether a specified substring appears within any string in a string collection.
        /// </summary>
        /// <param name="v">string source</param>
        /// <param name="values">An array of potential substrings to find.</param>
        /// <param name="ignoreCase">true if ignore case, otherwise false</param>
        /// <returns>true if the value parameter occurs within any string in the string array; otherwise, false.</returns>
        public static bool ContainsAny(this string v, string[] values, bool ignoreCase) {
            if (values == null || values.Length == 0) {
                return false;
            }
            bool result = false;
            foreach (string token in values) {
                result = v.Contains(token, ignoreCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture);
                if (result == true) {
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Determines whether a specified substring appears within any string in a string collection.
        /// </summary>
        /// <param name="v">string source</param>
        /// <param name="values">An array of potential substrings to find.</param>
        /// <param name="comparisonType">comparison behaviour</param>
        /// <returns>true if the value parameter occurs within any string in the string array; otherwise, false.</returns>
        public static bool ContainsAny(this string v, string[] values, StringComparison comparisonType) {
            if (values == null || values.Length == 0) {
                return false;
            }
            bool result = false;
            foreach (string token in values) {
                result = v.Contains(token, comparisonType);
                if (result == true) {
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Determines whether a specified substring appears within a string.
        /// </summary>
        /// <param name="v">string source</param>
        /// <param name="value">A potential substring to find within value parameter.</param>
        /// <param name="ignoreCase">true if word is are ignore case, otherwise false</param>
        /// <returns>true if the value parameter occurs within any string in the string array; otherwise, false.</returns>
        public static bool Contains(this string v, string value, bool ignoreCase) {
            return v.Contains(value, ignoreCase == false
                                        ? StringComparison.CurrentCulture
                                        : StringComparison.CurrentCultureIgnoreCase);
        }
        /// <summary>
        /// Determines whether a specified substring appears within any string in a string collection.
        /// </summary>
        /// <param name="v">string source</param>
        /// <param name="value">An array of potential substrings to find.</param>
        /// <param name="comparisonType">comparison behaviour</param>
        /// <returns>true if the value parameter occurs within any string in the string array; otherwise, false.</returns>
        public static bool Contains(this string v, string value, StringComparison comparisonType) {
            if (string.IsNullOrEmpty(v) == true || string.IsNullOrEmpty(value) == true) {
                return false;
            }
            int found = v.IndexOf(value, comparisonType);
            if (found < 0) {
                return false;
            }
            else {
                return true;
            }
        }
        #endregion
        #region int
        /// <summary>
        /// Retreave length od severa string instances
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public static int GetLength(this string v) {
            if (v != null) {
                return v.Length;
            }
            return -1;
        }
        #endregion

        #region bool
        /// <summary>
        /// Check if a string is empty
        /// </summary>
        /// <param name="source">source string</param>
        /// <returns>bool value</returns>
        public static bool IsEmpty(this string source) {
            if (string.IsNullOrWhiteSpace(source)) {
                return true;
            }
            return !source.Any(i => i.Asc() >= 32);
        }
        /// <summary>
        /// Clears out the non-ASCII characters from a string. 
        /// Needed for some field and text stored inside an access DB with ASCII extension
        /// </summary>
        /// <example>
        /// "\u001fbello\u001" is a degraded string int the value is equal to "\u001fbello\u0001"
        /// </example>
        /// <param name="source">source string</param>
        /// <returns>cleaned string</returns>
        public static string Clear(this string source) {
            if (string.IsNullOrWhiteSpace(source)) {
                return source;
            }
            return new string(source.ToCharArray().Where(i => i.Asc() >= 32).ToArray());
        }
        #endregion

        #region Date Object
        /// <summary>
        /// Check if a string is representing a date
        /// </summary>
        /// <param name="source">Source string</param>
        /// <param name="format">Format of DateTime</param>
        /// <returns></returns>
        public static bool IsDate(this string source, string format) {
            if (source == null || source.Trim() == String.Empty) {
                return false;
            }

            if (format.IsEmpty()) {
                throw new ArgumentException("Il formato data non può essere vuoto");
            }

            try {
                DateTime dt;
                bool result = DateTime.TryParseExact(source, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
                return result;
            }
            catch {
                return false;
            }
        }
        /// <summary>
        /// Extract a date object from source string
        /// </summary>
        /// <param name="source">source string</param>
        /// <param name="format">valida format to extract date</param>
        /// <returns>an DateTime not nullable or DateTime.MinValue</returns>
        public static DateTime GetDate(this string source, string format) {
            return source.GetDate(format, false);
        }
        /// <summary>
        /// Extract a date object from source string
        /// </summary>
        /// <param name="source">source string</param>
        /// <param name="format">valida format to extract date</param>
        /// <param name="isUTC">true if you want to extract an UTC date</param>
        /// <returns>an DateTime not nullable or DateTime.MinValue</returns>
        public static DateTime GetDate(this string source, string format, bool isUTC) {
            DateTime? dt = source.GetDate(format, isUTC, CultureInfo.InvariantCulture);
            if (dt.HasValue == false) {
                return DateTime.MinValue;
            }
            return dt.Value;
        }
        /// <summary>
        /// Extract a date object from source string
        /// </summary>
        /// <param name="source">source string</param>
        /// <param name="format">valida format to extract date</param>
        /// <param name="isUTC">true if you want to extract an UTC date</param>
        /// <param name="provider">culture os provider</param>
        /// <returns>an DateTime not nullable or DateTime.MinValue</returns>
        public static DateTime? GetDate(this string source, string format, bool isUTC, IFormatProvider provider) {
            if (source == null || source.Trim() == String.Empty) {
                return null;
            }

            if (format.IsEmpty()) {
                throw new ArgumentException("Il formato data non può essere vuoto");
            }

            if (provider == null) {
                throw new ArgumentException("Formato cultura mancante");
            }

            try {
                DateTimeStyles styleUsed = isUTC == true ? DateTimeStyles.AssumeUniversal : DateTimeStyles.AssumeLocal;
                DateTime dt;
                if (DateTime.TryParseExact(source, format, provider, styleUsed, out dt) == true) {
                    return dt;
                }

                return null;
            }
            catch {
                return null;
            }

        }
        /// <summary>
        /// Tries to convert the specified string representation of a date and time to its DateTime equivalent 
        /// using the specified format 
        /// </summary>
        /// <param name="source"> A string containing a date and time to convert.</param>
        /// <param name="format"> The required format </param>
        /// <param name="dt">an output date</param>
        /// <returns>true if datetime successfull extracted, otherwise false</returns>
        public static bool TryGetDate(this string source, string format, out DateTime dt) {
            return source.TryGetDate(format, false, out dt);
        }
        /// <summary>
        /// Tries to convert the specified string representation of a date and time to its DateTime equivalent 
        /// using the specified format 
        /// </summary>
        /// <param name="source"> A string containing a date and time to convert.</param>
        /// <param name="format"> The required format </param>
        /// <param name="isUTC">output as UTC or not, true if you want to extract an UTC date</param>
        /// <param name="dt">an output date</param>
        /// <returns>true if datetime successfull extracted, otherwise false</returns>
        public static bool TryGetDate(this string source, string format, bool isUTC, out DateTime dt) {
            dt = source.GetDate(format, isUTC);
            if (dt == DateTime.MinValue) {
                return false;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Esegue il cast di un stringa come data yyyyMMdd_HHmmss
        /// </summary>
        /// <param name="strDate">data in stringa yyyyMMdd_HHmmss</param>
        /// <returns>data</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public static DateTime ToDateTime_yyyyMMdd_(this string strDate) {
            if (string.IsNullOrWhiteSpace(strDate)) {
                return DateTime.MinValue;
            }

            if (strDate.Length < 8) {
                return DateTime.MinValue;
            }

            int year;
            if (int.TryParse(strDate.Substring(0, 4), out year) == false) {
                return DateTime.MinValue;
            }

            int month;
            if (int.TryParse(strDate.Substring(4, 2), out month) == false) {
                return DateTime.MinValue;
            }

            int day;
            if (int.TryParse(strDate.Substring(6, 2), out day) == false) {
                return DateTime.MinValue;
            }

            if (strDate.Length == 8) {
                return new DateTime(year, month, day);
            }

            // the time may follow an underscore, as in yyyyMMdd_HHmmss
            if (strDate[8] == '_') {
                strDate = strDate.Remove(8, 1);
            }

            int hour = 0;
            int min = 0;
            int sec = 0;

            // if expecting hour
            if (strDate.Length >= 10) {
                if (int.TryParse(strDate.Substring(8, 2), out hour) == false) {
                    return DateTime.MinValue;
                }
            }

            // if expecting minutes
            if (strDate.Length >= 12) {
                if (int.TryParse(strDate.Substring(10, 2), out min) == false) {
                    return DateTime.MinValue;
                }
            }

            // if expecting seconds
            if (strDate.Length >= 14) {
                if (int.TryParse(strDate.Substring(12, 2), out sec) == false) {
                    return DateTime.MinValue;
                }
            }

            return new DateTime(year, month, day, hour, min, sec);
        }

        #region Numbers
        #region General
        /// <summary>
        /// Numeric Validator
        /// </summary>
        /// <param name="source">string</param>
        /// <returns>true if numeric</returns>
        public static bool IsNumeric(this string source) {
            if (source.IsEmpty()) {
                return false;
            }
            string c = source.Trim();
            bool decimalPoint = true;
            if (c.Length > 1 && c[0] == '-') {
                c = c.Substring(1);
            }

            if (c.Length > 1 && c[0] == '+') {
                c = c.Substring(1);
            }

            foreach (char ch in c) {
                if (!char.IsDigit(ch)) {
                    if (ch == '.' || ch == ',') {
                        if (decimalPoint) {
                            decimalPoint = false;
                        }
                        else {
                            return false;
                        }
                    }
                    else {
                        return false;
                    }
                }
            }
            return c.Any(char.IsDigit);
        }
        #endregion
        #region Range
        /// <summary>
        /// Verify if value is a number and is isconteined a range given.
        /// </summary>
        /// <param name="source">Value to verify</param>
        /// <param name="rangeStart">Lower range</param>
        /// <param name="rangeEnd">Upper range</param>
        /// <returns>true or false whether the condition is verified.</returns>
        public static bool IsNumericInRange(this string source, double rangeStart, double rangeEnd) {
            if (IsNumeric(source) == false) {
                return false;
            }
            double number = double.Parse(source.Replace(',', '.'), CultureInfo.InvariantCulture);
            return number >= rangeStart && number <= rangeEnd;
        }
        #endregion
        #region Integers
        /// <summary>
        /// Check if value is an integer or not
        /// </summary>
        /// <param name="source">string value</param>
        /// <returns>true if is integer</returns>
        public static bool IsInteger(this string source) {
            if (source.IsEmpty()) {
                return false;
            }

            source = source.Trim();
            Regex Pattern = new Regex("^-[0-9]+$|^[0-9]+$|^\\+[0-9]+$");
            return Pattern.IsMatch(source);
        }
        /// <summary>
        /// Check if value is an unsigned integer or not
        /// </summary>
        /// <param name="source">string value</param>
        /// <returns>true if is integer</returns>
        public static bool IsUnsignedInteger(this string source) {
            if (source.IsEmpty()) {
                return false;
            }

            source = source.Trim();
            Regex pattern = new Regex("^[0-9]+$");
            return pattern.IsMatch(source);
        }
        /// <summary>
        /// Verify if value is an integer and is isconteined a range given.
        /// </summary>
        /// <param name="source">Value to verify</param>
        /// <param name="rangeStart">Lower range</param>
        /// <param name="rangeEnd">Upper range</param>
        /// <returns>true or false whether the condition is verified.</returns>
        public static bool IsIntegerInRange(this string source, int rangeStart, int rangeEnd) {
            int number;
            if (source.IsInteger() == false || int.TryParse(source, out number) == false) {
                return false;
            }
            return number >= rangeStart && number <= rangeEnd;
        }
        #endregion
        #region  Alpha
        /// <summary>
        /// Check if value is an alpha string
        /// </summary>
        /// <param name="source">string value</param>
        /// <returns>true if ends with letters</returns>
        public static bool IsAlpha(this string source) {
            if (source.IsEmpty()) {
                return false;
            }

            source = source.Trim();
            Regex Pattern = new Regex("[a-zA-Z]+$");
            return Pattern.IsMatch(source);
        }
        /// <summary>
        /// Check if value is a digit string
        /// </summary>
        /// <param name="source">string value</param>
        /// <returns>true if ends with digits</returns>
        public static bool IsDigit(this string source) {
            if (source.IsEmpty()) {
                return false;
            }

            source = source.Trim();
            Regex Pattern = new Regex("[0-9]+$");
            return Pattern.IsMatch(source);
        }
        #endregion
        #region HashCode
        /// <summary>
        /// Retrieve a string murmur hash
        /// </summary>
        /// <param name="source">source string</param>
        /// <returns>result as uint</returns>
        public static uint GetMurmur2HashCode(this string source) {
            // convert string to byte
            byte[] sourceBytes = Encoding.UTF8.GetBytes(source);
            // object to hash strings
            MurmurHash2UInt32Hack hasher = new MurmurHash2UInt32Hack();
            // convert bytes inti a 32 hack bit
            return hasher.Hash(sourceBytes);
        }
        /// <summary>
        /// Retrieve a string murmur hash
        /// </summary>
        /// <param name="source">source string</param>
        /// <returns>result as int</returns>
        public static int GetMurmur2IntHashCode(this string source) {
            // convert string to byte
            byte[] sourceBytes = Encoding.UTF8.GetBytes(source);
            // object to hash strings
            MurmurHash2Int32Hack hasher = new MurmurHash2Int32Hack();
            // convert bytes inti a 32 hack bit
            return hasher.Hash(sourceBytes);
        }
        /// <summary>
        /// Retrieve a string md5 hash
        /// </summary>
        /// <param name="source">source string</param>
        /// <returns>result as string</returns>
        public static string GetMD5HashCode(this string source) {
            return MD5Hash.GetMD5Hash(source);
        }
        #endregion
        /// <summary>
        /// Try to parse a string to int
        /// </summary>
        /// <param name="source">source</param>
        /// <param name="defaultValue">default if fails</param>
        /// <returns>int defaultValue</returns>
        public static int TryParseToInt32(this string source, int defaultValue) {
            return source.TryParseToInt32(defaultValue, CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Try to parse a string to int
        /// </summary>
        /// <param name="source">source</param>
        /// <param name="defaultValue">default if fails</param>
        /// <returns>int defaultValue</returns>
        public static int TryParseToInt32(this string source, int defaultValue, IFormatProvider provider) {
            int value = defaultValue;
            if (int.TryParse(source, System.Globalization.NumberStyles.Number, provider, out value) == false) {
                value = defaultValue;
            }
            return value;
        }
        /// <summary>
        /// Try to parse a string to int
        /// </summary>
        /// <param name="v"></param>
        /// <param name="defaultValue">default if fails</param>
        /// <returns>long defaultValue</returns>
        public static long TryParseToIn64(this string v, long defaultValue) {
            return v.TryParseToIn64(defaultValue, global::System.Globalization.CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Try to parse a string to int
        /// </summary>
        /// <param name="v"></param>
        /// <param name="defaultValue">default if fails</param>
        /// <param name="provider">provider info</param>
        /// <returns>long defaultValue</returns>
        public static long TryParseToIn64(this string v, long defaultValue, IFormatProvider provider) {
            long value = defaultValue;
            if (Int64.TryParse(v, global::System.Globalization.NumberStyles.Number, provider, out value) == false) {
                value = defaultValue;
            }
            return value;
        }
        /// <summary>
        /// Try to parse a string to decimal
        /// </summary>
        /// <param name="v">string</param>
        /// <param name="defaultValue">default value</param>
        /// <returns>decimal or default</returns>
        public static decimal TryParseToDecimal(this string v, decimal defaultValue) {
            return v.TryParseToDecimal(defaultValue, CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Try to parse a string to decimal
        /// </summary>
        /// <param name="v">string</param>
        /// <param name="defaultValue">default value</param>
        /// <param name="provider">culture provider</param>
        /// <returns>decimal or default</returns>
        public static decimal TryParseToDecimal(this string v, decimal defaultValue, IFormatProvider provider) {
            decimal value = defaultValue;
            if (decimal.TryParse(v, global::System.Globalization.NumberStyles.Number, provider, out value) == false) {
                value = defaultValue;
            }
            return value;
        }
        /// <summary>
        /// Try to parse a string to double
        /// </summary>
        /// <param name="v">string</param>
        /// <param name="defaultValue">default value</param>
        /// <returns>double or default</returns>
        public static double TryParseToDouble(this string v, double defaultValue) {
            return v.TryParseToDouble(defaultValue, CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Try to parse a string to double
        /// </summary>
        /// <param name="v">string</param>
        /// <param name="defaultValue">default value</param>
        /// <param name="provider">culture provider</param>
        /// <returns>double or default</returns>
        public static double TryParseToDouble(this string v, double defaultValue, IFormatProvider provider) {
            double value = defaultValue;
            if (double.TryParse(v, NumberStyles.Number, provider, out value) == false) {
                value = defaultValue;
            }
            return value;
        }
        #endregion // number
        
        #region Boolean
        /// <summary>
        /// Try to parse a string to boolean
        /// </summary>
        /// <param name="v">string</param>
        /// <param name="defaultValue">default value</param>
        /// <returns>bool or default</returns>
        public static bool TryParseToBoolean(this string v, bool defaultValue) {
            bool value = defaultValue;
            if (bool.TryParse(v, out value) == false) {
                value = defaultValue;
            }
            return value;
        }
        #endregion // boolean
        
        #region Regex Object
        /// <summary>
        /// Retrieve a value if actual string match the given pattern
        /// </summary>
        /// <param name="source"></param>
        /// <param name="pattern">regex pattern</param>
        /// <returns>true if match the patter otherwise false</returns>
        public static bool MatchRegex(this string source, string pattern) {
            Regex re = new Regex(pattern);
            return re.IsMatch(source);
        }
        #endregion  // regex
        
        #region set encoding
        /// <summary>
        /// Sets the actual encoding to the one that you indicate
        /// </summary>
        /// <example>
        /// actual code page : string theDecodedString;
        /// theDecodedString = someString.Encode("utf-8");
        /// </example>
        /// <param name="source">source string</param>
        /// <param name="encoding">as string utf-8 as requested encoding</param>
        /// <returns>string</returns>
        public static string Encode(this string source, Encoding encoding) {
            if (source == null) {
                return null;
            }
            if (source.Length == 0) {
                return string.Empty;
            }
            byte[] sourceBytes = Encoding.Default.GetBytes(source);
            return encoding.GetString(sourceBytes);
        }
        #endregion
        
        #region get substring
        /// <summary>
        /// Get a substring of a string source
        /// </summary>
        /// <param name="source">string source</param>
        /// <param name="startIndex">start index</param>
        /// <returns>substring from start to source length</returns>
        public static string TakeSubstring(this string source, int startIndex) {
            if (startIndex < 0) {
                throw new ArgumentOutOfRangeException("startIndex must be 0 or a positive number");
            }
            if (source == null) {
                return string.Empty;
            }
            return new string(source.Skip(startIndex).ToArray());
        }
        /// <summary>
        /// Get a substring of a string source
        /// </summary>
        /// <param name="source">string source</param>
        /// <param name="startIndex">start index</param>
        /// <param name="length">substring length</param>
        /// <returns>substring from start to length as string</returns>
        public static string TakeSubstring(this string source, int startIndex, int length) {
            if (startIndex < 0) {
                throw new ArgumentException("startIndex must be 0 or a positive number");
            }
            if (length < 0) {
                throw new ArgumentException("length must be 0 or a positive number");
            }
            if (source == null) {
                return string.Empty;
            }
            return new string(source.Skip(startIndex).Take(length).ToArray());
        }
        #endregion

        #region ToHtml
        /// <summary>
        /// Converts this string to HTML, converting line breaks to the <br> or <p> tag depending on the convertion selected.
        /// </summary>
        /// <remarks>
        /// If the LineBreakConvertionType is UseParagraphAndLineBreakTags or UseParagraphTagUseLineBreakTag indicates a
        /// break between lines by using any of the line break characters (\r, \n, or \r\n),
        /// new lines are converted to <br> tags; two new lines start a new <p> tag.
        /// </remarks>
        public static string ToHtml(this string source) {
            return source.ToHtml(HtmlLineBreakConvertionTypes.UseParagraphAndLineBreakTags);
        }
        /// <summary>
        /// Converts this string to HTML, converting line breaks to the <br> or <p> tag depending on the convertion selected.
        /// </summary>
        /// <param name="source">source string</param>
        /// <param name="lineBreakConvertionType">type of convertion</param>
        /// <returns>the converted string</returns>
        /// <remarks>
        /// If the LineBreakConvertionType is UseParagraphAndLineBreakTags or UseParagraphTagUseLineBreakTag indicates a
        /// break between lines by using any of the line break characters (\r, \n, or \r\n),
        /// new lines are converted to <br> tags; two new lines start a new <p> tag.
        /// </remarks>
        public static string ToHtml(this string source, HtmlLineBreakConvertionTypes lineBreakConvertionType) {
            if (source == null) {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder();
            if (lineBreakConvertionType == HtmlLineBreakConvertionTypes.UseLineBreakTagOnly) {
                string text = HttpUtility.HtmlEncode(source);
                sb.Append(text.Replace(Environment.NewLine, "<br />\r\n"));
                return sb.ToString();
            }
            for (int i = 0; i < source.Length; i += PARAGRAPH_BREAK.Length) {
                int start = i;
                i = source.IndexOf(PARAGRAPH_BREAK, start);
                if (i < 0) {
                    string paragraphText = source.Substring(start).Trim();
                    string text = HttpUtility.HtmlEncode(paragraphText);
                    if (lineBreakConvertionType == HtmlLineBreakConvertionTypes.UseParagraphAndLineBreakTags) {
                        text = text.Replace(Environment.NewLine, "<br />\r\n");
                    }
                    sb.Append(text);
                    break;
                }
                string paragraph = source.Substring(start, i - start).Trim();
                sb.AppendLine("<p>");
                if (paragraph.Length > 0) {
                    paragraph = HttpUtility.HtmlEncode(paragraph);
                    if (lineBreakConvertionType == HtmlLineBreakConvertionTypes.UseParagraphAndLineBreakTags) {
                        paragraph = paragraph.Replace(Environment.NewLine, "<br />\r\n");
                    }
                    sb.Append(paragraph);
                }
                sb.AppendLine("</p>");
            }
            return sb.ToString();
        }
        #endregion
    }
}
