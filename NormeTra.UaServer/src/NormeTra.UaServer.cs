using System;
using System.Collections.Generic;
using System.Text;
using NormeTra.UaBase;
using NormeTra.UaServer.Opc.Ua;


#region MonitoredItemOperationHandle Class

namespace NormeTra.UaServer
{
    /// <summary>
    /// A handle that identifies an monitored item.
    /// </summary>
    public class MonitoredItemOperationHandle : OperationHandle
    {
        #region Constructors

        /// <summary>
        /// Initializes the handle.
        /// </summary>
        public MonitoredItemOperationHandle(MonitoredItemHandle itemHandle)
        {
            // The item handle can only be set here. Every property below reads through it and
            // tolerates it being null.
            ItemHandle = itemHandle;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// The monitored item handle.
        /// </summary>
        public MonitoredItemHandle ItemHandle { get; private set; }

        /// <summary>
        /// The type of monitored item.
        /// </summary>
        public MonitoredItemType ItemType
        {
            get
            {
                // Without an item handle, the item type falls back to Data instead of failing.
                if (ItemHandle != null)
                {
                    return ItemHandle.ItemType;
                }

                return MonitoredItemType.Data;
            }
        }

        /// <summary>
        /// The identifier for the monitored item assigned by the server.
        /// </summary>
        public uint MonitoredItemId
        {
            get
            {
                // Without an item handle the id reads as 0, so a zero id cannot be told apart from
                // a missing handle.
                if (ItemHandle == null)
                {
                    return 0;
                }

                return ItemHandle.MonitoredItemId;
            }
        }

        /// <summary>
        /// The id of the attribute or event notifier to monitor.
        /// </summary>
        public NodeId NodeId
        {
            get
            {
                // Each accessor in this class returns null when there is no item handle, instead
                // of throwing.
                if (ItemHandle == null)
                {
                    return null;
                }

                return ItemHandle.NodeId;
            }
        }

        /// <summary>
        /// Gets the node attribute handle.
        /// </summary>
        /// <value>Gets the node attribute handle.</value>
        public NodeAttributeHandle NodeHandle
        {
            get
            {
                if (ItemHandle == null)
                {
                    return null;
                }

                return ItemHandle.NodeHandle;
            }
        }

        /// <summary>
        /// Gets the io manager.
        /// </summary>
        /// <value>Gets the io manager.</value>
        public IIOManager IOManager
        {
            get
            {
                if (ItemHandle == null)
                {
                    return null;
                }

                return ItemHandle.IOManager;
            }
        }

        /// <summary>
        /// Gets the notifier handle.
        /// </summary>
        /// <value>Gets the notifier handle.</value>
        public NotifierHandle NotifierHandle
        {
            get
            {
                if (ItemHandle == null)
                {
                    return null;
                }

                return ItemHandle.NotifierHandle;
            }
        }

        /// <summary>
        /// Gets the event manager responsible for events transmitted by the event notifier.
        /// </summary>
        /// <value>The event manager responsible for events transmitted by the event notifier.</value>
        public IEventManager EventManager
        {
            get
            {
                // The event manager comes from the item handle. It is null when there is no handle
                // or when the handle has no event manager.
                if (ItemHandle != null)
                {
                    return ItemHandle.EventManager;
                }

                return null;
            }
        }
        #endregion
    }
}
#endregion

#region NodeAttributeHandle Class

namespace NormeTra.UaServer
{
    /// <summary>
    /// A handle that identifies a node attribute.
    /// </summary>
    public class NodeAttributeHandle : HandleBase
    {
        #region Constructors

        /// <summary>
        /// Initializes the handle.
        /// </summary>
        public NodeAttributeHandle(
            IIOManager ioManager,
            INodeManager nodeManager,
            IUserAccessManager userAccessManager,
            NodeId nodeId,
            uint attributeId) : base(nodeId, nodeManager, userAccessManager)
        {
            // The node id, node manager and user access manager are stored by the base class. This
            // class keeps only the IO manager and the attribute id.
            IOManager = ioManager;
            AttributeId = attributeId;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the io manager.
        /// </summary>
        /// <value>Gets the io manager.</value>
        public IIOManager IOManager { get; private set; }
        
        /// <summary>
        /// The id for the attribute to be referenced.
        /// </summary>
        public uint AttributeId { get; private set; }

        /// <summary>
        /// The handle for the browse operation associated with the node attribute.
        /// </summary>
        public BrowseHandle BrowseHandle { get; set; }
        #endregion
    }
}
#endregion

#region NodeAttributeOperationHandle Class

namespace NormeTra.UaServer
{
    /// <summary>
    /// A handle that identifies a node attribute.
    /// </summary>
    public class NodeAttributeOperationHandle : OperationHandle
    {
        #region Constructors

        /// <summary>
        /// Initializes the handle.
        /// </summary>
        public NodeAttributeOperationHandle(NodeAttributeHandle nodeHandle)
        {
            // The node handle can only be set here. The accessors below return null, or 0 for
            // AttributeId, when it is null.
            NodeHandle = nodeHandle;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// The node attribute handle.
        /// </summary>
        public NodeAttributeHandle NodeHandle { get; private set; }

        /// <summary>
        /// Gets the io manager.
        /// </summary>
        /// <value>Gets the io manager.</value>
        public IIOManager IOManager
        {
            get
            {
                if (NodeHandle == null)
                {
                    return null;
                }

                return NodeHandle.IOManager;
            }
        }

        /// <summary>
        /// Gets the node manager.
        /// </summary>
        /// <value>Gets the node manager.</value>
        public INodeManager NodeManager
        {
            get
            {
                if (NodeHandle == null)
                {
                    return null;
                }

                return NodeHandle.NodeManager;
            }
        }

        /// <summary>
        /// The id of the node associated with the node attribute.
        /// </summary>
        public NodeId NodeId
        {
            get
            {
                if (NodeHandle == null)
                {
                    return null;
                }

                return NodeHandle.NodeId;
            }
        }

        /// <summary>
        /// The id of the attribute.
        /// </summary>
        public uint AttributeId
        {
            get
            {
                // AttributeId is 0 when there is no node handle, so 0 cannot be told apart from a
                // missing handle.
                if (NodeHandle == null)
                {
                    return 0;
                }

                return NodeHandle.AttributeId;
            }
        }
        #endregion
    }
}
#endregion

#region NotifierHandle Class

namespace NormeTra.UaServer
{
    /// <summary>
    /// A handle that identifies an event notifier.
    /// </summary>
    public class NotifierHandle : HandleBase
    {
        #region Constructors

