using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// A interface that must be implemented by an object that manages events for a single notifier. 
    /// </summary>
    public interface IEventManager
    {
        #region TransactionMethods
        /// <summary>
        /// Begins a transaction in the event manager.
        /// </summary>
        /// <param name="context">The current request context.</param>
        /// <param name="totalItemCountHint">A hint for the total number of items in the transaction.</param>
        /// <param name="transactionType">Type of the transaction.</param>
        /// <param name="callback">A callback object to use to report the results.</param>
        /// <param name="callbackData">The callback data.</param>
        /// <param name="handle">The handle to the transaction.</param>
        /// <returns><c>Good</c> if the operation succeeded.</returns>
        StatusCode BeginEventTransaction(
            RequestContext  context,
            uint            totalItemCountHint,
            TransactionType transactionType,
            System.Delegate callback,
            object          callbackData,
            out TransactionHandle handle);

        /// <summary>
        /// Finishes the transaction.
        /// </summary>
        /// <param name="transaction">The transaction.</param>
        void FinishEventTransaction(TransactionHandle transaction);
        #endregion

        #region IMonitoredNodeMethods Members
        /// <summary>
        /// Called before a monitored item is created.
        /// </summary>
        /// <param name="operationHandle">The operation handle.</param>
        /// <param name="settings">The settings.</param>
        /// <param name="monitoredItemId">The monitored item id.</param>
        /// <param name="callback">The callback.</param>
        StatusCode BeginStartEventMonitoring(
            NotifierOperationHandle             operationHandle,
            MonitoredItemCreateRequest          settings,
            uint                                monitoredItemId,
            EventNotificationEventHandler       callback);

        /// <summary>
        /// Called before monitored item is modied.
        /// </summary>
        /// <param name="operationHandle">The operation handle.</param>
        /// <param name="settings">The settings.</param>
        StatusCode BeginModifyEventMonitoring(
            MonitoredItemOperationHandle        operationHandle,
            MonitoredItemModifyRequest          settings);

        /// <summary>
        /// Called before monitored item is deleted.
        /// </summary>
        /// <param name="operationHandle">The operation handle.</param>
        StatusCode BeginStopEventMonitoring(MonitoredItemOperationHandle operationHandle);

        /// <summary>
        /// Called before the monitoring mode of a monitored item is changed.
        /// </summary>
        /// <param name="operationHandle">The operation handle.</param>
        /// <param name="monitoringMode">The monitoring mode.</param>
        /// <param name="parameters">The monitoring parameters.</param>  
        StatusCode BeginSetEventMonitoringMode(
            MonitoredItemOperationHandle        operationHandle,
            MonitoringMode                      monitoringMode,
            MonitoringParameters                parameters);

        /// <summary>
        /// Called after a monitored item has been created.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="notifierId">The notifier id.</param>
        /// <param name="itemHandle">The item handle.</param>
        /// <param name="parameters">The monitoring parameters.</param>
        /// <param name="callback">The callback.</param>
        void EventMonitoringStarted(
            RequestContext                      context,
            NodeId                              notifierId,
            MonitoredItemHandle                 itemHandle,
            MonitoringParameters                parameters,
            EventNotificationEventHandler       callback);

        /// <summary>
        /// Called after a monitored item has been modified.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="notifierId">The notifier id.</param>
        /// <param name="itemHandle">The item handle.</param>
        /// <param name="parameters">The monitoring parameters.</param>
        void EventMonitoringModified(
            RequestContext                      context,
            NodeId                              notifierId,
            MonitoredItemHandle                 itemHandle,
            MonitoringParameters                parameters);

        /// <summary>
        /// Called after a monitored item has been deleted.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="notifierId">The notifier id.</param>
        /// <param name="itemHandle">The item handle.</param>
        void EventMonitoringStopped(
            RequestContext                      context,
            NodeId                              notifierId,
            MonitoredItemHandle                 itemHandle);
        #endregion

        #region Secondary Methods
        /// <summary>
        /// Starts refreshing all the conditions associated with the notifier of the monitored item. Only the conditions that the monitored item is 
        /// subscribed to are affected.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="notifierId">The notifier id.</param>
        /// <param name="itemHandle">The item handle.</param>
        /// <param name="callback">The callback.</param>
        void ConditionRefresh(
            RequestContext                     context,
            NormeTra.UaBase.NodeId    notifierId,
            MonitoredItemHandle                itemHandle,
            EventNotificationEventHandler      callback);
        #endregion
    }
}
