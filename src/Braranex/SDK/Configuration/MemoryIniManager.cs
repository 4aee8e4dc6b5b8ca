/*
 * Serves IIniManager reads and writes from an in-memory map of section names to key/value maps.
 * The map is filled either by parsing INI lines or by taking a caller's dictionary. Nothing is
 * read from or written to disk: Path is empty, and ToString renders the contents as INI text.
 * Parsed entries before any section header are stored under the empty section name. Dispose clears
 * the map and sets it to null.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Braranex.SDK.Configuration
{
    public class MemoryIniManager : IIniManager
    {
        /// <summary>
        /// Outer map from section name to its entries; Parse builds both levels with ordinal,
        /// case-insensitive comparers.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> _memory;

        #region constructors
        public MemoryIniManager(string[] contentLines)
        {
            _memory = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            Parse(contentLines);
        }
        /// <summary>
        /// Uses the given dictionary itself, so the caller and this object see each other's
        /// changes, and name matching follows the comparers that dictionary was built with; null
        /// gives an empty map.
        /// </summary>
        public MemoryIniManager(Dictionary<string, Dictionary<string, string>> values)
        {
            if (values == null)
            {
                _memory = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            }
            else
            {
                _memory = values;
            }
        }

        #endregion

        /// <summary>
        /// Same line rules as IniFile.Parse, except that an inline ';' always ends a value.
        /// _innerDict starts as a fresh map for entries before any header. It is added under the
        /// empty name when the first such entry is seen while _memory is still empty. For ["a=1",
        /// "[S]", "b=2"], "" holds a and S holds b.
        /// </summary>
        private void Parse(string[] lines)
        {
            if (lines == null)
            {
                return;
            }
            Dictionary<string, string> _innerDict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (int lineIndex = 0; lineIndex <= lines.GetUpperBound(0); lineIndex++)
            {
                if (lines[lineIndex] != null && lines[lineIndex].Trim().Length != 0)
                {
                    int parsePos = 0;
                    while ((lines[lineIndex].Length > parsePos) && char.IsWhiteSpace(lines[lineIndex], parsePos))
                    {
                        parsePos++;
                    }
                    if ((lines[lineIndex].Length > parsePos) && (lines[lineIndex][parsePos] != ';'))
                    {
                        int index;
                        if (lines[lineIndex][parsePos] == '[')
                        {
                            index = lines[lineIndex].IndexOf(']', parsePos);
                            if (index == -1)
                            {
                                throw new Exception("InvalidInput");
                            }
                            // For "[Main]", parsePos is 0 and index is 5, so Substring(1, 4)
                            // yields "Main"; a repeated header reuses the existing map.
                            string key = lines[lineIndex].Substring(parsePos + 1, (index - parsePos) - 1).Trim();
                            if (!_memory.ContainsKey(key))
                            {
                                _memory.Add(key, new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase));
                            }
                            _innerDict = _memory[key];
                            do
                            {
                                index++;
                            }
                            while ((lines[lineIndex].Length > index) && char.IsWhiteSpace(lines[lineIndex], index));
                            // Text other than a ';' comment after ']' throws an Exception with the
                            // message "InvalidInput".
                            if ((lines[lineIndex].Length > index) && (lines[lineIndex][index] != ';'))
                            {
                                throw new Exception("InvalidInput");
                            }
                        }
                        else
                        {
                            index = lines[lineIndex].IndexOf('=', parsePos);
                            if (index != -1)
                            {
                                string entryKey = lines[lineIndex].Substring(parsePos, (index - parsePos)).Trim();
                                string value;
                                // For "k = v ; c" the value is "v"; a line with no ';' after '='
                                // takes the rest of the line, trimmed.
                                if ((parsePos = lines[lineIndex].IndexOf(';', index + 1)) != -1)
                                {
                                    value = lines[lineIndex].Substring(index + 1, parsePos - (index + 1)).Trim();
                                }
                                else
                                {
                                    value = lines[lineIndex].Substring(index + 1).Trim();
                                }
                                if (_memory.Count == 0)
                                {
                                    _memory.Add(string.Empty, _innerDict);
                                }
                                if (_innerDict != null)
                                {
                                    _innerDict[entryKey] = value;
                                }
                            }
                        }
                    }
                }
            }
        }

        #region properties
        public string Path
        {
            get { return string.Empty; }
        }
        #endregion properties

        #region IIniManager Methods

        /// <summary>
        /// Adds or replaces the value. A section created here gets a plain Dictionary whose key
        /// lookups are case-sensitive, unlike sections built by Parse.
        /// </summary>
        public void IniWriteValue(string Section, string Key, string Value)
        {
            if (_memory.ContainsKey(Section))
            {
                if (_memory[Section].ContainsKey(Key))
                {
                    _memory[Section][Key] = Value;
                }
                else
                {
                    _memory[Section].Add(Key, Value);
                }
            }
            else
            {
                _memory.Add(Section, new Dictionary<string, string>());
                _memory[Section].Add(Key, Value);
            }
        }

        /// <summary>
        /// A missing section or key is ignored with no error.
        /// </summary>
        public void IniDeleteEntry(string Section, string Key)
        {
            if (_memory.ContainsKey(Section))
            {
                if (_memory[Section].ContainsKey(Key))
                {
                    _memory[Section].Remove(Key);
                }
            }
        }

        /// <summary>
        /// Returns an empty string when the section or key is absent.
        /// </summary>
        public string IniReadValue(string Section, string Key)
        {
            if (_memory.ContainsKey(Section))
            {
                if (_memory[Section].ContainsKey(Key))
                {
                    return _memory[Section][Key];
                }
            }

            return string.Empty;
        }

        public string IniReadValue(string section, string key, string defaultValue)
        {
            if (_memory.ContainsKey(section))
            {
                if (_memory[section].ContainsKey(key))
                {
                    return _memory[section][key];
                }
            }

            return defaultValue;
        }

        public string GetStringValue(string section, string key, string defaultValue)
        {
            if (_memory.ContainsKey(section))
            {
                if (_memory[section].ContainsKey(key))
                {
                    return _memory[section][key];
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// On failure TryParse sets result to false, so it is reset to defaultValue. A missing
        /// section or key also returns defaultValue.
        /// </summary>
        public bool GetBoolValue(string section, string key, bool defaultValue)
        {
            bool result = defaultValue;
            if (_memory.ContainsKey(section))
            {
                if (_memory[section].ContainsKey(key))
                {
                    // if parsing of bool fails then return the default value
                    if (! bool.TryParse(_memory[section][key], out result))
                    {
                        result = defaultValue;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the stored value if present. Otherwise it stores DefValue under the key,
        /// creating the section if needed, and returns DefValue.
        /// </summary>
        public string IniReadWriteValue(string section, string key, string DefValue)
        {
            if (_memory.ContainsKey(section))
            {
                if (_memory[section].ContainsKey(key))
                {
                    return _memory[section][key];
                }
                _memory[section].Add(key, DefValue);
            }
            else
            {
                _memory.Add(section, new Dictionary<string, string>());
                _memory[section].Add(key, DefValue);
            }
            return DefValue;
        }
        #endregion

        #region IDisposable Implementation

        private bool disposed = false;

        /// <summary>
        /// Clears and drops the map when called from Dispose. disposed is set either way, so a
        /// repeat call does no further work.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (_memory != null)
                    {
                        _memory.Clear();
                    }
                    _memory = null;
                }
            }
            disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// returns the configuration manager content. This method will not comply with the original configuration
        /// file as it doesn't handle comments
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Every section gets a header, including the empty name used for pre-header entries,
            // which prints as "[]" and parses back into that same empty-named section. Each
            // section is followed by a blank line.
            StringBuilder st = new StringBuilder();
            foreach (var section in _memory)
            {
                st.AppendLine(string.Format("[{0}]", section.Key));
                foreach (var entry in section.Value)
                {
                    st.AppendLine(string.Format("{0}={1}", entry.Key, entry.Value));
                }
                st.AppendLine();
            }

            return st.ToString();
        }

        #endregion

    }
}
