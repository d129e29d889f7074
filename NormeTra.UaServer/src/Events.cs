// Missing half of NormeTra.UaServer: GenericEvent (the fields of one event) and the FilterManager
// (field handles, which fields the active event filters select, filter validation and evaluation).
using System;
using System.Collections.Generic;
using System.Linq;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>An event: its fields keyed by browse path ("Name" or "Name/Child").</summary>
    public class GenericEvent
    {
        /// <summary>
        /// Keys are browse paths built only from each QualifiedName's Name and joined with "/". The
        /// namespace index is not part of the key, and keys compare ordinally.
        /// </summary>
        private readonly Dictionary<string, Variant> m_fields = new Dictionary<string, Variant>(StringComparer.Ordinal);

        public GenericEvent(FilterManager manager)
        {
            Manager = manager;
        }

        public FilterManager Manager { get; private set; }
        public INodeAccessInfo NodeAccessInfo { get; set; }

        /// <summary>
        /// Each typed property reads and writes the field stored under its standard browse name. A
        /// field that was never set reads as Variant.Null before the conversion.
        /// </summary>
        public byte[] EventId { get => Get(BrowseNames.EventId).ToByteString(); set => Set(BrowseNames.EventId, new Variant(value)); }
        public NodeId EventType { get => Get(BrowseNames.EventType).ToNodeId(); set => Set(BrowseNames.EventType, new Variant(value)); }
        public NodeId SourceNode { get => Get(BrowseNames.SourceNode).ToNodeId(); set => Set(BrowseNames.SourceNode, new Variant(value)); }
        public string SourceName { get => Get(BrowseNames.SourceName).Value as string; set => Set(BrowseNames.SourceName, new Variant(value)); }
        public DateTime Time { get => Get(BrowseNames.Time).ToDateTime(); set => Set(BrowseNames.Time, new Variant(value)); }
        public DateTime ReceiveTime { get => Get(BrowseNames.ReceiveTime).ToDateTime(); set => Set(BrowseNames.ReceiveTime, new Variant(value)); }
        public LocalizedText Message { get => Get(BrowseNames.Message).ToLocalizedText(); set => Set(BrowseNames.Message, new Variant(value)); }
        /// <summary>
        /// An unset Severity reads as 0 instead of being converted from a null Variant.
        /// </summary>
        public ushort Severity { get => Get(BrowseNames.Severity).IsNull ? (ushort)0 : Get(BrowseNames.Severity).ToUInt16(); set => Set(BrowseNames.Severity, new Variant(value)); }

        /// <summary>Sets the fields every event has; a null event id gets a new one.</summary>
        public void Initialize(byte[] eventId, NodeId eventType, NodeId sourceNode, string sourceName, EventSeverity severity, LocalizedText message)
        {
            // A null event id is replaced with the 16 bytes of a new Guid.
            EventId = eventId ?? Guid.NewGuid().ToByteArray();
            EventType = eventType;
            SourceNode = sourceNode;
            SourceName = sourceName;
            // Time and ReceiveTime come from two separate UtcNow calls, so they can differ by a
            // small amount.
            Time = DateTime.UtcNow;
            ReceiveTime = DateTime.UtcNow;
            Severity = (ushort)severity;
            Message = message;
        }

        /// <summary>The key of a browse path.</summary>
        public string ToPath(params QualifiedName[] browsePath) => String.Join("/", browsePath.Select(n => n.Name));

        /// <summary>
        /// A null browse path gives the empty-string key, so Get(null) looks up the field stored
        /// under "".
        /// </summary>
        public string ToPath(IList<QualifiedName> browsePath) => browsePath == null ? String.Empty : String.Join("/", browsePath.Select(n => n.Name));

        public void Set(string path, Variant value) => m_fields[path] = value;
        /// <summary>
        /// A Variant passed in as object is stored as it is. Any other value is wrapped in a new
        /// Variant.
        /// </summary>
        public void Set(string path, object value) => m_fields[path] = value is Variant v ? v : new Variant(value);

        /// <summary>Sets a field given by a handle from FilterManager.CreateFieldHandle.</summary>
        public void Set(int fieldHandle, object value)
        {
            // When there is no manager or the handle is unknown, the name is null and the value is
            // dropped without an error.
            string name = Manager?.GetFieldName(fieldHandle);
            if (name != null) Set(name, value);
        }

        /// <summary>
        /// A missing field returns Variant.Null rather than throwing.
        /// </summary>
        public Variant Get(string path) => m_fields.TryGetValue(path, out Variant value) ? value : Variant.Null;
        public Variant Get(IList<QualifiedName> browsePath) => Get(ToPath(browsePath));
        public IEnumerable<string> FieldNames => m_fields.Keys;
    }

    /// <summary>Keeps the field names of events and the event filters in use.</summary>
    public class FilterManager
    {
        private readonly ServerManager m_server;
        private readonly object m_lock = new object();
        /// <summary>
        /// Position i in this list is handle i + 1. Names are only ever appended, so a handle stays
        /// valid for the manager's lifetime.
        /// </summary>
        private readonly List<string> m_fieldNames = new List<string>();
        /// <summary>
        /// Holds, for each field path, how many active filters currently select it.
        /// </summary>
        private readonly Dictionary<string, int> m_selected = new Dictionary<string, int>(StringComparer.Ordinal);

        public FilterManager(ServerManager server)
        {
            m_server = server;
        }

        /// <summary>A handle (1..n) for a field name.</summary>
        public int CreateFieldHandle(string name)
        {
            lock (m_lock)
            {
                // Repeated names reuse their first slot. For example, "Severity" gets 1,
                // "Severity" again gets 1, and "Message" then gets 2.
                int index = m_fieldNames.IndexOf(name);
                if (index < 0) { m_fieldNames.Add(name); index = m_fieldNames.Count - 1; }
                return index + 1;
            }
        }

        public string GetFieldName(int handle)
        {
            // A handle of 0 or less, or one above the count, yields null.
            lock (m_lock) return handle > 0 && handle <= m_fieldNames.Count ? m_fieldNames[handle - 1] : null;
        }

        /// <summary>True when an active filter selects the field.</summary>
        public bool IsSubscribed(int fieldHandle)
        {
            string name = GetFieldName(fieldHandle);
            if (name == null) return false;
            // A path that has been counted and later uncounted down to 0 reports false.
            lock (m_lock) return m_selected.TryGetValue(name, out int count) && count > 0;
        }

        /// <summary>Counts (or uncounts) the fields an event filter selects.</summary>
        public void UpdateReferenceCount(EventFilter filter, bool add)
        {
            if (filter?.SelectClauses == null) return;
            lock (m_lock)
            {
                foreach (SimpleAttributeOperand clause in filter.SelectClauses)
                {
                    // The path is built the same way as in GenericEvent.ToPath, so the counted
                    // keys match the event field keys. An empty or null browse path counts under
                    // "".
                    string path = String.Join("/", (clause.BrowsePath ?? new QualifiedNameCollection()).Select(n => n.Name));
                    m_selected.TryGetValue(path, out int count);
                    // The count is clamped at zero, so removing a filter more often than it was
                    // added cannot go negative. For example, adding twice and removing three times
                    // leaves 0. Entries are kept even at zero.
                    m_selected[path] = Math.Max(0, count + (add ? 1 : -1));
                }
            }
        }

        /// <summary>Checks the select clauses and the where clause of an event filter.</summary>
        public StatusCode ValidateFilter(RequestContext context, EventFilter filter, out EventFilterResult result)
        {
            // The result collections are created before the null check, so the caller always
            // receives a non-null result.
            result = new EventFilterResult { SelectClauseResults = new StatusCodeCollection(), SelectClauseDiagnosticInfos = new DiagnosticInfoCollection(), WhereClauseResult = new ContentFilterResult() };
            if (filter == null) return StatusCodes.BadEventFilterInvalid;
            bool anyGood = false;
            foreach (SimpleAttributeOperand clause in filter.SelectClauses ?? new SimpleAttributeOperandCollection())
            {
                StatusCode status = StatusCodes.Good;
                // Any attribute other than NodeId must name a field through a non-empty browse
                // path.
                if (clause == null || !Attributes.IsValid(clause.AttributeId)) status = StatusCodes.BadAttributeIdInvalid;
                else if (clause.AttributeId != Attributes.NodeId && (clause.BrowsePath == null || clause.BrowsePath.Count == 0)) status = StatusCodes.BadBrowseNameInvalid;
                result.SelectClauseResults.Add(status);
                // The filter passes when at least one select clause is good. A filter with no
                // select clauses therefore returns BadEventFilterInvalid.
                anyGood |= status.IsGood();
            }
            if (filter.WhereClause?.Elements != null)
            {
                result.WhereClauseResult.ElementResults = new ContentFilterElementResultCollection();
                foreach (ContentFilterElement element in filter.WhereClause.Elements)
                {
                    // Only these five operators can be evaluated by IsMatch. The first unsupported
                    // element returns at once, so later elements get no result entry.
                    bool supported = element.FilterOperator == FilterOperator.OfType || element.FilterOperator == FilterOperator.Equals
                        || element.FilterOperator == FilterOperator.And || element.FilterOperator == FilterOperator.Or || element.FilterOperator == FilterOperator.GreaterThanOrEqual;
                    result.WhereClauseResult.ElementResults.Add(new ContentFilterElementResult { StatusCode = supported ? StatusCodes.Good : StatusCodes.BadFilterOperatorUnsupported });
                    if (!supported) return StatusCodes.BadEventFilterInvalid;
                }
            }
            return anyGood ? (StatusCode)StatusCodes.Good : (StatusCode)StatusCodes.BadEventFilterInvalid;
        }

        /// <summary>Evaluates the where clause of a filter (OfType, Equals, And, Or, GreaterThanOrEqual).</summary>
        public bool IsMatch(EventFilter filter, GenericEvent e)
        {
            // A filter with no where clause matches every event.
            if (filter?.WhereClause?.Elements == null || filter.WhereClause.Elements.Count == 0) return true;
            // Element 0 is the root of the clause. Any result that is not a true bool counts as no
            // match.
            return Evaluate(filter.WhereClause.Elements, 0, e) is bool b && b;
        }

        private object Evaluate(IList<ContentFilterElement> elements, int index, GenericEvent e)
        {
            ContentFilterElement element = elements[index];
            // Every operand is evaluated before the operator is applied, including nested elements
            // reached through ElementOperand. And and Or therefore evaluate all their branches.
            List<object> operands = (element.FilterOperands ?? new ExtensionObjectCollection()).Select(o => Operand(elements, o?.Body, e)).ToList();
            switch (element.FilterOperator)
            {
                case FilterOperator.OfType:
                    // Needs exactly one NodeId operand. The TypeManager decides whether the
                    // event's type is that type or derives from it.
                    return operands.Count == 1 && operands[0] is NodeId type && m_server.TypeManager.IsTypeOf(e.EventType, type);
                case FilterOperator.Equals:
                    return operands.Count == 2 && TypeUtils.IsEqual(operands[0], operands[1]);
                case FilterOperator.GreaterThanOrEqual:
                    // The right operand is converted to the runtime type of the left one. For
                    // example, a ushort Severity of 500 against a literal int 300 converts 300 to
                    // ushort and yields true. If Convert.ChangeType cannot convert the value, its
                    // exception propagates out of IsMatch.
                    return operands.Count == 2 && operands[0] is IComparable a && operands[1] != null && a.CompareTo(Convert.ChangeType(operands[1], a.GetType())) >= 0;
                case FilterOperator.And:
                    // All on an empty list is true, so an And with no operands matches. Any on an
                    // empty list is false, so an Or with no operands does not.
                    return operands.All(o => o is bool b && b);
                case FilterOperator.Or:
                    return operands.Any(o => o is bool b && b);
            }
            // Any other operator evaluates to false.
            return false;
        }

        private object Operand(IList<ContentFilterElement> elements, object operand, GenericEvent e)
        {
            switch (operand)
            {
                // A literal is unwrapped from its Variant to the raw value, so the comparisons
                // work on plain CLR objects.
                case LiteralOperand literal: return literal.Value.Value;
                // An element index at or beyond the element count yields null rather than
                // throwing.
                case ElementOperand element: return element.Index < elements.Count ? Evaluate(elements, (int)element.Index, e) : null;
                // An attribute operand reads the event field named by its browse path. Its
                // AttributeId is not used here.
                case SimpleAttributeOperand attribute: return e.Get(attribute.BrowsePath).Value;
            }
            return null;
        }

        /// <summary>The field values a filter selects.</summary>
        public VariantCollection GetFields(EventFilter filter, GenericEvent e)
        {
            // One entry is added per select clause, in clause order, so each field's position
            // matches the position of its clause.
            VariantCollection fields = new VariantCollection();
            foreach (SimpleAttributeOperand clause in filter?.SelectClauses ?? new SimpleAttributeOperandCollection())
            {
                // A NodeId clause with no browse path yields a null placeholder, which keeps the
                // positions aligned.
                if (clause.AttributeId == Attributes.NodeId && (clause.BrowsePath == null || clause.BrowsePath.Count == 0)) fields.Add(Variant.Null);
                else fields.Add(e.Get(clause.BrowsePath));
            }
            return fields;
        }
    }
}
