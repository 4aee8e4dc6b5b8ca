/*
 * Keeps an INI file's contents in memory as case-insensitive dictionaries: entries before any
 * [section] header go into a flat key map, and the rest go into one map per section. Reads and
 * writes call Load on first use while nothing is loaded. Load turns the file's lines into those
 * maps through Parse, and Save rebuilds the whole file from them. The IIniManager members are
 * implemented explicitly and forward to GetValue and SetValue. Changes reach disk only when Save
 * is called, and comments from the file are not kept.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Braranex.SDK.Configuration
{
    public class IniFile : Braranex.SDK.Configuration.IIniManager
    {
        #region internal classes
        /// <summary>
        /// Thrown by Parse for a section header with no ']' or with text other than a ';' comment
        /// after it; Load wraps it in a plain Exception.
        /// </summary>
        public class InvalidInputException : Exception
        {
            
        }

        /// <summary>
        /// Passed to the constructor and read by Parse when a value line contains ';', to decide
        /// whether that character starts a comment.
        /// </summary>
        public class IniFileInitializationSettings
        {
            public IniFileInitializationSettings()
            {
                
            }

            public IniFileInitializationSettings(bool ignoreInlineComments)
            {
                IgnoreInlineComments = ignoreInlineComments;
            }
            /// <summary>
            /// should the ini loader ignore inline comments.
            /// </summary>
            public bool IgnoreInlineComments { get; set; }
        }
        #endregion

        /// <summary>
        /// _LoadingInProgress keeps Load from re-entering itself. _Loaded marks that the maps hold
        /// the file's data, and it is also set when the file did not exist.
        /// </summary>
        private bool _LoadingInProgress = false;
        private bool _Loaded = false;
        private string _IniFilePath = null;
        private IniFileInitializationSettings settings;
        private Dictionary<string, Dictionary<string, string>> Sections = null;
        private Dictionary<string, string> Keys = null;

        /// <summary>
        /// Only stores the path and settings; the file is not read until Load or the first get or
        /// set.
        /// </summary>
        public IniFile(string IniFilePath, IniFileInitializationSettings settings)
        {
            _IniFilePath = IniFilePath;
            // Names compare by current culture ignoring case, so "Main" and "MAIN" are one
            // section; AddSection gives each section map the same rule.
            Sections = new Dictionary<string, Dictionary<string, string>>(StringComparer.CurrentCultureIgnoreCase);
            Keys = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
            this.settings = settings;
        }

        public bool Loaded
        {
            get
            {
                return _Loaded;
            }
        }

        public string IniFilePath
        {
            get
            {
                return _IniFilePath;
            }
        }

        /// <summary>
        /// Returns the same value as IniFilePath.
        /// </summary>
        public string Path
        {
            get { return _IniFilePath; }
        }

        /// <summary>
        /// A missing file is not an error: it counts as loaded and empty, so a later Save creates
        /// it. Any failure, including InvalidInputException from Parse, is rethrown as an Exception
        /// that keeps the inner exception, and finally resets _LoadingInProgress either way. The
        /// maps are not cleared first, so calling Load again merges the file over what is already
        /// held.
        /// </summary>
        public virtual void Load()
        {
            if (_LoadingInProgress)
                return;
            _LoadingInProgress = true;
            // Cleared up front so a failed read or parse leaves _Loaded false, and the next get or
            // set tries Load again.
            _Loaded = false;
            try
            {
                if (! File.Exists(_IniFilePath))
                {
                    _Loaded = true;
                    return;
                }

                Parse(File.ReadAllLines(_IniFilePath));
                _Loaded = true;
            }
            catch (Exception ex)
            {
                throw new Exception("Ini file loading failed due to the following error:\n" + ex.Message, ex);
            }
            finally
            {
                _LoadingInProgress = false;
            }
        }

        /// <summary>
        /// Writes the flat keys first with no header, then each section as "[name]" followed by its
        /// key=value lines. Once anything has been written, a blank line goes before each section.
        /// The file is deleted and rewritten whole. Save does not call Load, so saving before any
        /// load or set overwrites the file with empty content.
        /// </summary>
        public void Save()
        {
            StringBuilder fileContent = new StringBuilder();

            foreach (var de in Keys)
            {
                fileContent.AppendFormat("{0}={1}", de.Key, de.Value).AppendLine();
            }

            foreach (var de in Sections)
            {
                if (fileContent.Length > 0)
                    fileContent.AppendLine();
                fileContent.AppendFormat("[{0}]", de.Key).AppendLine();
                foreach (var de1 in de.Value)
                {
                    // Values are written raw; a value holding ';' is cut at that character on the
                    // next Parse unless IgnoreInlineComments is true.
                    fileContent.AppendFormat("{0}={1}", de1.Key, de1.Value).AppendLine();
                }
            }
            
            if (File.Exists(_IniFilePath))
            {
                File.Delete(_IniFilePath);
            }
            
            File.WriteAllText(_IniFilePath, fileContent.ToString());
        }

        /// <summary>
        /// A null or empty section reads from the flat key map. Otherwise defaultValue is returned
        /// when the section or key is absent; for example, GetValue("db", "port", "80") gives "80"
        /// if [db] has no port line.
        /// </summary>
        public string GetValue(string section, string key, string defaultValue)
        {
            if (string.IsNullOrEmpty(section))
                return GetValue(key, defaultValue);
            else
            {
                // Triggers the first Load only; once _Loaded is true the file is not read again,
                // so later changes on disk are not seen.
                if ((_LoadingInProgress == false) && (_Loaded == false))
                    Load();
                if (!Sections.ContainsKey(section))
                    return defaultValue;

                else
                {
                    var d = Sections[section];
                    if (d != null)
                    {
                        if (d.ContainsKey(key))
                            return d[key];
                        else
                            return defaultValue;
                    }
                    else
                        return defaultValue;
                }
            }
        }

        /// <summary>
        /// Reads a key that appeared before any section header or was stored with the two-argument
        /// SetValue.
        /// </summary>
        public string GetValue(string key, string defaultValue)
        {
            if ((_LoadingInProgress == false) && (_Loaded == false))
                Load();
            if (Keys.ContainsKey(key))
                return Keys[key];
            else
                return defaultValue;
        }

        private bool SectionExists(string section)
        {
            return Sections.ContainsKey(section);
        }

        private bool KeyExists(string section, string key)
        {
            var d = Sections[section];
            if (d != null)
                return d.ContainsKey(key);
            else
                return false;
        }

        /// <summary>
        /// Walks the lines once. _CurrDict holds the section that the next key=value line belongs
        /// to and stays null until the first header, so earlier entries go to Keys. Blank lines,
        /// lines whose first non-space character is ';', and lines with no '=' are skipped. A
        /// repeated header reuses its section, and a repeated key overwrites the earlier value.
        /// </summary>
        private void Parse(string[] lines)
        {
            if (lines == null)
                return;

            Dictionary<string, string> _CurrDict = null;

            for (int iLine = 0; iLine <= lines.GetUpperBound(0); iLine++)
            {
                //// skip empty lines
                if ((lines[iLine] == null) || (lines[iLine].Trim().Length == 0))
                    continue;

                int parsePos = 0;

                while (parsePos < lines[iLine].Length && Char.IsWhiteSpace(lines[iLine], parsePos))
                    ++parsePos;

                // lines with first letter as comment
                // at this point we moved over all whitespaces, and now have parsePos offset, 
                //     if also 1st line letter is ';' then the whole line is a comment
                if (parsePos < lines[iLine].Length && lines[iLine][parsePos] == ';')
                    continue;

                int tlen;
                if (lines[iLine][parsePos] == '[')
                {
                    // kiss: expected outcome of 'tlen' is the index of ']' character.
                    // there will be no closing '[' and mid char ']' 
                    tlen = lines[iLine].IndexOf(']', parsePos);
                    if (tlen == -1)
                    {
                        throw new InvalidInputException();
                    }
                    // For "  [Main] ; note", parsePos is 2 and tlen is 7, so Substring(3, 4)
                    // yields "Main". Inner spaces are trimmed, so "[ Main ]" names the same
                    // section.
                    string currSectName = lines[iLine].Substring(parsePos + 1, (tlen - parsePos) - 1).Trim();
                    if (!this.Sections.ContainsKey(currSectName))
                    {
                        this.AddSection(currSectName);
                    }
                    _CurrDict = Sections[currSectName];
					
                    // go over white spaces to see if there are more characters after ']'
                    do
                    {
                        // Steps past ']' and any whitespace. For "[Main] ; note" it stops on ';',
                        // which is allowed, while "[Main] x" stops on 'x' and throws.
                        tlen++;
                    } while (tlen < lines[iLine].Length && Char.IsWhiteSpace(lines[iLine], tlen));
                    if (tlen < lines[iLine].Length && lines[iLine][tlen] != ';')
                    {
                        throw new InvalidInputException();
                    }

                    continue;
                }

                tlen = lines[iLine].IndexOf('=', parsePos);
                if (tlen != -1)
                {
                    string currKey = lines[iLine].Substring(parsePos, tlen - parsePos).Trim();
                    string currValue;
                    // For "name = value ; c", '=' is at 5 and ';' at 13, giving key "name" and
                    // value "value"; with IgnoreInlineComments true the value is "value ; c". From
                    // here on, parsePos holds the ';' position.
                    if ((parsePos = lines[iLine].IndexOf(';', tlen + 1)) != -1 && settings.IgnoreInlineComments == false)
                    {
                        currValue = lines[iLine].Substring(tlen + 1, parsePos - (tlen + 1)).Trim();
                    }
                    else
                    {
                        currValue = lines[iLine].Substring(tlen + 1).Trim();
                    }
                    if (_CurrDict != null)
                        _CurrDict[currKey] = currValue;
                    else
                        Keys[currKey] = currValue;
                }

            }


        }

        /// <summary>
        /// Creates the section if it is missing. The value lands only in the in-memory map and
        /// needs Save to reach the file.
        /// </summary>
        public void SetValue(string section, string key, string value)
        {
            if ((_LoadingInProgress == false) && (_Loaded == false))
                Load();
            if (!Sections.ContainsKey(section))
                AddSection(section);

            var d = Sections[section];
            if (d != null)
                d[key] = value;
        }

        public void SetValue(string key, string value)
        {
            if ((_LoadingInProgress == false) && (_Loaded == false))
                Load();
            Keys[key] = value;
        }

        /// <summary>
        /// Replaces any existing map under that name, which is why callers check ContainsKey first.
        /// </summary>
        private void AddSection(string section)
        {
            var d = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
            Sections[section] = d;
        }

        void IIniManager.IniWriteValue(string section, string key, string value)
        {
            SetValue(section, key, value);
        }

        /// <summary>
        /// Removes a key from a named section only. Flat keys, and missing sections or keys, are
        /// left as they are with no error.
        /// </summary>
        void IIniManager.IniDeleteEntry(string Section, string Key)
        {
            if ((_LoadingInProgress == false) && (_Loaded == false))
                Load();
            if (Sections.ContainsKey(Section))
            {
                if (Sections[Section].ContainsKey(Key))
                {
                    Sections[Section].Remove(Key);
                }
            }
        }


        /// <summary>
        /// A missing value reads as an empty string rather than null.
        /// </summary>
        string IIniManager.IniReadValue(string section, string key)
        {
            return GetValue(section, key, string.Empty);
        }

        string IIniManager.IniReadValue(string section, string key, string defaultValue)
        {
            return GetValue(section, key, defaultValue);
        }

        string IIniManager.GetStringValue(string section, string key, string defaultValue)
        {
            return GetValue(section, key, defaultValue);
        }

        /// <summary>
        /// Empty or whitespace values fall back to defaultValue. bool.TryParse accepts only true or
        /// false, in any letter case, so "1" or "yes" also give the default.
        /// </summary>
        public bool GetBoolValue(string section, string key, bool defaultValue)
        {
            string value = GetValue(section, key, string.Empty);
            if (string.IsNullOrWhiteSpace(value))
                return defaultValue;

            bool rval;
            if (bool.TryParse(value, out rval))
            {
                return rval;
            }
            return defaultValue;
        }

        /// <summary>
        /// Writes what was read back into the section, so a missing key is added with defaultValue
        /// and is written by the next Save.
        /// </summary>
        string IIniManager.IniReadWriteValue(string section, string key, string defaultValue)
        {
            string val = GetValue(section, key, defaultValue);
            SetValue(section, key, val);
            return val;
        }

        #region IDisposable Members

        /// <summary>
        /// Holds no resources and flushes nothing, so unsaved changes are lost.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
