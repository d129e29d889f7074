using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// A interface that must be implemented by an object that manages events for a single notifier. 
    /// </summary>
    public interface IEventManagerEx : IEventManager
    {
        #region Notifier Methods
        /// <summary>
        /// Adds the manager as the manager for a particular notifier.
        /// </summary>
        void AddNotifier(NormeTra.UaBase.NodeId notifierId, IEventManager manager);

        /// <summary>
        /// Removes the manager as the manager for a particular notifier.
        /// </summary>
        void RemoveNotifier(NormeTra.UaBase.NodeId notifierId, IEventManager manager);
        #endregion

        #region Event Methods

        /// <summary>
        /// Reports an event associated with a notifier.
        /// </summary>
        /// <param name="notifierId">The notifier id.</param>
        /// <param name="e">The event to report.</param>
        void ReportEvent(
            NodeId          notifierId,
            GenericEvent    e);
        #endregion
    }
}