        /// <summary>
        /// Initializes the handle.
        /// </summary>
        public NotifierHandle(IEventManager manager, INodeManager nodeManager, IUserAccessManager userAccessManager, NodeId nodeId) : base(nodeId, nodeManager, userAccessManager)
        {
            // The notifier handle has no attribute id. It identifies the node together with the
            // event manager responsible for it.
            EventManager = manager;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the IEventManager responsible for the event notifier.
        /// </summary>
        /// <value>The IEventManager responsible for the event notifier.</value>
        public IEventManager EventManager { get; private set; }
        #endregion
    }
}
#endregion

#region NotifierOperationHandle Class

namespace NormeTra.UaServer
{
    /// <summary>
    /// A handle that identifies an operation on an event notifier.
    /// </summary>
    public class NotifierOperationHandle : OperationHandle
    {
        #region Constructors

        /// <summary>
        /// Initializes the handle.
        /// </summary>
        public NotifierOperationHandle(NotifierHandle notifierHandle)
        {
            // The notifier handle can only be set here.
            NotifierHandle = notifierHandle;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// The notifier handle.
        /// </summary>
        public NotifierHandle NotifierHandle { get; private set; }

        /// <summary>
        /// Gets the IEventManager responsible for the event notifier.
        /// </summary>
        /// <value>The IEventManager responsible for the event notifier.</value>
        public IEventManager EventManager
        {
            get
            {
                // Both accessors return null when no notifier handle was given.
                if (NotifierHandle == null)
                {
                    return null;
                }

                return NotifierHandle.EventManager;
            }
        }

        /// <summary>
        /// Gets the NodeId of the event notifier.
        /// </summary>
        /// <value>The NodeId of the event notifier.</value>
        public NodeId NodeId
        {
            get
            {
                if (NotifierHandle == null)
                {
                    return null;
                }

                return NotifierHandle.NodeId;
            }
        }
        #endregion
    }
}
#endregion

#region OperationHandle Class

namespace NormeTra.UaServer
{
    /// <summary>
    /// A handle that identifies an operation.
    /// </summary>
    public class OperationHandle: IFormattable
    {
        #region Public Properties

        /// <summary>
        /// The transaction that the operation is part of.
        /// </summary>
        public TransactionHandle Transaction { get; set; }

        /// <summary>
        /// The index of the node to process.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// User data assocated with the operation.
        /// </summary>
        public object UserData { get; set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns a string representation of the operation.
        /// </summary>
        /// <returns>A string representation of the operation.</returns>
        public override string ToString()
        {
            // ToString with no arguments uses the formatted overload, so subclasses only need to
            // override that overload to change both outputs.
            return ToString(null, null);
        }

        /// <summary>
        /// Returns a string representation of the operation.
        /// </summary>
        /// <returns>A string representation of the operation.</returns>
        public virtual string ToString(string format, IFormatProvider formatProvider)
        {
            // The format and format provider are ignored. An operation at Index 3 of type
            // NotifierOperationHandle renders as "[3][NotifierOperationHandle]".
            StringBuilder buffer = new StringBuilder();
            buffer.Append("[");
            buffer.Append(Index);
            buffer.Append("]");
            buffer.Append("[");
            // The runtime type name is used, so a subclass shows its own name without having to
            // override this method.
            buffer.Append(GetType().Name);
            buffer.Append("]");
            return buffer.ToString();
        }
        #endregion
    }
}
#endregion

#region QueryHandle Class

namespace NormeTra.UaServer
{
    /// <summary>
    /// A handle that identifies a query operation.
    /// </summary>
    public class QueryHandle : HandleBase
    {
        #region Constructors

        /// <summary>
        /// Initializes the handle.
        /// </summary>
        public QueryHandle(
            IQueryManager queryManager,
            INodeManager nodeManager,
            IUserAccessManager userAccessManager) : base(null, nodeManager, userAccessManager)
        {
            // The base handle is built with a null node id, because a query is not bound to a
            // single node.
            QueryManager = queryManager;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// The manager responsible for the query operation.
        /// </summary>
        public IQueryManager QueryManager { get; private set; }

        /// <summary>
        /// The handle for the view associated with the node to browse.
        /// </summary>
        public ViewHandle ViewHandle { get; private set; }
        #endregion
    }
}
#endregion

#region TransactionHandle Class

namespace NormeTra.UaServer
{
    /// <summary>
    /// A handle that identifies the transaction that a request is part of.
    /// </summary>
    public class TransactionHandle
    {
        #region Private Data Members        
        private Dictionary<string, object> m_parameters;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes the handle with a context and a callback.
        /// </summary>
        public TransactionHandle(RequestContext context, TransactionType transactionType, Delegate callback, object callbackData)
        {
            // The context, type, callback and callback data can only be set here. They stay fixed
            // for the life of the transaction, while ExpectedItemCount can still be changed
            // afterwards.
            Context = context;
            TransactionType = transactionType;
            Callback = callback;
            CallbackData = callbackData;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// The context for the request that started the transaction.
        /// </summary>
        public RequestContext Context { get; private set; }

        /// <summary>
        /// The type of transaction.
        /// </summary>
        public TransactionType TransactionType { get; private set; }

        /// <summary>
        /// The callback to invoke when the transaction completes.
        /// </summary>
        public Delegate Callback { get; private set; }

        /// <summary>
        /// The data to pass to the callback.
        /// </summary>
        public object CallbackData { get; private set; }

        /// <summary>
        /// Set to true after all processing is done.
        /// </summary>
        public bool Done { get; private set; }

        /// <summary>
        /// The number of items in the transaction.
        /// </summary>
        public uint ExpectedItemCount { get; set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Adds an object to a list that can be retreived during final processing of the transaction.
        /// </summary>
        public void Add<T>(T parameter)
        {
            // The dictionary is created on the first Add, so transactions that never add
            // parameters never allocate it. GetList has to allow for it still being null.
            if (m_parameters == null)
            {
                m_parameters = new Dictionary<string,object>();
            }

            // Parameters are grouped by the compile-time type argument, not by the runtime type of
            // the value. Add<object>(x) and Add<string>(x) therefore go into two different lists,
            // and GetList<T> only finds entries added with exactly the same T.
            string key = typeof(T).FullName;

            object values = null;

            // Each key is stored only once, and always holds a List<T> for the T that made the
            // key. That is why the cast in the else branch cannot fail for values added through
            // this method.
            if (!m_parameters.TryGetValue(key, out values))
            {
                // The expected item count only presizes the list; it does not limit how many
                // entries can be added. The value is cast to int, so it must stay at or below
                // int.MaxValue, because a larger uint turns negative and the List constructor
                // rejects a negative capacity. A count of 0 is fine and just gives an empty list
                // that grows as needed.
                List<T> list = new List<T>((int)ExpectedItemCount);
                list.Add(parameter);
                m_parameters[key] = list;
            }
            else
            {
                ((List<T>)values).Add(parameter);
            }
        }
        
        /// <summary>
        /// Retrieves a list of a specific type that was added during processing of the tranaction.
        /// </summary>
        public List<T> GetList<T>()
        {
            // If nothing was ever added, or nothing was added under this exact type argument, the
            // result is null rather than an empty list. Callers must check for null before
            // iterating.
            if (m_parameters != null)
            {
                string key = typeof(T).FullName;

                object values = null;

                if (m_parameters.TryGetValue(key, out values))
                {
                    // The stored list itself is returned, not a copy. Changes made by the caller
                    // are seen by later GetList calls, and entries from later Add calls appear in
                    // a list the caller already holds.
                    return (List<T>)values;
                }
            }

            return null;
        }
        #endregion        
    }
}
#endregion

#region ViewHandle Class

namespace NormeTra.UaServer
{
    /// <summary>
    /// A handle that identifies the view to use when browsing the address space.
    /// </summary>
    public class ViewHandle
    {
        #region Constructors

