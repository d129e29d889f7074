using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// A interface that should be implemented to provide historical events.
    /// </summary>
    public interface IHistoryReadEventManager
    {
        #region Transaction Methods
        /// <summary>
        /// Begins a HistoryReadEvent transaction.
        /// </summary>
        /// <param name="context">The current request context.</param>
        /// <param name="totalItemCountHint">The total item count hint.</param>
        /// <param name="transactionType">Type of the transaction.</param>
        /// <param name="details">The details.</param>
        /// <param name="callback">The callback to use when the transaction is complete.</param>
        /// <param name="callbackData">The callback data to provide to the callback.</param>
        /// <param name="handle">A handle which references the transaction.</param>
        /// <returns>
        /// BadNothingToDo if the transaction cannot be performed.
        /// </returns>
        StatusCode BeginHistoryReadEventTransaction(
            RequestContext          context,
            uint                    totalItemCountHint,
            TransactionType         transactionType,
            ReadEventDetails        details,
            System.Delegate         callback,
            object                  callbackData,
            out HistoryEventTransactionHandle handle);

        /// <summary>
        /// Finishes a HistoryReadEvent transaction.
        /// </summary>
        /// <param name="transaction">The transaction.</param>
        void FinishHistoryReadEventTransaction(HistoryEventTransactionHandle transaction);
        #endregion

        #region HistoryReadEvent Methods
        /// <summary>
        /// Begins a read event operation.
        /// </summary>
        /// <param name="operationHandle">The operation handle.</param>
        /// <param name="notifierToRead">The notifier to read.</param>
        /// <returns>Good if the operation succeeded.</returns>
        StatusCode BeginHistoryReadEvent(
            HistoryEventOperationHandle     operationHandle,
            HistoryReadValueId              notifierToRead
            );
        #endregion
    }
}
