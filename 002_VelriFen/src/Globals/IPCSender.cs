using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace VelriFen.Globals
{
    /// <summary>
    /// Exchanges byte messages between two processes (A and B)
    /// </summary>
    public class IPCSender : MarshalByRefObject
    {
        /// <summary>
        /// One queue per direction: msgQueue is for A and msgQueueB is for B.
        /// </summary>
        private Queue<byte[]> msgQueue;
        private Queue<byte[]> msgQueueB;
        /// <summary>
        /// Public flag; any caller can set it directly.
        /// </summary>
        public bool bExistService;
        /// <summary>
        /// Counters kept for each direction; they are protected so subclasses can read them.
        /// </summary>
        protected int send2AMsgCount;
        protected int send2ANoChangeCount;
        protected int send2BMsgCount;
        protected int send2BNoChangeCount;

        public IPCSender()
        {
            msgQueue = new Queue<byte[]>();
            msgQueueB = new Queue<byte[]>();
        }

        /// <summary>
        /// The remoting singleton lives as long as the process: no lease, so it never expires while idle.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Clears messages for one direction only; the other queue is left as it is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ClearFromA()
        {
            lock (msgQueue)
                msgQueue.Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ClearFromB()
        {
            lock (msgQueueB)
                msgQueueB.Clear();
        }

        /// <summary>
        /// Queues a message for A, which takes it with GetBytesFromA.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SendBytes2A(byte[] sendData)
        {
            lock (msgQueue)
            {
                msgQueue.Enqueue(sendData);
                send2AMsgCount++;
            }
        }

        /// <summary>
        /// Not virtual, unlike the send and clear methods, so a subclass cannot override reading.
        /// Takes the oldest message queued for A, or null when there is none; send2ANoChangeCount counts
        /// the takes in a row that found nothing new.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GetBytesFromA()
        {
            lock (msgQueue)
            {
                if (msgQueue.Count == 0)
                {
                    send2ANoChangeCount++;
                    return null;
                }
                send2ANoChangeCount = 0;
                return msgQueue.Dequeue();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SendBytes2B(byte[] sendData)
        {
            lock (msgQueueB)
            {
                msgQueueB.Enqueue(sendData);
                send2BMsgCount++;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GetBytesFromB()
        {
            lock (msgQueueB)
            {
                if (msgQueueB.Count == 0)
                {
                    send2BNoChangeCount++;
                    return null;
                }
                send2BNoChangeCount = 0;
                return msgQueueB.Dequeue();
            }
        }
    }
}
