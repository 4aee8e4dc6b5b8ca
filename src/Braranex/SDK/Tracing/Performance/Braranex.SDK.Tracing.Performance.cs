using System;


namespace Braranex.SDK.Tracing.Performance {
	/// <summary>
	/// Defines the contract for performace activity information
	/// </summary>
	public interface IActivityPerformanceInfo {

		string ID { get; }

		DateTime? StartTime { get; set; }

		DateTime? StopTime { get; set; }

		TimeSpan? Elapsed { get; }

		double ElapsedSeconds { get; }

		double ElapsedMilliseconds { get; }

	}


	/// <summary>
	/// Defines the contract for a perfomance tracing service
	/// </summary>
	public interface IPerfomanceTracingService : IDisposable {

		void StartActivity(string key);


		void StartActivity(string key, DateTime customStartTime);


		IActivityPerformanceInfo StopActivity(string key);


		IActivityPerformanceInfo StopActivity(string key, DateTime customStopTime);


		void Persist();

	}

}
