using Braranex.SDK.CommonsUtils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Principal;
using System.Text;
using System.Threading;

namespace Braranex.SDK.Logging
{
	/// <summary>
	/// Appender that writes log items as lines, where the items fields are separated by a semicolon (;)
	/// </summary>
	public class CsvFileLogAppender : ILogAppender
	{
		protected bool _Initialized = false;
		protected string _FileHeader;
		protected string _IndentedTextFileEmptyLine;

		protected string _ID = null;
		protected ILoggingService parentLoggingService;
		protected ulong currentFileSize;

		protected CsvFileLogAppenderSettings _settings = null;

		/// <summary>
		/// <para>DK: Identificador da instância deste registo. Este valor tem de ser único entre 
		///   quaisquer agentes de registo adicionados à instância do serviço de registo onde este 
		///   agente é adicionado. Este valor tem depois ser usado para impedir a colocação de várias
		///   instâncias de um mesmo agente de registo na lista de agentes de registo do serviço de 
		///   registo.
		/// </para>
		/// <para>RM: Identifier of the logging appender instance. This value needs to be unique 
		///   between all logging appenders added to the same logging service instance to which
		///   current logging appender is added. This value is then used to avoid putting more
		///   than one instance of the same logging appender in list of its parent logging service.
		/// </para>
		/// </summary>
		public string ID { get { return this._ID; } }

		/// <summary>
		/// <para>DK: Verdadeiro se o agente estiver inicializado, falso caso contrário.</para>
		/// <para>RM: True if the appender is initialized, false otherwise.</para>
		/// </summary>
		public bool Initialized { get { return this._Initialized; } }


		/// <summary>
		/// <para>DK: Definições do funcionamento deste appender.</para>
		/// <para>RM: Appender instance settings.</para>
		/// </summary>
		public CsvFileLogAppenderSettings Settings { get { return this._settings; } }


		/// <summary>
		/// <para>DK: Cria nova instância deste appender.</para>
		/// <para>RM: Creates new instance of this appender.</para>
		/// </summary>
		/// <param name="baseLogsDirectoryPath">
		/// <para>PRT: Caminho de sistema de ficheiros para a pasta de base onde os logs vão ser escritos.</para></param>
		/// <param name="formattedFileName">
		/// <para>PRT: Formato do nome dos ficheiros a serem escritos como logs desta instância de appender.</para></param>
		/// <returns>
		/// <para>DK: Nova instância deste appender.</para>
		/// <para>RM: New instance of this appender.</para>
		/// </returns>
		public static CsvFileLogAppender GetNew(string baseLogsDirectoryPath, string formattedFileName)
		{
			CsvFileLogAppenderSettings settings = CsvFileLogAppenderSettings.GetNew(baseLogsDirectoryPath, formattedFileName);
			return new CsvFileLogAppender(settings);
		}

		/// <summary>
		/// <para>DK: Cria nova instância deste appender</para>
		/// <para>RM: Creates new instance of this appender.</para>
		/// </summary>
		/// <param name="baseLogsDirectoryPath">
		/// <para>PRT: Caminho de sistema de ficheiros para a pasta de base onde os logs vão ser escritos.</para></param>
		/// <param name="logFormattedSubFolderPath">
		/// <para>PRT: Sub-pasta relativa à pasta de base onde os logs vão ser escritos.</para></param>
		/// <param name="formattedFileName">
		/// <para>PRT: Formato do nome dos ficheiros a serem escritos como logs desta instância de appender.</para></param>
		/// <returns>
		/// <para>DK: Nova instância deste appender.</para>
		/// <para>RM: New instance of this appender.</para>
		/// </returns>
		public static CsvFileLogAppender GetNew(string baseLogsDirectoryPath, string logFormattedSubFolderPath, string formattedFileName)
		{
			CsvFileLogAppenderSettings settings = CsvFileLogAppenderSettings.GetNew(baseLogsDirectoryPath, logFormattedSubFolderPath, formattedFileName);
			return new CsvFileLogAppender(settings);
		}

