// Missing half of NormeTra.UaServer: the type, aggregate and resource managers, the browse and query
// continuation points, the instantiated-type description, the internal client's monitored item
// descriptions and the standard aggregate calculator.
using System;
using System.Collections.Generic;
using System.Linq;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>Answers questions about the type hierarchy (HasSubtype references).</summary>
    public class TypeManager : ITypeTree
    {
        /// <summary>
        /// The server is used for two things: reaching the root node manager that finds a type's
        /// node, and the namespace table that turns an expanded id into a NodeId.
        /// </summary>
        private readonly ServerManager m_server;

        public TypeManager(ServerManager server) { m_server = server; }

        /// <summary>True when subTypeId is superTypeId or one of its subtypes.</summary>
        public bool IsTypeOf(NodeId subTypeId, NodeId superTypeId)
        {
            // A null id on either side gives false, even when both are null.
            if (NodeId.IsNull(subTypeId) || NodeId.IsNull(superTypeId)) return false;
            NodeId current = subTypeId;
            // The walk is capped at 64 steps, so a cyclic supertype chain cannot loop forever; a
            // hierarchy deeper than 64 levels also answers false.
            for (int depth = 0; depth < 64 && !NodeId.IsNull(current); depth++)
            {
                if (current == superTypeId) return true;
                // GetSuperType returns null at the top of the hierarchy, and that ends the loop.
                current = GetSuperType(current);
            }
            return false;
        }

        /// <summary>The supertype of a type (null at the top).</summary>
        public NodeId GetSuperType(NodeId typeId)
        {
            // Only a node manager that is a BaseNodeManager can answer. Any other kind, or an
            // unknown namespace index, leaves node null, and null is returned.
            BaseNodeManager manager = m_server.RootNodeManager?.FindNodeManager(typeId.NamespaceIndex) as BaseNodeManager;
            Node node = manager?.FindInMemoryNode(typeId);
            // A TypeNode's own SuperTypeId takes precedence over the reference lookup.
            if (node is TypeNode type && !NodeId.IsNull(type.SuperTypeId)) return type.SuperTypeId;
            // Otherwise the supertype is the target of an inverse HasSubtype reference. It is
            // converted with the server's namespace table, because the reference may point into
            // another namespace.
            ExpandedNodeId target = node?.FindTarget(ReferenceTypeIds.HasSubtype, true);
            return target == null ? null : NodeId.ToNodeId(target, m_server.NamespaceUris);
        }
    }

    /// <summary>Keeps the factories of the aggregates the server supports.</summary>
    public class AggregateManager : IDisposable
    {
        private readonly ServerManager m_server;
        /// <summary>
        /// Aggregate NodeId maps to the factory that builds its calculator. Every access locks this
        /// dictionary, because factories can be registered while calculators are being created.
        /// </summary>
        private readonly Dictionary<NodeId, AggregatorFactory> m_factories = new Dictionary<NodeId, AggregatorFactory>();

        public AggregateManager(ServerManager server) { m_server = server; }

        public void RegisterFactory(NodeId aggregateId, AggregatorFactory factory)
        {
            // Registering an id a second time replaces the earlier factory.
            lock (m_factories) m_factories[aggregateId] = factory;
        }

        public bool IsSupported(NodeId aggregateId)
        {
            // A null aggregate id is never supported.
            lock (m_factories) return !NodeId.IsNull(aggregateId) && m_factories.ContainsKey(aggregateId);
        }

        public IAggregateCalculator CreateCalculator(NodeId aggregateId, DateTime startTime, DateTime endTime, double processingInterval, bool stepped, AggregateConfiguration configuration)
        {
            AggregatorFactory factory;
            // Only the lookup runs under the lock. An unregistered id returns null instead of a
            // calculator, and the factory runs after the lock is released.
            lock (m_factories) if (!m_factories.TryGetValue(aggregateId, out factory)) return null;
            return factory(aggregateId, startTime, endTime, processingInterval, stepped, configuration);
        }

        public void Dispose() { }
    }

    /// <summary>Holds translated texts of status codes and localized texts.</summary>
    public class ResourceManager : IDisposable
    {
        private readonly ApplicationInstanceBase m_application;
        /// <summary>
        /// Key maps to locale maps to text. Locales are compared case-insensitively ("EN-us" finds
        /// "en-US"); keys are case-sensitive.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, string>> m_texts = new Dictionary<string, Dictionary<string, string>>();

        public ResourceManager(ApplicationInstanceBase application) { m_application = application; }

        /// <summary>Adds the text of a status code in a locale.</summary>
        public void Add(uint statusCode, string locale, string text) => Add(new StatusCode(statusCode).ToString(), locale, text);

        public void Add(string key, string locale, string text)
        {
            lock (m_texts)
            {
                // The locale dictionary for a key is created on the first text added for that key.
                if (!m_texts.TryGetValue(key, out Dictionary<string, string> byLocale)) m_texts[key] = byLocale = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                // A null locale is stored under the empty string. Adding the same key and locale
                // again overwrites the text.
                byLocale[locale ?? String.Empty] = text;
            }
        }

        /// <summary>
        /// Locales are tried in the caller's order and the first hit wins, with "en-US" as the last
        /// resort. For example, preferred {"de-DE","fr"} with texts in fr and en-US gives fr. A
        /// null key or list, or no match, gives null and a null locale.
        /// </summary>
        private string Find(IList<string> preferredLocales, string key, out string locale)
        {
            locale = null;
            lock (m_texts)
            {
                if (key == null || !m_texts.TryGetValue(key, out Dictionary<string, string> byLocale)) return null;
                foreach (string preferred in preferredLocales ?? new string[0])
                {
                    if (preferred != null && byLocale.TryGetValue(preferred, out string text)) { locale = preferred; return text; }
                }
                if (byLocale.TryGetValue("en-US", out string fallback)) { locale = "en-US"; return fallback; }
                return null;
            }
        }

        /// <summary>A status code with the text of its code in the best locale.</summary>
        public StatusCode Translate(IList<string> preferredLocales, StatusCode status)
        {
            // A status that already has a localized text in its diagnostics is returned unchanged.
            if (status.Diagnostics?.LocalizedText != null) return status;
            // The low 16 bits are cleared before the code is turned into a key, so a status with
            // extra bits set there uses the same key as its base code.
            string text = Find(preferredLocales, new StatusCode(status.Code & 0xFFFF0000).ToString(), out string locale);
            if (text == null) return status;
            Diagnostics d = status.Diagnostics;
            // The result keeps the original code. A missing symbolic id falls back to the code's
            // text, missing additional info falls back to status.Message, and a missing inner
            // status becomes StatusCode(0).
            return new StatusCode(status.Code, d?.SymbolicId ?? new StatusCode(status.Code).ToString(), d?.NamespaceUri, new LocalizedText(locale, text), d?.AdditionalInfo ?? status.Message, d != null ? d.InnerStatus : new StatusCode(0));
        }

        /// <summary>A localized text in the best locale (the text itself when no translation is known).</summary>
        public LocalizedText Translate(IList<string> preferredLocales, LocalizedText text)
        {
            if (text == null) return null;
            // The lookup key is the text itself. When no translation exists the original instance
            // is returned, not a copy.
            string translated = Find(preferredLocales, text.Text, out string locale);
            return translated == null ? text : new LocalizedText(locale, translated);
        }

        public void Dispose() { }
    }

    /// <summary>The state of a browse that returned more references than the client allowed.</summary>
    public class ContinuationPoint : IDisposable
    {
        /// <summary>
        /// Each point gets a fresh random Guid, including the new points made by
        /// CheckMaxReferences.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();
        public INodeManager NodeManager { get; set; }
        public BrowseHandle NodeToBrowse { get; set; }
        public ViewHandle ViewToBrowse { get; set; }
        public BrowseDescription Settings { get; set; }
        public QualifiedName TargetName { get; set; }
        /// <summary>
        /// Zero means no limit (see CheckMaxReferences).
        /// </summary>
        public uint MaxReferencesPerNode { get; set; }
        /// <summary>
        /// This is how many references the result list held before this node's references were
        /// added, so the limit counts only this node's share.
        /// </summary>
        public uint StartingReferenceCount { get; set; }
        public List<ReferenceNode> UnprocessedReferences { get; set; }
        public bool Disposed { get; private set; }

        /// <summary>True when the reference matches the browse direction and reference type.</summary>
        public bool IsReferenceSelected(RequestContext context, NodeId referenceTypeId, bool isInverse)
        {
            // Settings is read into a local once, so every check below uses the same description.
            BrowseDescription settings = Settings;
            if (settings != null)
            {
                // A Forward browse drops inverse references and an Inverse browse drops forward
                // ones. Any other direction lets both through.
                if (settings.BrowseDirection == BrowseDirection.Forward && isInverse) return false;
                if (settings.BrowseDirection == BrowseDirection.Inverse && !isInverse) return false;
                // A null reference type accepts every type. Otherwise a reference passes on an
                // exact match, or as a subtype only if IncludeSubtypes is set and the request
                // context has a server whose TypeManager can check it. Without a context or
                // server, subtypes are rejected.
                if (!NodeId.IsNull(settings.ReferenceTypeId) && settings.ReferenceTypeId != referenceTypeId)
                {
                    if (!settings.IncludeSubtypes || context?.Server == null || !context.Server.TypeManager.IsTypeOf(referenceTypeId, settings.ReferenceTypeId)) return false;
                }
            }
            // The view is consulted only when it has a view manager and a non-null ViewId, and its
            // answer decides the result on its own.
            if (ViewToBrowse != null && ViewToBrowse.ViewManager != null && !NodeId.IsNull(ViewToBrowse.View?.ViewId))
            {
                return ViewToBrowse.ViewManager.IsReferenceInView(context, ViewToBrowse, NodeToBrowse, referenceTypeId, isInverse, null);
            }
            return true;
        }

        /// <summary>A new continuation point when the list has reached the limit; null otherwise.</summary>
        public T CheckMaxReferences<T>(List<ReferenceDescription> references) where T : ContinuationPoint, new()
        {
            // Count minus StartingReferenceCount is computed as long, so a list shorter than the
            // start count gives a negative number and no overflow. For example, start 10 and limit
            // 5: 14 references gives null, 15 gives a new point.
            if (MaxReferencesPerNode == 0 || references.Count - StartingReferenceCount < MaxReferencesPerNode) return null;
            // The new point copies the browse context but not StartingReferenceCount or
            // UnprocessedReferences, so it starts at 0 with no saved references.
            return new T
            {
                NodeManager = NodeManager, NodeToBrowse = NodeToBrowse, ViewToBrowse = ViewToBrowse, Settings = Settings, TargetName = TargetName,
                MaxReferencesPerNode = MaxReferencesPerNode
            };
        }

        /// <summary>
        /// Dispose only sets the flag and drops the saved references; the handles stay referenced.
        /// </summary>
        public void Dispose() { Disposed = true; UnprocessedReferences = null; }
    }

    /// <summary>The state of a query that returned more data sets than the client allowed.</summary>
    public class QueryContinuationPoint : IDisposable
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public ViewHandle ViewToQuery { get; set; }
        public QueryHandle QueryHandle { get; set; }
        /// <summary>
        /// The query manager is read through QueryHandle on each access, so it is null while no
        /// handle is set.
        /// </summary>
        public IQueryManager QueryManager => QueryHandle?.QueryManager;
        public NodeTypeDescriptionCollection NodeTypes { get; set; }
        public ContentFilter Filter { get; set; }
        public uint MaxDataSetsToReturn { get; set; }
        public uint MaxReferencesToReturn { get; set; }
        public object State { get; set; }
        /// <summary>
        /// Dispose clears only State; the filter, node types and handles are kept.
        /// </summary>
        public void Dispose() { State = null; }
    }

    /// <summary>The instance declarations of a type and its supertypes, keyed by relative browse path.</summary>
    public class FullyInstantiatedType
    {
        public class InstanceDeclaration
        {
            public Node Node { get; set; }
            public string BrowsePath { get; set; }
        }

        public class Reference
        {
            public string SourcePath { get; set; }
            public string TargetPath { get; set; }
            public NodeId ReferenceTypeId { get; set; }
            public bool IsInverse { get; set; }
            public ExpandedNodeId TargetId { get; set; }
        }

        public Node TypeDefinition { get; set; }
        /// <summary>
        /// The key is the relative browse path, and keys are sorted ordinally, so paths with a
        /// common prefix sort next to each other.
        /// </summary>
        public SortedDictionary<string, InstanceDeclaration> Hierarchy { get; } = new SortedDictionary<string, InstanceDeclaration>(StringComparer.Ordinal);
        /// <summary>
        /// Each reference names both ends by browse path, keeping it in terms of the hierarchy's
        /// keys rather than node ids.
        /// </summary>
        public List<Reference> References { get; } = new List<Reference>();
    }

    /// <summary>Called with a data change of an internal client item.</summary>
    public delegate void InternalClientDataChangeEventHandler(RequestContext context, MonitoredItemHandle itemHandle, MonitoredItemNotification notification, object callbackData);

    /// <summary>Called with an event of an internal client item.</summary>
    public delegate void InternalClientEventEventHandler(RequestContext context, MonitoredItemHandle itemHandle, EventFieldList e, object callbackData);

    /// <summary>An internal data item that gets every sample.</summary>
    public class InternalClientFastDataMonitoredItem
    {
        public NodeId NodeId { get; set; }
        /// <summary>
        /// If no attribute is set, the Value attribute is monitored.
        /// </summary>
        public uint AttributeId { get; set; } = Attributes.Value;
        public DataChangeEventHandler Callback { get; set; }
    }

    /// <summary>An internal data item with sampling, queue and filter.</summary>
    public class InternalClientFullDataMonitoredItem
    {
        public NodeId NodeId { get; set; }
        public uint AttributeId { get; set; } = Attributes.Value;
        public string IndexRange { get; set; }
        public double SamplingInterval { get; set; }
        /// <summary>
        /// By default the queue keeps one value and drops the oldest when full.
        /// </summary>
        public uint QueueSize { get; set; } = 1;
        public bool DiscardOldest { get; set; } = true;
        public MonitoringFilter Filter { get; set; }
        public InternalClientDataChangeEventHandler Callback { get; set; }
        public object CallbackData { get; set; }
    }

    /// <summary>An internal event item that gets every event.</summary>
    public class InternalClientFastEventMonitoredItem
    {
        public NodeId NodeId { get; set; }
        public SimpleAttributeOperandCollection SelectClause { get; set; }
        /// <summary>
        /// Unlike the full data item, this QueueSize defaults to 0.
        /// </summary>
        public uint QueueSize { get; set; }
        public bool DiscardOldest { get; set; } = true;
        public EventNotificationEventHandler Callback { get; set; }
    }

    /// <summary>An internal event item with queue and filter.</summary>
    public class InternalClientFullEventMonitoredItem
    {
        public NodeId NodeId { get; set; }
        public EventFilter Filter { get; set; }
        public uint QueueSize { get; set; }
        public bool DiscardOldest { get; set; } = true;
        public InternalClientEventEventHandler Callback { get; set; }
        public object CallbackData { get; set; }
    }

    /// <summary>An item an ExternalDataSource samples.</summary>
    public class ExternalDataSourceMonitoredItem
    {
        /// <summary>
        /// The item handle ties the sampled item to its node handle and IOManager.
        /// </summary>
        public MonitoredItemHandle ItemHandle { get; set; }
        public DataChangeEventHandler Callback { get; set; }
        public MonitoringMode MonitoringMode { get; set; }
        public double SamplingInterval { get; set; }
        public string IndexRange { get; set; }
        public QualifiedName DataEncoding { get; set; }
    }

    /// <summary>Creates the calculators of the standard aggregates.</summary>
    public static class Aggregators
    {
        /// <summary>
        /// The parameter list matches the call AggregateManager makes on a factory, and every
        /// aggregate id gets the same AggregateCalculator.
        /// </summary>
        public static IAggregateCalculator CreateStandardCalculator(NodeId aggregateId, DateTime startTime, DateTime endTime, double processingInterval, bool stepped, AggregateConfiguration configuration)
            => new AggregateCalculator(aggregateId, startTime, endTime, processingInterval, stepped, configuration);
    }

    /// <summary>
    /// Calculates simple aggregates (Count, Minimum, Maximum, Average, Total, Start, End, Delta, Range)
    /// over the raw values of each processing interval; other aggregates report BadAggregateNotSupported.
    /// </summary>
    public class AggregateCalculator : IAggregateCalculator
    {
        private readonly DateTime m_startTime;
        private readonly DateTime m_endTime;
        private readonly double m_interval;
        /// <summary>
        /// This is the start of the interval currently collecting values. It advances by m_interval
        /// each time an interval is closed.
        /// </summary>
        private DateTime m_intervalStart;
        /// <summary>
        /// These are the raw values of the open interval; the queue below holds finished results
        /// waiting to be fetched.
        /// </summary>
        private readonly List<DataValue> m_values = new List<DataValue>();
        private readonly Queue<DataValue> m_processed = new Queue<DataValue>();

        public AggregateCalculator(NodeId aggregateId, DateTime startTime, DateTime endTime, double processingInterval, bool stepped, AggregateConfiguration configuration)
        {
            AggregateId = aggregateId;
            m_startTime = startTime;
            m_endTime = endTime;
            // An interval of zero or less makes the whole range one interval. For example, a 60 s
            // range with interval 0 gives one 60000 ms interval.
            m_interval = processingInterval > 0 ? processingInterval : Math.Abs((endTime - startTime).TotalMilliseconds);
            m_intervalStart = startTime;
        }

        public NodeId AggregateId { get; private set; }

        /// <summary>
        /// Every interval that ends at or before the value's source timestamp is closed first,
        /// empty ones included. With start 0, a 10 s interval and a value at 25 s, [0,10) and
        /// [10,20) are closed and the value goes into [20,30). Only Good values inside [start, end)
        /// are kept, and the result tells whether any processed value is waiting.
        /// </summary>
        public bool QueueRawValue(DataValue value)
        {
            while (value.SourceTimestamp >= m_intervalStart.AddMilliseconds(m_interval) && m_intervalStart < m_endTime) CloseInterval();
            if (value.SourceTimestamp >= m_startTime && value.SourceTimestamp < m_endTime && StatusCode.IsGood(value.StatusCode)) m_values.Add(value);
            return m_processed.Count > 0;
        }

        public DataValue GetProcessedValue(bool returnPartial)
        {
            // With returnPartial set, the open interval is closed early if nothing is queued, but
            // never once the end time has been reached. null means there is nothing to return.
            if (m_processed.Count == 0 && returnPartial && m_intervalStart < m_endTime) CloseInterval();
            return m_processed.Count > 0 ? m_processed.Dequeue() : null;
        }

        public bool HasEndTimePassed(DateTime currentTime) => currentTime >= m_endTime;

        /// <summary>
        /// The result is stamped with the interval's start time, and the next interval begins empty
        /// right after it.
        /// </summary>
        private void CloseInterval()
        {
            m_processed.Enqueue(Calculate(m_intervalStart, m_values));
            m_values.Clear();
            m_intervalStart = m_intervalStart.AddMilliseconds(m_interval);
        }

        private DataValue Calculate(DateTime time, List<DataValue> values)
        {
            // Strings are excluded, while other IConvertible values such as integers or booleans
            // (true counts as 1) are turned into doubles.
            List<double> numbers = values.Where(v => v.Value is IConvertible && !(v.Value is string)).Select(v => Convert.ToDouble(v.Value)).ToList();
            object result = null;
            NodeId id = AggregateId;
            // Count counts all kept values, numeric or not, and gives 0 for an empty interval
            // instead of BadNoData. Every other aggregate needs at least one number, and an
            // unknown id returns BadNoData before it can reach BadAggregateNotSupported. For
            // values 3, 7, 5: Min 3, Max 7, Average 5, Total 15, Start 3, End 5, Delta 2, Range 4.
            // Start and End follow arrival order.
            if (id == ObjectIds.AggregateFunction_Count) result = values.Count;
            else if (numbers.Count == 0) return new DataValue(new Variant(null), StatusCodes.BadNoData, time, DateTime.UtcNow);
            else if (id == ObjectIds.AggregateFunction_Minimum) result = numbers.Min();
            else if (id == ObjectIds.AggregateFunction_Maximum) result = numbers.Max();
            else if (id == ObjectIds.AggregateFunction_Average) result = numbers.Average();
            else if (id == ObjectIds.AggregateFunction_Total) result = numbers.Sum();
            else if (id == ObjectIds.AggregateFunction_Start) result = numbers.First();
            else if (id == ObjectIds.AggregateFunction_End) result = numbers.Last();
            else if (id == ObjectIds.AggregateFunction_Delta) result = numbers.Last() - numbers.First();
            else if (id == ObjectIds.AggregateFunction_Range) result = numbers.Max() - numbers.Min();
            else return new DataValue(new Variant(null), StatusCodes.BadAggregateNotSupported, time, DateTime.UtcNow);
            // The source timestamp is the interval start and the server timestamp is the moment of
            // calculation.
            return new DataValue(new Variant(result), StatusCodes.Good, time, DateTime.UtcNow);
        }

        /// <summary>The value at a time between two raw values, holding the earlier one.</summary>
        public static DataValue SteppedInterpolate(DateTime time, DataValue earlyBound)
        {
            // Without an earlier value there is nothing to hold, so BadNoData is returned.
            if (earlyBound == null) return new DataValue(StatusCodes.BadNoData);
            // The earlier value and its status are kept; only the source time is moved to the
            // requested time.
            return new DataValue(earlyBound.WrappedValue, earlyBound.StatusCode, time, DateTime.UtcNow);
        }

        /// <summary>The value at a time on the straight line between two raw values.</summary>
        public static DataValue SlopedInterpolate(DateTime time, DataValue earlyBound, DataValue lateBound)
        {
            // A missing bound on either side falls back to stepped interpolation from the earlier
            // one.
            if (earlyBound == null || lateBound == null) return SteppedInterpolate(time, earlyBound);
            double span = (lateBound.SourceTimestamp - earlyBound.SourceTimestamp).TotalMilliseconds;
            // Bounds at the same time or in the wrong order would make the slope divide by zero or
            // run backwards, so the earlier value is held instead.
            if (span <= 0) return SteppedInterpolate(time, earlyBound);
            try
            {
                double a = Convert.ToDouble(earlyBound.Value), b = Convert.ToDouble(lateBound.Value);
                // With 10 at t0 and 20 at t0+10 s, time t0+2.5 s gives 10 + 10 × 2500 / 10000 =
                // 12.5. A time outside the bounds continues the line beyond them.
                double value = a + (b - a) * (time - earlyBound.SourceTimestamp).TotalMilliseconds / span;
                return new DataValue(new Variant(value), StatusCodes.Good, time, DateTime.UtcNow);
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException)
            {
                // A value that cannot be turned into a double falls back to holding the earlier
                // value.
                return SteppedInterpolate(time, earlyBound);
            }
        }
    }
}
