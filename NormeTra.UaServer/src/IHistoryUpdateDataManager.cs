using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// A interface that can be implemented to enable updating of historical data. 
    /// </summary>
    public interface IHistoryUpdateDataManager
    {
        #region Transaction Methods
        /// <summary>
        /// Begins a HistoryUpdateData transaction.
        /// </summary>
        /// <param name="context">The current request context.</param>
        /// <param name="totalItemCountHint">The total item count hint.</param>
        /// <param name="transactionType">Type of the transaction.</param>
        /// <param name="callback">The callback to use when the transaction is complete.</param>
        /// <param name="callbackData">The callback data to provide to the callback.</param>
        /// <param name="handle">A handle which references the transaction.</param>
        /// <returns>
        /// BadNothingToDo if the transaction cannot be performed.
        /// </returns>
        StatusCode BeginHistoryUpdateDataTransaction(
            RequestContext          context,
            uint                    totalItemCountHint,
            TransactionType         transactionType,
            System.Delegate         callback,
            object                  callbackData,
            out HistoryDataTransactionHandle handle);

        /// <summary>
        /// Finishes a HistoryUpdateData transaction.
        /// </summary>
        /// <param name="transaction">The transaction.</param>
        void FinishHistoryUpdateDataTransaction(HistoryDataTransactionHandle transaction);
        #endregion

        #region HistoryUpdateData Methods
        /// <summary>
        /// Begins the history replace data operation.
        /// </summary>
        /// <param name="operationHandle">The operation handle.</param>
        /// <param name="details">The details.</param>
        /// <returns>Good if the operation succeeded.</returns>
        StatusCode BeginHistoryUpdateData(
            HistoryDataOperationHandle  operationHandle,
            UpdateDataDetails           details
            );

        /// <summary>
        /// Begins the history update structure data.
        /// </summary>
        /// <param name="operationHandle">The operationHandle.</param>
        /// <param name="details">The details.</param>   
        /// <returns>Good if the operation succeeded.</returns>
        StatusCode BeginHistoryUpdateStructureData(
            HistoryDataOperationHandle  operationHandle,
            UpdateStructureDataDetails  details
            );

        /// <summary>
        /// Begins the history remove raw data operation.
        /// </summary>
        /// <param name="operationHandle">The operation handle.</param>
        /// <param name="details">The details.</param>
        /// <returns>Good if the operation succeeded.</returns>
        StatusCode BeginHistoryDeleteRaw(
            HistoryDataOperationHandle  operationHandle,
            DeleteRawModifiedDetails    details
            );

        /// <summary>
        /// Begins the history delete at time.
        /// </summary>
        /// <param name="operationHandle">The operation handle.</param>
        /// <param name="details">The details.</param>
        /// <returns>Good if the operation succeeded.</returns>
        StatusCode BeginHistoryDeleteAtTime(
            HistoryDataOperationHandle  operationHandle,
            DeleteAtTimeDetails details
            );
        #endregion
    }
}
