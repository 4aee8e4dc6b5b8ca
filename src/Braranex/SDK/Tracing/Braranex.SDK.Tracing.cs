#region Using directives


using System;
using System.Xml.Serialization;



#endregion

namespace Braranex.SDK.Tracing {
	/// <summary>
	/// Tipi di modalit?utilizzabili per la pulizia dei traces esistenti
	/// </summary>
	public enum CleanModalities {
		Never,
		OnInitialization,
		OnDispose,
		OnTimer
	}


	/// <summary>
	/// Unit?di misura dei dati
	/// </summary>
	public enum FileSizeFormats {
		B = 0,
		Kb = 1,
		Mb = 2,
		Gb = 3
	}


	/// <summary>
	/// Trace item interface
	/// </summary>
	public interface ITraceItem {
		string AttachedData { get; }
		TraceAttachedDataContexts AttachedDataContext { get; }
		string ContextData { get; }
		DateTime Date { get; }
		string ID { get; }
		string Message { get; }
		ITraceItem SourceTrace { get; }
		TracesGroup TraceGroup { get; }
		TraceTypes TraceType { get; }
		TimeSpan? GetElapsedTimeFromTraceGroupCreation();
		TimeSpan? GetElapsedTimeFromTraceSourceCreation();
	}


	/// <summary>
	/// Defines the base contract for a tracing appender
	/// </summary>
	public interface ITracingAppender {

		/// <summary>
		/// Gets value indicating whether the current instance has been initialized
		/// </summary>
		bool Initialized { get; }


		/// <summary>
		/// Initialize the current appender
		/// </summary>
		/// <param name="parentTracingService">Parent tracing service instance</param>
		bool Initialize(ITracingService parentTracingService);


		/// <summary>
		/// Persist the selected trace
		/// </summary>
		bool PersistTrace(ITraceItem trace);


		/// <summary>
		/// Speciffica il tempo massimo di validit?dei traces generati in termini assoluti. Per i traces precedenti alla data
		/// passata, viene effettuata una pulizia (se supportata dal provider di storage usato)
		/// </summary>
		bool ClearExpiredTraces(System.DateTime referenceDate);

	}


	/// <summary>
	/// Tracing service interface
	/// </summary>
	public interface ITracingService : IDisposable {

		#region "Properties"

		TracingServiceSettings Settings { get; }

		#endregion

		#region "Methods"

		/// <summary>
		/// Add a new appender to current tracing service (more than one appender can be added)
		/// </summary>
		bool AddAppender(ITracingAppender appender);


		/// <summary>
		/// Trace method or event begin
		/// </summary>
		ITraceItem TraceMethodBegin();


		/// <summary>
		/// Trace method or event begin
		/// </summary>
		/// <param name="traceGroup">Event stream</param>
		ITraceItem TraceMethodBegin(TracesGroup traceGroup);


		/// <summary>
		/// Trace a message
		/// </summary>
		/// <param name="message">Message to trace</param>
		/// <param name="sourceTrace">Previous event trace source</param>
		ITraceItem Trace(string message, ITraceItem sourceTrace);


		/// <summary>
		/// Trace a message
		/// </summary>
		/// <param name="message">Message to trace</param>
		/// <param name="traceGroup">Event stream</param>
		/// <param name="sourceTrace">Previous event trace source</param>
		ITraceItem Trace(string message, TracesGroup traceGroup, ITraceItem sourceTrace);


		/// <summary>
		/// Trace an error
		/// </summary>
		/// <param name="message">Error message</param>
		/// <param name="sourceTrace">Previous event trace source</param>
		ITraceItem TraceError(string message, ITraceItem sourceTrace);


		/// <summary>
		/// Trace exception as an error
		/// </summary>
		/// <param name="ex">Exception that required to log the error</param>
		/// <param name="sourceTrace">Previous event trace source</param>
		ITraceItem TraceError(Exception ex, ITraceItem sourceTrace);