        /// <summary>
        /// Initializes the handle.
        /// </summary>
        public ViewHandle(IViewManager manager, ViewDescription view)
        {
            // The view manager and view description can only be set here.
            ViewManager = manager;
            View = view;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the ViewManager responsible for the view.
        /// </summary>
        /// <value>Gets the ViewManager responsible for the view.</value>
        public IViewManager ViewManager { get; private set; }
        
        /// <summary>
        /// Description of the view to browse.
        /// </summary>
        public ViewDescription View { get; private set; }
        #endregion
    }
}
#endregion

#region HistoryContinuationPoint Class

namespace NormeTra.UaServer
{
    /// <summary>
    /// A continuation point for a historical read operation.
    /// </summary>
    public class HistoryContinuationPoint : IDisposable
    {
        #region Constructors

        /// <summary>
        /// Initializes the continuation point.
        /// </summary>
        public HistoryContinuationPoint()
        {
            // Each continuation point gets a new Guid and a UTC creation time. Both have public
            // setters and can be replaced afterwards.
            Id = Guid.NewGuid();
            // UTC is used so that ages can be compared regardless of the server's local time zone.
            Timestamp = DateTime.UtcNow;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Cleans up the object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // The finalizer call is suppressed because all cleanup happens in Dispose(bool).
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Cleans up the object.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // UserData is disposed only on an explicit Dispose call, never from finalization.
            if (disposing)
            {
                // UserData that does not implement IDisposable, or that is null, is left alone.
                IDisposable disposable = UserData as IDisposable;

                if (disposable != null)
                {
                    // Disposing the continuation point also disposes its UserData. UserData must
                    // not be used after that, and calling Dispose a second time disposes it again.
                    disposable.Dispose();
                }
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// The unique identifier assigned to the continuation point.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// The time the continuation point was created.
        /// </summary>
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// User state data associated with the continuation point.
        /// </summary>
        public object UserData { get; set; }
        #endregion
    }
}
#endregion

#region EventMonitoringResult Class

namespace NormeTra.UaServer
{
    /// <summary>
    /// Used to report the results of creating an event monitored item.
    /// </summary>
    public class EventMonitoringResult
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the status code.
        /// </summary>
        /// <value>The status code.</value>
        public StatusCode StatusCode { get; set; }

        /// <summary>
        /// Gets or sets the client handle.
        /// </summary>
        /// <value>The client handle.</value>
        public uint ClientHandle { get; set; }

        /// <summary>
        /// Gets or sets the revised queue size.
        /// </summary>
        /// <value>The revised queue size.</value>
        public uint RevisedQueueSize { get; set; }

        /// <summary>
        /// Gets or sets the discard oldest.
        /// </summary>
        /// <value>The discard oldest.</value>
        public bool DiscardOldest { get; set; }

        /// <summary>
        /// Gets or sets the revised sampling interval.
        /// </summary>
        /// <value>The revised sampling interval.</value>
        public double RevisedSamplingInterval { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the SDK must filter notify events before passing to the application.
        /// </summary>
        /// <value><c>true</c> if the SDK must filter notify events; otherwise, <c>false</c>.</value>
        public bool SdkMustApplyFilter { get; set; }

        /// <summary>
        /// Gets or sets the filter.
        /// </summary>
        /// <value>The filter.</value>
        public EventFilter Filter { get; set; }

        /// <summary>
        /// Gets or sets the filter result.
        /// </summary>
        /// <value>The filter result.</value>
        public EventFilterResult FilterResult { get; set; }
        #endregion
    }
}
#endregion

#region DataMonitoringResult Class

namespace NormeTra.UaServer
{
    /// <summary>
    /// Stores information used to create a data monitored item.
    /// </summary>
    public class DataMonitoringResult
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the status code.
        /// </summary>
        /// <value>The status code.</value>
        public StatusCode StatusCode { get; set; }

        /// <summary>
        /// Gets or sets the client handle.
        /// </summary>
        /// <value>The client handle.</value>
        public uint ClientHandle { get; set; }

