/*
 * Disposable INI file accessor addressed by section and key, exposing its file Path; it declares a
 * write, a delete, plain and defaulted reads, typed string and bool reads with defaults, and a
 * read-write call that also takes a default.
 */
namespace Braranex.SDK.Configuration
{
    using System;

    public interface IIniManager : IDisposable
    {
        #region Properties

        string Path { get; }
        #endregion Properties

        #region Method

        void IniWriteValue(string section, string key, string value);
        void IniDeleteEntry(string section, string key);
        string IniReadValue(string section, string key);
        string IniReadValue(string section, string key, string defaultValue);
        string GetStringValue(string section, string key, string defaultValue);
        bool GetBoolValue(string section, string key, bool defaultValue);
        string IniReadWriteValue(string section, string key, string defaultValue);

        #endregion Methods

    }
}
