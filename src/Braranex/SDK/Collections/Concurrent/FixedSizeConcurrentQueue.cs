using System.Collections.Concurrent;

namespace Braranex.SDK.Collections.Concurrent
{
    /// <summary>
    /// Concurrent queue that keeps only the latest MAX_SIZE items: enqueuing past it drops the oldest.
    /// </summary>
    public class FixedSizeConcurrentQueue<T> : ConcurrentQueue<T>, IConcurrentQueue<T>
    {
        public const int MAX_SIZE = 1000;

        public new void Enqueue(T item)
        {
            base.Enqueue(item);
            T dropped;
            while (this.Count > MAX_SIZE && this.TryDequeue(out dropped)) { }
        }
    }
}