        /// <summary>
        /// Gets or sets the size of the revised queue.
        /// </summary>
        /// <value>The size of the revised queue.</value>
        public uint RevisedQueueSize { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the discard oldest.
        /// </summary>
        /// <value><c>true</c> if [discard oldest]; otherwise, <c>false</c>.</value>
        public bool DiscardOldest { get; set; }

        /// <summary>
        /// Gets or sets the revised sampling interval.
        /// </summary>
        /// <value>The revised sampling interval.</value>
        public double RevisedSamplingInterval { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the SDK must filter value updates before passing to the application.
        /// </summary>
        /// <value><c>true</c> if the SDK must filter value updates; otherwise, <c>false</c>.</value>
        public bool SdkMustApplyFilter { get; set; }

        /// <summary>
        /// Gets or sets the filter.
        /// </summary>
        /// <value>The filter.</value>
        public MonitoringFilter Filter { get; set; }

        /// <summary>
        /// Gets or sets the filter data.
        /// </summary>
        /// <value>The filter data.</value>
        public object FilterData { get; set; }

        /// <summary>
        /// Gets or sets the filter result.
        /// </summary>
        /// <value>The filter result.</value>
        public MonitoringFilterResult FilterResult { get; set; }
        #endregion
    }
}
#endregion

#region BaseObjectModel Class

namespace NormeTra.UaServer
{
    #region BaseObjectModel Class
    /// <summary>
    /// A base class for all object models.
    /// </summary>
    [UaTypeDefinition(NodeId = (uint)ObjectTypes.BaseObjectType, NamespaceUri = Namespaces.OpcUa)]
    public class BaseObjectModel : ModelControllerBase
    {
        #region Public Members
        /// <summary>
        /// Initializes with default values.
        /// </summary>
        public BaseObjectModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes from a template.
        /// </summary>
        public BaseObjectModel(BaseObjectModel template)
        {    
        }            
        #endregion
    }
    #endregion
}
#endregion

#region AggregateConfigurationModel Class

namespace NormeTra.UaServer
{
    #region AggregateConfigurationModel Class
    /// <summary>
    /// Configuration parameters for interpolated data.
    /// </summary>
    [UaTypeDefinition(NodeId = (uint)ObjectTypes.AggregateConfigurationType, NamespaceUri = Namespaces.OpcUa)]
    public class AggregateConfigurationModel : BaseObjectModel
    {
        #region Public Members
        /// <summary>
        /// Initializes with default values.
        /// </summary>
        public AggregateConfigurationModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes from a template.
        /// </summary>
        public AggregateConfigurationModel(AggregateConfigurationModel template) : base(template)
        {
            // Without a template, all four settings keep their default values of zero and false.
            if (template != null)
            {
                // The percentages are bytes, so they hold whole numbers from 0 to 255. Nothing
                // here checks that they fall within 0 to 100.
                this.PercentDataBad = template.PercentDataBad;
                this.PercentDataGood = template.PercentDataGood;
                // The flags are value types and are copied directly from the template.
                this.TreatUncertainAsBad = template.TreatUncertainAsBad;
                this.UseSlopedExtrapolation = template.UseSlopedExtrapolation;
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Defines if a quality is bad based on the percentDataBad parameter.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)]
        public byte PercentDataBad { get; set; }

        /// <summary>
        /// Defines if a quality is good based on the percentDataGood parameter.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)]
        public byte PercentDataGood { get; set; }

        /// <summary>
        /// Treat Uncertain as Bad is used if percentDataBadvalue results into an Uncertain quality.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)]
        public bool TreatUncertainAsBad { get; set; }

        /// <summary>
        /// Use Sloped Extrapolation defines if last known value is extended or if a projected value is calculated.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)]
        public bool UseSlopedExtrapolation { get; set; }
        #endregion
    }
    #endregion
}
#endregion

#region AggregateFunctionModel Class

namespace NormeTra.UaServer
{
    #region AggregateFunctionModel Class
    /// <summary>
    /// Used to configure aggregates for a historical data item in the Historian node.
    /// </summary>
    [UaTypeDefinition(NodeId = (uint)ObjectTypes.AggregateFunctionType, NamespaceUri = Namespaces.OpcUa)]
    public class AggregateFunctionModel : BaseObjectModel
    {
        #region Public Members
        /// <summary>
        /// Initializes with default values.
        /// </summary>
        public AggregateFunctionModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes from a template.
        /// </summary>
        public AggregateFunctionModel(AggregateFunctionModel template) : base(template)
        {
        }
        #endregion
    }
    #endregion
}
#endregion

#region AlarmMetricsModel Class

namespace NormeTra.UaServer
{
    #region AlarmMetricsModel Class
    /// <summary>
    /// Persists certain metrics of the alarm manager.
    /// </summary>
    [UaTypeDefinition(NodeId = (uint)ObjectTypes.AlarmMetricsType, NamespaceUri = Namespaces.OpcUa)]
    public class AlarmMetricsModel : BaseObjectModel, NormeTra.UaServer.IMethodDispatcher
    {
        #region Public Members
        /// <summary>
        /// Initializes with default values.
        /// </summary>
        public AlarmMetricsModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes from a template.
        /// </summary>
        public AlarmMetricsModel(AlarmMetricsModel template) : base(template)
        {
            if (template == null)
            {
                // Without a template, the three rate variables are still created, so these
                // properties are never null right after construction. The scalar counters keep
                // their default values of zero and DateTime.MinValue.
                this.AverageAlarmRate = new AlarmRateVariableModel();
                this.CurrentAlarmRate = new AlarmRateVariableModel();
                this.MaximumAlarmRate = new AlarmRateVariableModel();
            }
            else
            {
                this.AlarmCount = template.AlarmCount;
                // The rate variables are rebuilt from the template's instances instead of sharing
                // them. Changes to this model's rates therefore do not touch the template.
                this.AverageAlarmRate = new AlarmRateVariableModel(template.AverageAlarmRate);
                this.CurrentAlarmRate = new AlarmRateVariableModel(template.CurrentAlarmRate);
                this.MaximumActiveState = template.MaximumActiveState;
                this.MaximumAlarmRate = new AlarmRateVariableModel(template.MaximumAlarmRate);
                this.MaximumReAlarmCount = template.MaximumReAlarmCount;
                this.MaximumUnAck = template.MaximumUnAck;
                this.StartTime = template.StartTime;
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Defines the count of alarms.
        /// <para>Access: Read</para>
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)]
        public uint AlarmCount { get; set; }

        /// <summary>
        /// Provides the average alarm rate up to now. Any change of state will be recognized, even if the state time is short.
        ///             The duration of states where no alarm occurs will be included.
        /// <para>Access: Read</para>
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)]
        public AlarmRateVariableModel AverageAlarmRate { get; set; }

        /// <summary>
        /// Provides the rate of alarms over a predefined period. Any change of state will be recognized, even if the state time is short.
        ///             The duration of states where no alarm occurs will be included.
        /// <para>Access: Read</para>
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)]
        public AlarmRateVariableModel CurrentAlarmRate { get; set; }

        /// <summary>
        /// Persists the maximum value that occurred of the number of alarms that are in an active state at the same time during the
        ///             current life time of the alarm management system.
        /// <para>Access: Read</para>
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)]
        public double MaximumActiveState { get; set; }

        /// <summary>
        /// Provides the maximum value of all instances of currentAlarmRate and averageAlarmRate that were calculated during the current
        ///             life time.
        /// <para>Access: Read</para>
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)]
        public AlarmRateVariableModel MaximumAlarmRate { get; set; }

