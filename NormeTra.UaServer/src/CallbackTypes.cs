// Missing half of NormeTra.UaServer: turns a transaction's completion callback into the delegate type
// its transaction type calls (callers may hand in a method group, which arrives as Action<...>).
using System;

namespace NormeTra.UaServer
{
    internal static class CallbackTypes
    {
        /// <summary>
        /// Returns the callback unchanged when it is null or already a T. Otherwise it builds a new
        /// delegate of type T over the same target object and method. For example, a method group
        /// that arrives as Action&lt;...&gt; is rebound as ReadCompleteEventHandler.
        /// Delegate.CreateDelegate throws an ArgumentException when the method's signature cannot
        /// bind to T.
        /// </summary>
        public static Delegate As<T>(Delegate callback) where T : class
        {
            // A null callback passes through, so a caller may omit it without any conversion being
            // tried.
            if (callback == null || callback is T) return callback;
            return Delegate.CreateDelegate(typeof(T), callback.Target, callback.Method);
        }

        /// <summary>The callback of a data (IIOManager) transaction.</summary>
        public static Delegate ForData(TransactionType type, Delegate callback)
        {
            // Each transaction kind chooses the handler type its transaction invokes. Any kind not
            // listed falls through to the return below, and the delegate comes back unchanged.
            switch (type)
            {
                case TransactionType.Read: return As<ReadCompleteEventHandler>(callback);
                case TransactionType.Write: return As<WriteCompleteEventHandler>(callback);
                // The same TransactionType maps to a different handler here than in ForEvents, so
                // the caller must pick the method that matches the manager kind.
                case TransactionType.CreateMonitoredItems: return As<StartDataMonitoringCompleteEventHandler>(callback);
                case TransactionType.ModifyMonitoredItems: return As<ModifyDataMonitoringCompleteEventHandler>(callback);
                case TransactionType.SetMonitoringMode: return As<SetMonitoringModeCompleteEventHandler>(callback);
                case TransactionType.DeleteMonitoredItems: return As<StopMonitoringCompleteEventHandler>(callback);
            }
            return callback;
        }

        /// <summary>The callback of an event (IEventManager) transaction.</summary>
        public static Delegate ForEvents(TransactionType type, Delegate callback)
        {
            switch (type)
            {
                case TransactionType.CreateMonitoredItems: return As<StartEventMonitoringCompleteEventHandler>(callback);
                case TransactionType.ModifyMonitoredItems: return As<ModifyEventMonitoringCompleteEventHandler>(callback);
                // The mode-change and delete cases use the same handler types as the data
                // transactions in ForData.
                case TransactionType.SetMonitoringMode: return As<SetMonitoringModeCompleteEventHandler>(callback);
                case TransactionType.DeleteMonitoredItems: return As<StopMonitoringCompleteEventHandler>(callback);
            }
            return callback;
        }

        /// <summary>The callback of a history data transaction.</summary>
        public static Delegate ForHistoryData(TransactionType type, Delegate callback)
        {
            switch (type)
            {
                case TransactionType.HistoryReadRaw:
                case TransactionType.HistoryReadProcessed:
                // All three history read kinds share a single handler type.
                case TransactionType.HistoryReadAtTime: return As<HistoryReadDataCompleteEventHandler>(callback);
                case TransactionType.HistoryUpdateData:
                case TransactionType.HistoryUpdateStructured:
                case TransactionType.HistoryDeleteRaw:
                // Updates and deletes of history data all complete through the update handler.
                case TransactionType.HistoryDeleteAtTime: return As<HistoryUpdateDataCompleteEventHandler>(callback);
            }
            // For example, passing TransactionType.Read to this method returns the callback as
            // given.
            return callback;
        }

        /// <summary>The callback of a history event transaction.</summary>
        public static Delegate ForHistoryEvents(TransactionType type, Delegate callback)
        {
            switch (type)
            {
                case TransactionType.HistoryReadEvents: return As<HistoryReadEventCompleteEventHandler>(callback);
                case TransactionType.HistoryUpdateEvents:
                // Event updates and event deletes share a single handler type.
                case TransactionType.HistoryDeleteEvents: return As<HistoryUpdateEventCompleteEventHandler>(callback);
            }
            return callback;
        }
    }
}