		/// <summary>
		/// <para>DK: Cria nova instância deste appender</para>
		/// <para>RM: Creates new instance of this appender.</para>
		/// </summary>
		/// <param name="settings">
		/// <para>DK: Definições do funcionamento deste appender.</para>
		/// <para>RM: Appender instance settings.</para>
		/// </param>
		public static CsvFileLogAppender GetNew(CsvFileLogAppenderSettings settings)
		{
			return new CsvFileLogAppender(settings);
		}

		/// <summary>
		/// <para>DK: Esta classe tem o construtor privado pelo que as instâncias têm de ser criadas através dos 
		/// métodos estáticos "GetNew".</para>
		/// </summary>
		/// <param name="settings">
		/// <para>DK: Definições do funcionamento deste appender.</para>
		/// <para>RM: Appender instance settings.</para>
		/// </param>
		private CsvFileLogAppender(CsvFileLogAppenderSettings settings)
		{
			if (settings == null)
			{
				throw new ArgumentException("Settings parameter cannot be null");
			}

			this._settings = settings;
		}

		/// <summary>
		/// <para>DK: Inicializa este agente de registo</para>
		/// <para>RM: Initializes this logging appender</para>
		/// </summary>
		/// <param name="loggingService">
		/// <para>DK: Serviço de registo.</para>
		/// <para>RM: Logging service.</para>
		/// </param>
		/// <param name="appenderID">
		/// <para>DK: Identificador deste agente de registo.</para>
		/// <para>RM: This logging appender identifier.</para>
		/// </param>
		public bool Initialize(ILoggingService loggingService, string appenderID)
		{
			this._Initialized = true;
			this.parentLoggingService = loggingService;
			this._ID = appenderID;
			return true;
		}


		/// <summary>
		/// <para>DK: Persiste a mensagem de registo na localização determinada por este appender</para>
		/// <para>RM: Persists log message in location determined by this appender</para>
		/// </summary>
		/// <param name="logInfo">
		/// <para>DK: Item(ns) de registo a ser persistido.</para>
		/// <para>RM: Log item(s) to be persisted.</para>
		/// </param>
		public bool PersistLog(ILogItem logInfo)
		{
			switch (logInfo.LogType)
			{
				case LogTypes.Fatal:
					if (!this.parentLoggingService.FatalLogEnabled) return false;
					break;
				case LogTypes.Error:
					if (!this.parentLoggingService.ErrorLogEnabled) return false;
					break;
				case LogTypes.Info:
					if (!this.parentLoggingService.InfoLogEnabled) return false;
					break;
				case LogTypes.Warning:
					if (!this.parentLoggingService.AlertLogEnabled) return false;
					break;
				case LogTypes.Debug:
					if (!this.parentLoggingService.DebugLogEnabled) return false;
					break;
				default:
					break;
			}
			

			try
			{
				bool success = false;

				int tries = 1;
				string msg = GenerateLog(logInfo);

				while (!success && tries <= 3)
				{
					if (WriteLogOnFile(GetLogFilePath(logInfo), msg)) success = true;
					else
					{
						System.Threading.Thread.Sleep(50);
						++tries;
					}
				}

				if (!success)
				{
					for (int chunkNumber = 1; chunkNumber <= 100; chunkNumber++)
					{
						if (this.WriteLogOnFile(GetLogFilePath(logInfo, chunkNumber), msg))
						{
							break;
						}
					}
				}
			}
			catch (Exception) { return false; }
			return true;
		}