        /// <summary>
        /// Provides the maximum value of any AlarmCondition::ReAlarmCount that occurred during the current lifetime of the AlarmAndEvent
        ///             service.
        /// <para>Access: Read</para>
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)]
        public uint MaximumReAlarmCount { get; set; }

        /// <summary>
        /// Persists the maximum value that occurred of the number of alarms that are in an active and unacknowledged state at the same
        ///             time during the current life time of the alarm management system.
        /// <para>Access: Read</para>
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)]
        public double MaximumUnAck { get; set; }

        /// <summary>
        /// Provides the start time since statistics were kept.
        /// <para>Access: Read</para>
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)]
        public DateTime StartTime { get; set; }
        
        /// <summary>
        /// The method dispatcher for the node.
        /// </summary>
        /// <value>The method dispatcher for the node.</value>
        public IAlarmMetricsMethods AlarmMetricsMethods { get; set; }
        #endregion

        #region IMethodDispatcher Members
        /// <summary>
        /// Returns a method dispatcher for the node.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="objectId">The object id.</param>
        /// <param name="methodId">The method id.</param>
        public virtual CallMethodEventHandler GetMethodDispatcher(RequestContext context, NodeId objectId, NodeId methodId)
        {
            // The same DispatchMethod handler is returned for every object and method id. Choosing
            // which method to run happens later, inside DispatchMethod.
            return new CallMethodEventHandler(DispatchMethod);
        }

        /// <summary>
        /// Called when a method is dispatched.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="methodHandle">The method handle.</param>
        /// <param name="inputArguments">The input arguments.</param>
        /// <param name="inputArgumentResults">The input argument results.</param>
        /// <param name="outputArguments">The output arguments.</param>
        public virtual StatusCode DispatchMethod(
            RequestContext context,
            MethodHandle methodHandle,
            IList<Variant> inputArguments,
            List<StatusCode> inputArgumentResults,
            List<Variant> outputArguments)
        {
            // check that user has access to execute method.
            IAlarmMetricsMethods dispatcher = AlarmMetricsMethods;
            
            if (dispatcher == null)
            {
                // When no dispatcher has been assigned, a subclass that implements
                // IAlarmMetricsMethods itself serves as the dispatcher. An explicitly assigned
                // AlarmMetricsMethods takes precedence over that.
                dispatcher = this as IAlarmMetricsMethods;
            }
            
            if (dispatcher == null)
            {
                // With neither an assigned nor an inherited implementation there is nothing that
                // can run the method, and the call is reported as access denied rather than as an
                // unknown method.
                return StatusCodes.BadUserAccessDenied;
            }
            
            // call reset.
            if (methodHandle.MethodDeclarationId.Equals((new ExpandedNodeId((uint)MethodTypes.AlarmMetricsType_Reset, Namespaces.OpcUa)).ToNodeId(context.NamespaceUris)))
            {
                // The model itself is passed to Reset, so an external dispatcher can reset the
                // counters and rates held on this instance.
                StatusCode error = dispatcher.Reset(context, this);
                return error;
            }

            // method was not found.
            return StatusCodes.BadMethodInvalid;
        }
        #endregion
    }
    #endregion
}
#endregion

#region AliasNameModel Class

namespace NormeTra.UaServer
{
    #region AliasNameModel Class
    /// <summary>
    /// Provides the ability to define an alias name to be used for a source parameter instead of the BrowseName.
    /// </summary>
    [UaTypeDefinition(NodeId = (uint)ObjectTypes.AliasNameType, NamespaceUri = Namespaces.OpcUa)]
    public class AliasNameModel : BaseObjectModel
    {
        #region Public Members
        /// <summary>
        /// Initializes with default values.
        /// </summary>
        public AliasNameModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes from a template.
        /// </summary>
        public AliasNameModel(AliasNameModel template) : base(template)
        {
        }
        #endregion
    }
    #endregion
}
#endregion

#region AuthorizationServiceConfigurationModel Class

namespace NormeTra.UaServer
{
    #region AuthorizationServiceConfigurationModel Class
    /// <summary>
    /// The type used to store configuration information for a service that issues authorization tokens.
    /// </summary>
    [UaTypeDefinition(NodeId = (uint)ObjectTypes.AuthorizationServiceConfigurationType, NamespaceUri = Namespaces.OpcUa)]
    public class AuthorizationServiceConfigurationModel : BaseObjectModel
    {
        #region Public Members
        /// <summary>
        /// Initializes with default values.
        /// </summary>
        public AuthorizationServiceConfigurationModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes from a template.
        /// </summary>
        public AuthorizationServiceConfigurationModel(AuthorizationServiceConfigurationModel template) : base(template)
        {
            if (template != null)
            {
                // Non-null strings and the certificate bytes are cloned and null stays null. For
                // the byte array this gives this model its own buffer, so changes to the
                // template's array do not show up here.
                this.IssuerEndpointUrl = template.IssuerEndpointUrl == null ? null : template.IssuerEndpointUrl.Clone() as string;
                this.ServiceCertificate = template.ServiceCertificate == null ? null : template.ServiceCertificate.Clone() as byte[];
                this.ServiceUri = template.ServiceUri == null ? null : template.ServiceUri.Clone() as string;
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// The URL for a discovery endpoint for the Issuer.
        /// <para>Access: Read/Write</para>
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)]
        public string IssuerEndpointUrl { get; set; }

        /// <summary>
        /// A certificate that server supports for the service.
        /// <para>Access: Read/Write</para>
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)]
        public byte[] ServiceCertificate { get; set; }

        /// <summary>
        /// The URI for the service.
        /// <para>Access: Read/Write</para>
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)]
        public string ServiceUri { get; set; }
        #endregion
    }
    #endregion
}
#endregion

#region ConditionClassModel Class

namespace NormeTra.UaServer
{
    #region BaseConditionClassModel Class
    /// <summary>
    /// Type of a base condition class.
    /// </summary>
    [UaTypeDefinition(NodeId = (uint)ObjectTypes.BaseConditionClassType, NamespaceUri = Namespaces.OpcUa)]
    public class BaseConditionClassModel : BaseObjectModel
    {
        #region Public Members
        /// <summary>
        /// Initializes with default values.
        /// </summary>
        public BaseConditionClassModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes from a template.
        /// </summary>
        public BaseConditionClassModel(BaseConditionClassModel template) : base(template)
        {
        }
        #endregion
    }
    #endregion

