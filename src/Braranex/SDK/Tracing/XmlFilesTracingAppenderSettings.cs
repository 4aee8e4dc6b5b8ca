/*
 * Holds the location, naming, size limit and timestamp formats for XML trace files. The only
 * constructor sets the base directory, subdirectory, file name and extension, so the field
 * defaults for those four are always replaced. The other values start from the preset constants
 * and can be changed through setters. The size limit is kept twice, as the entered text and as a
 * byte count derived from it, and only the MaximumFileSize setter updates both.
 */
using System;

using Braranex.SDK.CommonsUtils;

namespace Braranex.SDK.Tracing
{
    [Serializable]
    public class XmlFilesTracingAppenderSettings : ITracingAppenderSettings
    {
        #region Parametri preimpostati


        /// <summary>
        /// The backslashes make the separators literal, so the colons do not follow the current
        /// culture's time separator. Times come out in 24-hour form with milliseconds.
        /// </summary>
        internal const string DEFAULT__TRACE_DATE_FORMAT = @"yyyy\-MM\-dd";
        internal const string DEFAULT__TRACE_TIME_FORMAT = @"HH\:mm\:ss\.fff";
        internal const string DEFAULT__MAXIMUM_FILE_SIZE = @"50Mb";
        /// <summary>
        /// Byte form of the 50Mb default: 50 × 1024 × 1024 = 52428800.
        /// </summary>
        internal const Int32 DEFAULT__MAXIMUM_FILE_SIZE_IN_BYTES = 52428800;


        #endregion


        protected String _ReplacementStringWhenEqualToFieldsSeparator;
        protected String _TraceFilesBaseDirectoryPath = String.Empty;
        protected String _TraceFilesSubDirectoriesPath = String.Empty;
        protected String _TraceFileNameFormat = "MyApp";
        protected String _TraceFileExtension = ".trace.xml";
        protected String _MaximumFileSize = DEFAULT__MAXIMUM_FILE_SIZE;
        protected Int64 _MaximumFileSizeInBytes = DEFAULT__MAXIMUM_FILE_SIZE_IN_BYTES;
        protected String _LogDateFormat = DEFAULT__TRACE_DATE_FORMAT;
        protected String _LogTimeFormat = DEFAULT__TRACE_TIME_FORMAT;



        public XmlFilesTracingAppenderSettings(String tracesFilesBaseDirPath, String tracesFilesSubDirPath, String fileName, String fileExtension)
        {
            // An empty base path, file name or extension is rejected. The subdirectory path may be
            // empty, and a null one goes through NotNull before trimming.
            if (tracesFilesBaseDirPath.IsEmpty()) { throw new ArgumentException("Il parametro 'tracesFilesBaseDirPath' non deve essere vuoto"); }
            if (fileName.IsEmpty()) { throw new ArgumentException("Il parametro 'fileName' non deve essere vuoto"); }
            if (fileExtension.IsEmpty()) { throw new ArgumentException("Il parametro 'fileExtension' non deve essere vuoto"); }

            // The extension is trimmed and given a leading dot when it lacks one, so "xml" becomes
            // ".xml" and " .trace.xml " becomes ".trace.xml".
            fileExtension = fileExtension.Trim();
            if (!fileExtension.StartsWith(".")) { fileExtension = $".{fileExtension}"; }

            this._TraceFilesBaseDirectoryPath = tracesFilesBaseDirPath.Trim();
            this._TraceFilesSubDirectoriesPath = tracesFilesSubDirPath.NotNull().Trim();
            this._TraceFileNameFormat = fileName.Trim();
            this._TraceFileExtension = fileExtension.Trim();
        }



        #region ITracingAppenderSettings - Proprietà

        public String TraceFilesBaseDirectoryPath { get { return this._TraceFilesBaseDirectoryPath; } }

        public String TraceFilesSubDirectoriesPath { get { return this._TraceFilesSubDirectoriesPath; } }

        public String TraceFileName { get { return this._TraceFileNameFormat; } }

        public String TraceFileExtension { get { return this._TraceFileExtension; } }

        public String ReplacementStringWhenEqualToFieldsSeparator
        {
            get
            {
                return this._ReplacementStringWhenEqualToFieldsSeparator;
            }
            set
            {
                this._ReplacementStringWhenEqualToFieldsSeparator = value;
            }
        }
        public String LogDateFormat
        {
            get
            {
                return this._LogDateFormat;
            }
            set
            {
                this._LogDateFormat = value;
            }
        }
        public String LogTimeFormat
        {
            get
            {
                return this._LogTimeFormat;
            }
            set
            {
                this._LogTimeFormat = value;
            }
        }


        public String MaximumFileSize
        {
            get
            {
                return this._MaximumFileSize;
            }
            // The byte count is computed before either field is written, so if GetFileSizeInBytes
            // throws, both fields keep their previous values. The text is stored trimmed.
            set
            {
                this._MaximumFileSizeInBytes = XmlFilesTracingAppender.GetFileSizeInBytes(value);
                this._MaximumFileSize = value.Trim();
            }
        }

        public Int64 MaximumFileSizeInBytes { get { return this._MaximumFileSizeInBytes; } }


        #endregion


        #region object - Metodi


        public Object Clone()
        {
            return ObjectsUtils.CloneObject<XmlFilesTracingAppenderSettings>(this);
        }


        #endregion
    }
}
