using System.Collections.Generic;
using System.Threading;

namespace LanbeVio
{
    /// <summary>
    /// FIFO of the raw log messages the driver sends to the log viewer server; the message thread of
    /// CBackgroundThreads waits on EventHandle, resets it and empties the queue. Same locking as
    /// CICSDrvThreadMsgQueueRequests.
    /// </summary>
    public class CICSDrvThreadMsgQueueMessages
    {
        /// <summary>
        /// One message from the driver: entries "type;timestamp;text" separated by '|'.
        /// </summary>
        public class COLEServerMessageIndication
        {
            public COLEServerMessageIndication(string rawMessage)
            {
                RawMessage = rawMessage;
            }

            public string RawMessage { get; set; }
        }

        List<COLEServerMessageIndication> queue;
        Mutex mtx;
        EventWaitHandle eventHandle;

        public CICSDrvThreadMsgQueueMessages()
        {
            queue = new List<COLEServerMessageIndication>();
            mtx = new Mutex();
            eventHandle = new EventWaitHandle(false, EventResetMode.ManualReset);
        }

        public int Count { get => queue.Count; }
        public EventWaitHandle EventHandle { get => eventHandle; }

        public void Add(COLEServerMessageIndication ind)
        {
            mtx.WaitOne();
            queue.Add(ind);
            eventHandle.Set();
            mtx.ReleaseMutex();
        }

        /// <summary>
        /// Returns the oldest message, or null when the queue is empty.
        /// </summary>
        public COLEServerMessageIndication Remove()
        {
            COLEServerMessageIndication result = null;
            mtx.WaitOne();
            if (queue.Count > 0)
            {
                result = queue[0];
                queue.RemoveAt(0);
            }
            mtx.ReleaseMutex();
            return result;
        }
    }
}