    #region HighlyManagedAlarmConditionClassModel Class
    /// <summary>
    /// ConditionClassType indicating that a condition is a highlyManaged alarm condition.
    /// </summary>
    [UaTypeDefinition(NodeId = (uint)ObjectTypes.HighlyManagedAlarmConditionClassType, NamespaceUri = Namespaces.OpcUa)]
    public class HighlyManagedAlarmConditionClassModel : BaseConditionClassModel
    {
        #region Public Members
        /// <summary>
        /// Initializes with default values.
        /// </summary>
        public HighlyManagedAlarmConditionClassModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes from a template.
        /// </summary>
        public HighlyManagedAlarmConditionClassModel(HighlyManagedAlarmConditionClassModel template) : base(template)
        {
        }
        #endregion
    }
    #endregion

    #region MaintenanceConditionClassModel Class
    /// <summary>
    /// Type of a maintenance condition class.
    /// </summary>
    [UaTypeDefinition(NodeId = (uint)ObjectTypes.MaintenanceConditionClassType, NamespaceUri = Namespaces.OpcUa)]
    public class MaintenanceConditionClassModel : BaseConditionClassModel
    {
        #region Public Members
        /// <summary>
        /// Initializes with default values.
        /// </summary>
        public MaintenanceConditionClassModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes from a template.
        /// </summary>
        public MaintenanceConditionClassModel(MaintenanceConditionClassModel template) : base(template)
        {
        }
        #endregion
    }
    #endregion

    #region ProcessConditionClassModel Class
    /// <summary>
    /// Type of a process condition class.
    /// </summary>
    [UaTypeDefinition(NodeId = (uint)ObjectTypes.ProcessConditionClassType, NamespaceUri = Namespaces.OpcUa)]
    public class ProcessConditionClassModel : BaseConditionClassModel
    {
        #region Public Members
        /// <summary>
        /// Initializes with default values.
        /// </summary>
        public ProcessConditionClassModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes from a template.
        /// </summary>
        public ProcessConditionClassModel(ProcessConditionClassModel template) : base(template)
        {
        }
        #endregion
    }
    #endregion

    #region SafetyConditionClassModel Class
    /// <summary>
    /// ConditionClassType indicating that a condition is a safety condition.
    /// </summary>
    [UaTypeDefinition(NodeId = (uint)ObjectTypes.SafetyConditionClassType, NamespaceUri = Namespaces.OpcUa)]
    public class SafetyConditionClassModel : BaseConditionClassModel
    {
        #region Public Members
        /// <summary>
        /// Initializes with default values.
        /// </summary>
        public SafetyConditionClassModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes from a template.
        /// </summary>
        public SafetyConditionClassModel(SafetyConditionClassModel template) : base(template)
        {
        }
        #endregion
    }
    #endregion

    #region StatisticalConditionClassModel Class
    /// <summary>
    /// ConditionClassType indicating that a condition is a Statistical condition.
    /// </summary>
    [UaTypeDefinition(NodeId = (uint)ObjectTypes.StatisticalConditionClassType, NamespaceUri = Namespaces.OpcUa)]
    public class StatisticalConditionClassModel : BaseConditionClassModel
    {
        #region Public Members
        /// <summary>
        /// Initializes with default values.
        /// </summary>
        public StatisticalConditionClassModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes from a template.
        /// </summary>
        public StatisticalConditionClassModel(StatisticalConditionClassModel template) : base(template)
        {
        }
        #endregion
    }
    #endregion

    #region SystemConditionClassModel Class
    /// <summary>
    /// Type of a system condition class.
    /// </summary>
    [UaTypeDefinition(NodeId = (uint)ObjectTypes.SystemConditionClassType, NamespaceUri = Namespaces.OpcUa)]
    public class SystemConditionClassModel : BaseConditionClassModel
    {
        #region Public Members
        /// <summary>
        /// Initializes with default values.
        /// </summary>
        public SystemConditionClassModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes from a template.
        /// </summary>
        public SystemConditionClassModel(SystemConditionClassModel template) : base(template)
        {
        }
        #endregion
    }
    #endregion

    #region TestingConditionSubClassModel Class
    /// <summary>
    /// ConditionClassType indicating that a condition is a Testing condition.
    /// </summary>
    [UaTypeDefinition(NodeId = (uint)ObjectTypes.TestingConditionSubClassType, NamespaceUri = Namespaces.OpcUa)]
    public class TestingConditionSubClassModel : BaseConditionClassModel
    {
        #region Public Members
        /// <summary>
        /// Initializes with default values.
        /// </summary>
        public TestingConditionSubClassModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes from a template.
        /// </summary>
        public TestingConditionSubClassModel(TestingConditionSubClassModel template) : base(template)
        {
        }
        #endregion
    }
    #endregion

    #region TrainingConditionClassModel Class
    /// <summary>
    /// ConditionClassType indicating that a condition is a training condition.
    /// </summary>
    [UaTypeDefinition(NodeId = (uint)ObjectTypes.TrainingConditionClassType, NamespaceUri = Namespaces.OpcUa)]
    public class TrainingConditionClassModel : BaseConditionClassModel
    {
        #region Public Members
        /// <summary>
        /// Initializes with default values.
        /// </summary>
        public TrainingConditionClassModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes from a template.
        /// </summary>
        public TrainingConditionClassModel(TrainingConditionClassModel template) : base(template)
        {
        }
        #endregion
    }
    #endregion
}
#endregion

#region BaseInterfaceModel Class

namespace NormeTra.UaServer
{
    #region BaseInterfaceModel Class
    /// <summary>
    /// The base interface for all interface types.
    /// </summary>
    [UaTypeDefinition(NodeId = (uint)ObjectTypes.BaseInterfaceType, NamespaceUri = Namespaces.OpcUa)]
    public class BaseInterfaceModel : BaseObjectModel
    {
        #region Public Members
        /// <summary>
        /// Initializes with default values.
        /// </summary>
        public BaseInterfaceModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes from a template.
        /// </summary>
        public BaseInterfaceModel(BaseInterfaceModel template) : base(template)
        {
        }
        #endregion
    }
    #endregion