		/// <summary>
		/// Trace exception as an error
		/// </summary>
		/// <param name="ex">Exception that required to log the error</param>
		/// <param name="traceGroup">Event stream</param>
		/// <param name="sourceTrace">Previous event trace source</param>
		ITraceItem TraceError(Exception ex, TracesGroup traceGroup, ITraceItem sourceTrace);


		/// <summary>
		/// Trace an user message and relevant data reference in the context of a method or event 
		/// </summary>
		/// <param name="message">Event message</param>
		/// <param name="reason">Motivi per i quali vengono tracciati questi dati</param>
		/// <param name="sourceTrace">Previous event trace source</param>
		ITraceItem TraceData(string message, TraceAttachedDataContexts reason, string rawData, TraceRawDataTypes dataType, ITraceItem sourceTrace);


		/// <summary>
		/// Trace an user message and relevant data reference in the context of a method or event 
		/// </summary>
		/// <param name="message">Event message</param>
		/// <param name="reason">Motivi per i quali vengono tracciati questi dati</param>
		/// <param name="traceGroup">Event stream</param>
		/// <param name="sourceTrace">Previous event trace source</param>
		ITraceItem TraceData(string message, TraceAttachedDataContexts reason, string rawData, TraceRawDataTypes dataType, TracesGroup traceGroup, ITraceItem sourceTrace);


		/// <summary>
		/// Trace method or event end
		/// </summary>
		/// <param name="sourceTrace">Previous event trace source</param>
		ITraceItem TraceMethodEnd(ITraceItem sourceTrace);


		/// <summary>
		/// Trace method or event end
		/// </summary>
		/// <param name="traceGroup">Event stream</param>
		/// <param name="sourceTrace">Previous event trace source</param>
		ITraceItem TraceMethodEnd(TracesGroup traceGroup, ITraceItem sourceTrace);


		#endregion


		#region "Flush"

		/// <summary>
		/// Persiste i trace in attesa
		/// </summary>
		void Flush(bool flushAll);


		#endregion

	}



	/// <summary>
	/// Contiene i possibili dati allegati al trace
	/// </summary>
	public enum TraceAttachedDataContexts {
		[XmlEnum("ERROR")]
		Error = -1,
		[XmlEnum("NONE")]
		None = 0,
		[XmlEnum("UNKNOWN")]
		Unknown = 1,

		// Enter and Exit context values
		[XmlEnum("DATA_TRANSMITTING")]
		DataTransmitting = 101,
		[XmlEnum("DATA_TRANSMITTED")]
		DataTransmitted,
		[XmlEnum("DATA_RECEIVING")]
		DataReceiving,
		[XmlEnum("DATA_RECEIVED")]
		DataReceived,

		// Start and Completing values
		[XmlEnum("DATA_SAVING")]
		DataSaving = 201,
		[XmlEnum("SATA_SAVED")]
		DataSaved,
		[XmlEnum("DATA_LOADING")]
		DataLoading,
		[XmlEnum("DATA_LOADED")]
		DataLoaded
	}


	/// <summary>
	/// Tipi di dato allegato al trace
	/// </summary>
	public enum TraceRawDataTypes {
		[XmlEnum("UNKNOWN")]
		Unknown = 0,
		[XmlEnum("TEXT")]
		Text = 1,
		[XmlEnum("XML")]
		Xml = 2,
		[XmlEnum("JSON")]
		JSon = 3
	}


	/// <summary>
	/// Trace group type
	/// </summary>
	public enum TraceTypes {
		[XmlEnum("ERROR")]
		Error = -1,
		[XmlEnum("UNKNOWN")]
		Unknown = 0,
		[XmlEnum("METHOD_BEGIN")]
		MethodBegin = 101,
		[XmlEnum("METHOD_END")]
		MethodEnd = 102,
		[XmlEnum("DATA")]
		Data = 201
	}
}
