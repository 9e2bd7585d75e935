/*
 * Keeps items in a List that also serves as the lock object, so threads share one ordered queue
 * whose index 0 is the next item out. Every add pulses any readers waiting in Dequeue. Dequeue
 * waits a short time on an empty queue, while TryDequeue never waits. The two priority calls put
 * an item at the front side, either on insert or by moving an item already queued.
 */
using System.Collections.Generic;
using System.Threading;

namespace VelriFen.WorkFlow
{
    /// <summary>
    /// 线程安全队列。队首为最高优先级，Enqueue入到队尾，EnqueueWithTopLevelPriorAt/EnqueueTopLevelPrior把元素放到队首一侧。
    /// </summary>
    public class CThreadSafeQueue<T>
    {
        /// <summary>
        /// 队列为空时Dequeue最多等待的毫秒数，入队会立即唤醒等待者
        /// </summary>
        private const int DequeueWaitMs = 10;
        /// <summary>
        /// Every member locks this list, so Count, adds and takes never see a half-finished change.
        /// </summary>
        private readonly List<T> items = new List<T>();

        public int Count
        {
            get { lock (items) return items.Count; }
        }

        public bool IsEmpty()
        {
            return Count == 0;
        }

        public void Enqueue(T item)
        {
            lock (items)
            {
                items.Add(item);
                // Wakes every reader blocked in Dequeue's Monitor.Wait, so they do not have to sit
                // out the full timeout.
                Monitor.PulseAll(items);
            }
        }

        /// <summary>
        /// 取出队首元素；队列为空时短暂等待，仍为空则返回default(T)
        /// </summary>
        public T Dequeue()
        {
            T item;
            lock (items)
            {
                // Monitor.Wait releases the lock while waiting and takes it back before returning.
                // It waits only once, so after a timeout, or a wake whose item another reader
                // took, TryDequeue finds nothing.
                if (items.Count == 0)
                    Monitor.Wait(items, DequeueWaitMs);
                // Entering TryDequeue's lock again is allowed, because Monitor locks can be
                // re-entered by the thread that holds them.
                TryDequeue(out item);
            }
            return item;
        }

        public bool TryDequeue(out T item)
        {
            lock (items)
            {
                item = default(T);
                if (items.Count == 0)
                    return false;
                item = items[0];
                items.RemoveAt(0);
                return true;
            }
        }

        public void Clear()
        {
            lock (items)
                items.Clear();
        }

        /// <summary>
        /// 把元素插到队列的pos位置（0为队首），返回其位置；pos越界时返回-1
        /// </summary>
        public long EnqueueWithTopLevelPriorAt(T item, int pos)
        {
            lock (items)
            {
                // A pos equal to Count appends: with 3 items, pos 3 puts the item last. Any pos
                // beyond that returns -1 and adds nothing.
                if (pos < 0 || pos > items.Count)
                    return -1;
                items.Insert(pos, item);
                Monitor.PulseAll(items);
                return pos;
            }
        }

        /// <summary>
        /// 把位置index上的元素提到队首；index越界时不做任何事
        /// </summary>
        public void EnqueueTopLevelPrior(int index)
        {
            lock (items)
            {
                // Index 0 is already first, so nothing is done. No pulse is sent, because the
                // count does not change.
                if (index <= 0 || index >= items.Count)
                    return;
                T item = items[index];
                items.RemoveAt(index);
                items.Insert(0, item);
            }
        }
    }
}