    #region IOrderedObjectModel Class
    /// <summary>
    /// The base interface for all types that may be ordered.
    /// </summary>
    [UaTypeDefinition(NodeId = (uint)ObjectTypes.IOrderedObjectType, NamespaceUri = Namespaces.OpcUa)]
    public class IOrderedObjectModel : BaseInterfaceModel
    {
        #region Public Members
        /// <summary>
        /// Initializes with default values.
        /// </summary>
        public IOrderedObjectModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes from a template.
        /// </summary>
        public IOrderedObjectModel(IOrderedObjectModel template) : base(template)
        {
            if (template != null)
            {
                // NumberInList is typed as object, so only the reference is copied. A mutable
                // value would be shared with the template.
                this.NumberInList = template.NumberInList;
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// The position of the object in the list.
        /// <para>Access: Read</para>
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)]
        public object NumberInList { get; set; }
        #endregion
    }
    #endregion
}
#endregion

#region CertificateModel Class

namespace NormeTra.UaServer
{
    #region CertificateModel Class
    /// <summary>
    /// A certificate used to identify a node.
    /// </summary>
    [UaTypeDefinition(NodeId = (uint)ObjectTypes.CertificateType, NamespaceUri = Namespaces.OpcUa)]
    public class CertificateModel : BaseObjectModel
    {
        #region Public Members
        /// <summary>
        /// Initializes with default values.
        /// </summary>
        public CertificateModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes from a template.
        /// </summary>
        public CertificateModel(CertificateModel template) : base(template)
        {
        }
        #endregion
    }
    #endregion

    #region ApplicationCertificateModel Class
    /// <summary>
    /// A certificate for UA applications.
    /// </summary>
    [UaTypeDefinition(NodeId = (uint)ObjectTypes.ApplicationCertificateType, NamespaceUri = Namespaces.OpcUa)]
    public class ApplicationCertificateModel : CertificateModel
    {
        #region Public Members
        /// <summary>
        /// Initializes with default values.
        /// </summary>
        public ApplicationCertificateModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes from a template.
        /// </summary>
        public ApplicationCertificateModel(ApplicationCertificateModel template) : base(template)
        {
        }
        #endregion
    }
    #endregion

    #region RsaMinApplicationCertificateModel Class
    /// <summary>
    /// A X509v3 certificate used to identify a UA application using RSA with a minimum key length of 2048 with SHA-1 or higher.
    /// </summary>
    [UaTypeDefinition(NodeId = (uint)ObjectTypes.RsaMinApplicationCertificateType, NamespaceUri = Namespaces.OpcUa)]
    public class RsaMinApplicationCertificateModel : ApplicationCertificateModel
    {
        #region Public Members
        /// <summary>
        /// Initializes with default values.
        /// </summary>
        public RsaMinApplicationCertificateModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes from a template.
        /// </summary>
        public RsaMinApplicationCertificateModel(RsaMinApplicationCertificateModel template) : base(template)
        {
        }
        #endregion
    }
    #endregion

    #region RsaSha256ApplicationCertificateModel Class
    /// <summary>
    /// A X509v3 certificate used to identify a UA application using RSA with a minimum key length of 3072 with SHA-256 or higher.
    /// </summary>
    [UaTypeDefinition(NodeId = (uint)ObjectTypes.RsaSha256ApplicationCertificateType, NamespaceUri = Namespaces.OpcUa)]
    public class RsaSha256ApplicationCertificateModel : ApplicationCertificateModel
    {
        #region Public Members
        /// <summary>
        /// Initializes with default values.
        /// </summary>
        public RsaSha256ApplicationCertificateModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes from a template.
        /// </summary>
        public RsaSha256ApplicationCertificateModel(RsaSha256ApplicationCertificateModel template) : base(template)
        {
        }
        #endregion
    }
    #endregion

    #region HttpsCertificateModel Class
    /// <summary>
    /// A certificate used to identify a HTTPS server.
    /// </summary>
    [UaTypeDefinition(NodeId = (uint)ObjectTypes.HttpsCertificateType, NamespaceUri = Namespaces.OpcUa)]
    public class HttpsCertificateModel : CertificateModel
    {
        #region Public Members
        /// <summary>
        /// Initializes with default values.
        /// </summary>
        public HttpsCertificateModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes from a template.
        /// </summary>
        public HttpsCertificateModel(HttpsCertificateModel template) : base(template)
        {
        }
        #endregion
    }
    #endregion

    #region UserCredentialCertificateModel Class
    /// <summary>
    /// A certificate used to identify a user.
    /// </summary>
    [UaTypeDefinition(NodeId = (uint)ObjectTypes.UserCredentialCertificateType, NamespaceUri = Namespaces.OpcUa)]
    public class UserCredentialCertificateModel : CertificateModel
    {
        #region Public Members
        /// <summary>
        /// Initializes with default values.
        /// </summary>
        public UserCredentialCertificateModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes from a template.
        /// </summary>
        public UserCredentialCertificateModel(UserCredentialCertificateModel template) : base(template)
        {
        }
        #endregion
    }
    #endregion
}
#endregion

#region ConnectionTransportModel Class

namespace NormeTra.UaServer
{
    #region ConnectionTransportModel Class
    /// <summary>
    /// An abstract base type for a structure that describes the transport parameters for a UA connection.
    /// </summary>
    [UaTypeDefinition(NodeId = (uint)ObjectTypes.ConnectionTransportType, NamespaceUri = Namespaces.OpcUa)]
    public class ConnectionTransportModel : BaseObjectModel
    {
        #region Public Members
        /// <summary>
        /// Initializes with default values.
        /// </summary>
        public ConnectionTransportModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes from a template.
        /// </summary>
        public ConnectionTransportModel(ConnectionTransportModel template) : base(template)
        {
        }
        #endregion
    }
    #endregion

    #region BrokerConnectionTransportModel Class
    /// <summary>
    /// A structure that describes the transport parameters for a UA connection to a broker.
    /// </summary>
    [UaTypeDefinition(NodeId = (uint)ObjectTypes.BrokerConnectionTransportType, NamespaceUri = Namespaces.OpcUa)]
    public class BrokerConnectionTransportModel : ConnectionTransportModel
    {
        #region Public Members
        /// <summary>
        /// Initializes with default values.
        /// </summary>
        public BrokerConnectionTransportModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes from a template.
        /// </summary>
        public BrokerConnectionTransportModel(BrokerConnectionTransportModel template) : base(template)
        {
            if (template != null)
            {
                // Nulls in the template are kept as null, and other values are taken through
                // Clone.
                this.AuthenticationProfileUri = template.AuthenticationProfileUri == null ? null : template.AuthenticationProfileUri.Clone() as string;
                this.ResourceUri = template.ResourceUri == null ? null : template.ResourceUri.Clone() as string;
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// The URI of the authentication profile used with the broker.
        /// <para>Access: Read/Write</para>
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)]
        public string AuthenticationProfileUri { get; set; }

