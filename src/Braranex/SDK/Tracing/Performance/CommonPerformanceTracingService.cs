/*
 * Times named activities. Starting an activity records a fresh performance entry under its key
 * with the start time. Stopping it stamps the stop time on that entry, returns it and appends it
 * to the fixed-size concurrent queue exposed through Queue. Entries live in a concurrent
 * dictionary keyed by activity name, so one key tracks one running activity at a time. Subclasses
 * supply Persist.
 */
using System;
using System.Collections.Concurrent;
using Braranex.SDK.Collections.Concurrent;


namespace Braranex.SDK.Tracing.Performance
{
    public abstract class CommonPerformanceTracingService : IPerfomanceTracingService, IDisposable
    {
        private ConcurrentDictionary<String, IActivityPerformanceInfo> _data;
        private FixedSizeConcurrentQueue<IActivityPerformanceInfo> _queue;


        public IConcurrentQueue<IActivityPerformanceInfo> Queue { get { return this._queue; } }


        public CommonPerformanceTracingService()
        {
            this._data = new ConcurrentDictionary<String, IActivityPerformanceInfo>();
            this._queue = new FixedSizeConcurrentQueue<IActivityPerformanceInfo>();
        }


        #region IPerfomanceTracingService - Membri


        public virtual void StartActivity(String key)
        {
            this.StartActivity(key, DateTime.Now);
        }


        /// <summary>
        /// Starting a key that is already present discards the earlier entry, so its start time is
        /// lost and only the new one can be stopped.
        /// </summary>
        public virtual void StartActivity(String key, DateTime customStartTime)
        {
            var info = new CommonActivityPerformanceInfo(key, customStartTime);

            if (this._data.ContainsKey(key))
            {
                IActivityPerformanceInfo item;
                this._data.TryRemove(key, out item);
            }

            this._data.TryAdd(key, info);
        }


        public virtual IActivityPerformanceInfo StopActivity(String key)
        {
            return this.StopActivity(key, DateTime.Now);
        }


        /// <summary>
        /// Returns null for a key that was never started. The entry stays in the dictionary after
        /// the stop, so its Elapsed is measured from the most recent start.
        /// </summary>
        public virtual IActivityPerformanceInfo StopActivity(String key, DateTime customStopTime)
        {
            if (this._data.ContainsKey(key))
            {
                IActivityPerformanceInfo item;
                this._data.TryGetValue(key, out item);

                if (item != null)
                {
                    item.StopTime = customStopTime;
                    this._queue.Enqueue(item);
                }

                return item;
            }

            return null;
        }


        public abstract void Persist();


        #endregion


        #region IDisposable - Membri


        /// <summary>
        /// Because this sets _data to null, a second call skips the body.
        /// </summary>
        public virtual void Dispose()
        {
            if (this._data != null)
            {
                this._data.Clear();
                this._data = null;
                this._queue = null;
            }
        }


        #endregion
    }
}
