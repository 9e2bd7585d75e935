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

        /// <summary>
        /// Clears messages for one direction only; the other queue is left as it is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ClearFromA()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ClearFromB()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SendBytes2A(byte[] sendData)
        {
        }

        /// <summary>
        /// Not virtual, unlike the send and clear methods, so a subclass cannot override reading.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GetBytesFromA()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SendBytes2B(byte[] sendData)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GetBytesFromB()
        {
            return null;
        }
    }
}
