/*
 * Implements IIniManager with no storage: writes and deletes do nothing, reads return the supplied
 * default or an empty string, and Path is empty.
 */
using System;

namespace Braranex.SDK.Configuration
{
    public class NullIniManager : IIniManager
    {
        #region IIniManager Members

        public string Path
        {
            get { return string.Empty; }
        }

        public void IniWriteValue(string Section, string Key, string Value)
        {
        }

        public void IniDeleteEntry(string Section, string Key)
        {
        }

        public string IniReadValue(string Section, string Key)
        {
            return string.Empty;
        }

        public string IniReadValue(string section, string key, string defaultValue)
        {
            return defaultValue;
        }

        public string GetStringValue(string section, string key, string defaultValue)
        {
            return defaultValue;
        }

        public bool GetBoolValue(string section, string key, bool defaultValue)
        {
            return defaultValue;
        }

        /// <summary>
        /// Nothing is stored, so repeated calls keep returning defaultValue rather than a
        /// remembered value.
        /// </summary>
        public string IniReadWriteValue(string section, string key, string defaultValue)
        {
            return defaultValue;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// No resources are held, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion

    }
}