		public bool ClearExpiredLogs(DateTime referenceDate)
		{
			try
			{
                var logsBaseDirInfo = new DirectoryInfo(_settings.BaseLogsDirectoryPath);
                if (!logsBaseDirInfo.Exists) return true;

				var allFilesInBaseLogDirectory = logsBaseDirInfo.GetFiles($"*{this._settings.FileExtension}", SearchOption.AllDirectories);
				foreach (System.IO.FileInfo logFileInfo in allFilesInBaseLogDirectory)
				{
					if (referenceDate.Subtract(logFileInfo.LastWriteTime).TotalDays > this.parentLoggingService.Settings.LogsRetentionsDays)
					{
						FilesUtils.TryToDelete(logFileInfo.FullName);
					}
				}

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// <para>DK: Método que escreve o ficheiro de registo contendo o texto registado na aplicação.</para>
		/// </summary>
		/// <param name="filePath">
		/// <para>DK: Caminho do ficheiro a ser escrito em disco.</para>
		/// </param>
		/// <param name="msg">
		/// <para>DK: Texto a ser escrito em disco.</para>
		/// </param>
		private bool WriteLogOnFile(string filePath, string msg)
		{
			try
			{
				bool headingMustBeWritten = !File.Exists(filePath);

				using (FileStream stream = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read))
				{
					StreamReader reader = new StreamReader(stream);
					stream.Seek(0, SeekOrigin.End);

					StreamWriter w = new StreamWriter(stream, Encoding.UTF8);

					if (headingMustBeWritten)
					{
						w.WriteLine(this.GetFileHeader());
					}

					w.WriteLine(msg);
					w.Flush();
				}
				return true;
			}
			catch (Exception) { return false; }
		}

		protected string GetFileHeader()
		{
			var headerStringBuilder = new System.Text.StringBuilder();

			if (this.Settings.WriteLID) { headerStringBuilder.Append($"[LID];"); }
			
			if (this.Settings.WriteDate) { headerStringBuilder.Append($"[DATE];");	}
			
			if (this.Settings.WriteTime) { headerStringBuilder.Append($"[TIME];"); }
			
			if (this.Settings.WriteSeverity) { headerStringBuilder.Append($"[TYPE];"); }

			if (this.Settings.WriteContext) { headerStringBuilder.Append($"[CONTEXT];"); }

			if (this.Settings.WriteUsername) { headerStringBuilder.Append($"[USER];"); }

			if (this.Settings.WriteHostname) { headerStringBuilder.Append($"[HOST];"); }

			headerStringBuilder.Append($"[MESSAGE]");

			return headerStringBuilder.ToString();
		}


		#region + LOGS DIRECTORY & FILENAME CONSTRUCTION +

		public static class ComposedMarkers
		{ 
			public const string LOG_DATE = "LOG_DATE";
		}

		public static class SimpleMarkers
		{
			public const string ID = "ID";
			public const string LOG_TYPE = "LOG_LEVEL";
			public const string USERNAME = "USERNAME";
			public const string HOSTNAME = "HOSTNAME";
		}

		protected class FormattedStringSection
		{
			public FormattedStringSection(string value, bool isFormatted)
			{
				this.Value = value; this.IsFormatted = isFormatted;
			}
			public string Value { get; set; }

			public bool IsFormatted { get; set; }
		}

		/// <summary>
		/// Parses string with markers into separate FormattedStringSection instances.
		/// </summary>
		protected FormattedStringSection[] ParseStringForMarkers(string value)
		{
			if (value.IsEmpty()) return new FormattedStringSection[] { };

			List<FormattedStringSection> foundMarkers = new List<FormattedStringSection>();
			StringBuilder textPart = new StringBuilder();
			for (int i = 0; i < value.Length; i++)
			{
				Char currentChar = value[i];

				if (currentChar == '<')
				{
					foundMarkers.Add(new FormattedStringSection(textPart.ToString(), false));
					textPart = new StringBuilder();
					continue;
				}
				else if (currentChar == '>')
				{
					foundMarkers.Add(new FormattedStringSection(textPart.ToString(), true));
					textPart = new StringBuilder();
					continue;
				}
				else
				{
					textPart.Append(currentChar);
				}
			}

			if (textPart.Length > 0)
			{
				foundMarkers.Add(new FormattedStringSection(textPart.ToString(), false));
			}

			return foundMarkers.ToArray();
		}

		/// <summary>
		/// <para>DK: Método que constrói o caminho de sistema de ficheiros para a subpasta que ontém os logs 
		/// pretendidos a gravar, criando-a caso não exista.</para>
		/// </summary>
		/// <param name="log">
		/// <para>DK: Item de registo que resulta no ficheiro de log a ser criado.</para>
		/// </param>
		/// <returns> 
		/// <para>DK: Caminho gerado para que exista uma subpasta válida</para>
		/// </returns>
		protected string TryCreateAndGetsLogsDirectoryPath(ILogItem log)
		{
			string logSubFolderPath = null;

			var iFirstMarkerGroupOpening = _settings.FormattedLogsSubFolderPath.IndexOf("<");
			if (iFirstMarkerGroupOpening < 0)
			{
				logSubFolderPath = _settings.FormattedLogsSubFolderPath;
			}
			else
			{
				var formattedStringSections = this.ParseStringForMarkers(this.Settings.FormattedLogsSubFolderPath);

				var finalLogSubFolderPathSB = new StringBuilder();
				foreach(var fmtStrSection in formattedStringSections)
				{
					if (fmtStrSection.IsFormatted)
					{
						var composedMarkerGroupIndex = fmtStrSection.Value.IndexOf("|", StringComparison.OrdinalIgnoreCase);
						if (composedMarkerGroupIndex >= 0)
						{
							finalLogSubFolderPathSB.Append(this.GetComposedMarkerValue(log, fmtStrSection.Value, composedMarkerGroupIndex));
						}
						else
						{
							finalLogSubFolderPathSB.Append(this.GetSimpleMarkerValue(log, fmtStrSection.Value));
						}
					}
					else
					{
						finalLogSubFolderPathSB.Append(fmtStrSection.Value);
					}
				}

				logSubFolderPath = finalLogSubFolderPathSB.ToString();
			}

			logSubFolderPath = PathsUtils.CombineWinPath(this._settings.BaseLogsDirectoryPath, logSubFolderPath);
			DirectoriesUtils.TryToCreate(logSubFolderPath);

			return logSubFolderPath;
		}

		/// <summary>
		/// <para>DK: Método que constrói o nome (sem extensão) do ficheiro relativo à Log que se pretende gravar,
		/// substituindo as marcas do formato pelos respectivos valores.</para>
		/// </summary>
		protected string GetsBaseLogFileName(ILogItem log)
		{
			string logFileNameWithoutExtension = null;

			var iFirstMarkerGroupOpening = _settings.FileNameWithoutExtension.IndexOf("<");
			if (iFirstMarkerGroupOpening < 0)
			{
				logFileNameWithoutExtension = this.Settings.FileNameWithoutExtension;
			}
			else
			{
				var formattedStringSections = this.ParseStringForMarkers(this.Settings.FileNameWithoutExtension);

				var finalLogFileNameWithoutExtensionSB = new StringBuilder();
				foreach (var fmtStrSection in formattedStringSections)
				{
					if (fmtStrSection.IsFormatted)
					{
						var composedMarkerGroupIndex = fmtStrSection.Value.IndexOf("|", StringComparison.OrdinalIgnoreCase);
						if (composedMarkerGroupIndex >= 0)
						{
							finalLogFileNameWithoutExtensionSB.Append(this.GetComposedMarkerValue(log, fmtStrSection.Value, composedMarkerGroupIndex));
						}
						else
						{
							finalLogFileNameWithoutExtensionSB.Append(this.GetSimpleMarkerValue(log, fmtStrSection.Value));
						}
					}
					else
					{
						finalLogFileNameWithoutExtensionSB.Append(fmtStrSection.Value);
					}
				}

				logFileNameWithoutExtension = finalLogFileNameWithoutExtensionSB.ToString();
			}

			return logFileNameWithoutExtension;
		}

		protected string GetSimpleMarkerValue(ILogItem log, string value)
		{
			var computedMarker = value.ToUpper();
			switch (computedMarker)
			{
				case SimpleMarkers.ID: return this.ID;
				case SimpleMarkers.LOG_TYPE: return log.LogType.ToString();
				case SimpleMarkers.USERNAME: return Environment.UserName;
				case SimpleMarkers.HOSTNAME: return Environment.MachineName;
			}

			return value;
		}

		protected string GetComposedMarkerValue(ILogItem log, string value, int groupMarkerIndex)
		{
			var markerName = value.Substring(0, groupMarkerIndex);
			var markerFormat = value.Substring(groupMarkerIndex + 1, value.Length - groupMarkerIndex - 1);

			var computedMarker = markerName.ToUpper();
			switch (computedMarker)
			{
				case ComposedMarkers.LOG_DATE: 
					var logDate = log.DateAndTime;
					return logDate.ToString(markerFormat, CultureInfo.InvariantCulture);
					
			}

			return value;
		}

		/// <summary>
		/// <para>DK: Método devolve o caminho para o ficheiro de log em disco.</para>
		/// </summary>
		/// <param name="logItem">
		/// <para>DK: Item que contém as propriedades do registo a ser persistido.</para>
		/// </param>
		protected string GetLogFilePath(ILogItem logItem)
		{
			return GetLogFilePath(logItem, null);
		}

		/// <summary>
		/// <para>DK: Método devolve o caminho para o ficheiro de log em disco.</para>
		/// </summary>
		/// <param name="logItem">
		/// <para>DK: Item que contém as propriedades do registo a ser persistido.</para>
		/// </param>
		protected string GetLogFilePath(ILogItem logItem, int? logIndex)
		{
			var baseFileName = this.GetsBaseLogFileName(logItem);
			if (logIndex != null) baseFileName = $"{baseFileName}~{logIndex.Value.ToString()}";

			var logsDirectoryPath = this.TryCreateAndGetsLogsDirectoryPath(logItem);
			var logFileNameAndPath = PathsUtils.CombineWinPath(logsDirectoryPath, $"{baseFileName}{_settings.FileExtension}");

			System.IO.FileInfo logFileInfo = new System.IO.FileInfo(logFileNameAndPath);
			int fileSplit = 1;
			while (logFileInfo.Exists && logFileInfo.Length > _settings.MaximumFileSizeInBytes)
			{
				logFileInfo = new System.IO.FileInfo(PathsUtils.CombineWinPath(logsDirectoryPath,
					$"{baseFileName}^{fileSplit.ToString()}{this._settings.FileExtension}"));
				++fileSplit;
			}
			return logFileInfo.FullName;
		}

		#endregion LOGS DIRECTORY & FILENAME CONSTRUCTION

		protected string GenerateLog(ILogItem log)
		{
			var logLine = new System.Text.StringBuilder();

			if (this.Settings.WriteLID) logLine.AppendFormat("{0};", this._ID);

			if (this.Settings.WriteDate) logLine.AppendFormat("{0};", log.DateAndTime.ToString(this.Settings.LogDateFormat));

			if (this.Settings.WriteTime) logLine.AppendFormat("{0};", log.DateAndTime.ToString(this.Settings.LogTimeFormat));

			if (this.Settings.WriteSeverity)
			{
				switch (log.LogType)
				{
					case LogTypes.Fatal:
						logLine.Append("FATAL;"); break;
					case LogTypes.Error:
						logLine.Append("ERROR;"); break;
					case LogTypes.Info:
						logLine.Append("INFO;"); break;
					case LogTypes.Warning:
						logLine.Append("WARNING;"); break;
					case LogTypes.Debug:
						logLine.Append("DEBUG;"); break;
					default:
						break;
				}
			}

			if (this.Settings.WriteContext) logLine.AppendFormat("{0};", log.ContextData);

			// Register client username, sometimes replacing option
			if (this.Settings.WriteUsername)
			{
				if (this.Settings.CustomUserName.IsEmpty())
				{
					logLine.AppendFormat("{0};", System.Security.Principal.WindowsIdentity.GetCurrent().Name);
				}
				else
				{
					logLine.AppendFormat("{0};", this.Settings.CustomUserName);
				}
			}

			// Register client host name
			if (this.Settings.WriteHostname) logLine.AppendFormat("{0};", Environment.MachineName);

			// Register log.Message
			string logMessage = log.Message;
			if (this.Settings.ReplacementStringWhenEqualToFieldsSeparator != null)
			{
				logMessage = logMessage.Replace(";", this.Settings.ReplacementStringWhenEqualToFieldsSeparator);
			}
			
			logMessage = logMessage.Replace("\"", "\"\"");
			if (logMessage.IndexOf(";") >= 0 || logMessage.IndexOf("\r") >= 0 || logMessage.IndexOf("\n") >= 0)
			{
				logMessage = logMessage.Replace("\r", "");
				logMessage = $"\"{logMessage.Trim()}\"";
			}
			logLine.Append(logMessage.Trim());
			
			return logLine.ToString();
		}
	}
}
