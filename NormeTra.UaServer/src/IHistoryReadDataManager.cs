using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// A interface that implmented by to provider historical data. 
    /// </summary>
    public interface IHistoryReadDataManager
    {
        #region Transaction Methods
        /// <summary>
        /// Begins a HistoryReadData transaction.
        /// </summary>
        /// <param name="context">The current request context.</param>
        /// <param name="totalItemCountHint">The total item count hint.</param>
        /// <param name="timestampsToReturn">The timestamps to return.</param>
        /// <param name="transactionType">Type of the transaction.</param>
        /// <param name="details">The details.</param>
        /// <param name="callback">The callback to use when the transaction is complete.</param>
        /// <param name="callbackData">The callback data to provide to the callback.</param>
        /// <param name="handle">A handle which references the operation.</param>
        /// <returns>
        /// BadNothingToDo if the transaction cannot be performed.
        /// </returns>
        StatusCode BeginHistoryReadDataTransaction(
            RequestContext          context,
            uint                    totalItemCountHint,
            TimestampsToReturn      timestampsToReturn,
            TransactionType         transactionType,
            HistoryReadDetails      details,
            System.Delegate         callback,
            object                  callbackData,
            out HistoryDataTransactionHandle handle);

        /// <summary>
        /// Finishes a HistoryReadData transaction.
        /// </summary>
        /// <param name="transaction">The transaction.</param>
        void FinishHistoryReadDataTransaction(HistoryDataTransactionHandle transaction);
        #endregion

        #region HistoryReadData Methods
        /// <summary>
        /// Begins the history read raw data operation.
        /// </summary>
        /// <param name="operationHandle">The operation handle.</param>
        /// <param name="valueToRead">The value to read.</param>
        /// <returns>Good if the operation succeeded.</returns>
        StatusCode BeginHistoryReadRaw(
            HistoryDataOperationHandle  operationHandle,
            HistoryReadValueId          valueToRead
            );

        /// <summary>
        /// Begins the history read processed data operation.
        /// </summary>
        /// <param name="operationHandle">The operation handle.</param>
        /// <param name="valueToRead">The value to read.</param>
        /// <returns>Good if the operation succeeded.</returns>
        StatusCode BeginHistoryReadProcessed(
            HistoryDataOperationHandle  operationHandle,
            HistoryReadValueId          valueToRead
            );

        /// <summary>
        /// Begins the history read at time operation.
        /// </summary>
        /// <param name="operationHandle">The operation handle.</param>
        /// <param name="valueToRead">The value to read.</param>
        /// <returns>Good if the operation succeeded.</returns>
        StatusCode BeginHistoryReadAtTime(
            HistoryDataOperationHandle  operationHandle,
            HistoryReadValueId          valueToRead
            );
        #endregion
    }
}