        /// <summary>
        /// The URI of resource that can be requested from the broker.
        /// <para>Access: Read/Write</para>
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)]
        public string ResourceUri { get; set; }
        #endregion
    }
    #endregion

    #region DatagramConnectionTransportModel Class
    /// <summary>
    /// A structure that describes the transport parameters for a UA connection using a datagram protocol.
    /// </summary>
    [UaTypeDefinition(NodeId = (uint)ObjectTypes.DatagramConnectionTransportType, NamespaceUri = Namespaces.OpcUa)]
    public class DatagramConnectionTransportModel : ConnectionTransportModel
    {
        #region Public Members
        /// <summary>
        /// Initializes with default values.
        /// </summary>
        public DatagramConnectionTransportModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes from a template.
        /// </summary>
        public DatagramConnectionTransportModel(DatagramConnectionTransportModel template) : base(template)
        {
            if (template == null)
            {
                // DiscoveryAddress is always set to a fresh model, with or without a template, so
                // the instance does not share its address object with the template.
                this.DiscoveryAddress = new NetworkAddressModel();
            }
            else
            {
                this.DiscoveryAddress = new NetworkAddressModel(template.DiscoveryAddress);
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// A multicast address used to where discovery requests are sent and received.
        /// <para>Access: Read/Write</para>
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)]
        public NetworkAddressModel DiscoveryAddress { get; set; }
        #endregion
    }
    #endregion
}
#endregion

#region DataSetReaderMessageModel Class

namespace NormeTra.UaServer
{
    #region DataSetReaderMessageModel Class
    /// <summary>
    /// The base type for a DataSetReaderMessage.
    /// </summary>
    [UaTypeDefinition(NodeId = (uint)ObjectTypes.DataSetReaderMessageType, NamespaceUri = Namespaces.OpcUa)]
    public class DataSetReaderMessageModel : BaseObjectModel
    {
        #region Public Members
        /// <summary>
        /// Initializes with default values.
        /// </summary>
        public DataSetReaderMessageModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes from a template.
        /// </summary>
        public DataSetReaderMessageModel(DataSetReaderMessageModel template) : base(template)
        {
        }
        #endregion
    }
    #endregion

    #region JsonDataSetReaderMessageModel Class
    /// <summary>
    /// A DataSetReaderMessage for JSON.
    /// </summary>
    [UaTypeDefinition(NodeId = (uint)ObjectTypes.JsonDataSetReaderMessageType, NamespaceUri = Namespaces.OpcUa)]
    public class JsonDataSetReaderMessageModel : DataSetReaderMessageModel
    {
        #region Public Members
        /// <summary>
        /// Initializes with default values.
        /// </summary>
        public JsonDataSetReaderMessageModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes from a template.
        /// </summary>
        public JsonDataSetReaderMessageModel(JsonDataSetReaderMessageModel template) : base(template)
        {
            if (template != null)
            {
                // Both masks are plain uints and are copied by value.
                this.DataSetMessageContentMask = template.DataSetMessageContentMask;
                this.NetworkMessageContentMask = template.NetworkMessageContentMask;
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// The content mask used to decode DataSetMessage data.
        /// <para>Access: Read</para>
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)]
        public uint DataSetMessageContentMask { get; set; }

        /// <summary>
        /// The content mask used to decode NetworkMessage data.
        /// <para>Access: Read</para>
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)]
        public uint NetworkMessageContentMask { get; set; }
        #endregion
    }
    #endregion

    #region UadpDataSetReaderMessageModel Class
    /// <summary>
    /// A DataSetReaderMessage for UADP.
    /// </summary>
    [UaTypeDefinition(NodeId = (uint)ObjectTypes.UadpDataSetReaderMessageType, NamespaceUri = Namespaces.OpcUa)]
    public class UadpDataSetReaderMessageModel : DataSetReaderMessageModel
    {
        #region Public Members
        /// <summary>
        /// Initializes with default values.
        /// </summary>
        public UadpDataSetReaderMessageModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes from a template.
        /// </summary>
        public UadpDataSetReaderMessageModel(UadpDataSetReaderMessageModel template) : base(template)
        {
            if (template != null)
            {
                // All of these fields are value types, so plain assignment gives this instance
                // independent copies.
                this.DataSetClassId = template.DataSetClassId;
                this.DataSetMessageContentMask = template.DataSetMessageContentMask;
                this.DataSetOffset = template.DataSetOffset;
                this.GroupVersion = template.GroupVersion;
                this.NetworkMessageContentMask = template.NetworkMessageContentMask;
                this.NetworkMessageNumber = template.NetworkMessageNumber;
                this.ProcessingOffset = template.ProcessingOffset;
                this.PublishingInterval = template.PublishingInterval;
                this.ReceiveOffset = template.ReceiveOffset;
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// The ID of the DataSetClass
        /// <para>Access: Read</para>
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)]
        public Uuid DataSetClassId { get; set; }

        /// <summary>
        /// The content mask used to decode DataSetMessage data.
        /// <para>Access: Read</para>
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)]
        public uint DataSetMessageContentMask { get; set; }

        /// <summary>
        /// The index of the first DataSetMessage in the payload.
        /// <para>Access: Read</para>
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)]
        public ushort DataSetOffset { get; set; }

        /// <summary>
        /// The version number for the NetworkMessage.
        /// <para>Access: Read</para>
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)]
        public uint GroupVersion { get; set; }

        /// <summary>
        /// The content mask used to decode NetworkMessage data.
        /// <para>Access: Read</para>
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)]
        public uint NetworkMessageContentMask { get; set; }

        /// <summary>
        /// The sequence number for the NetworkMessage.
        /// <para>Access: Read</para>
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)]
        public ushort NetworkMessageNumber { get; set; }

        /// <summary>
        /// The time relative to the UTC Base time that a DataSetMessages is processed by the DataSetReader.
        /// <para>Access: Read</para>
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)]
        public double ProcessingOffset { get; set; }

        /// <summary>
        /// The expected data exchange rate for the Publisher (in milliseconds).
        /// <para>Access: Read</para>
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)]
        public double PublishingInterval { get; set; }

        /// <summary>
        /// The amount of Queue space that should be awaiting subscriber in order for a Publisher to request wider DataSet-messages.
        /// <para>Access: Read</para>
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)]
        public double ReceiveOffset { get; set; }
        #endregion
    }
    #endregion
}
#endregion
