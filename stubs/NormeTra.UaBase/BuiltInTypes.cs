// Stand-in for the OPC UA stack base library: the built-in data types (NodeId, ExpandedNodeId,
// QualifiedName, LocalizedText, StatusCode, DiagnosticInfo, ExtensionObject, Uuid).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace NormeTra.UaBase
{
    public enum IdType { Numeric = 0, String = 1, Guid = 2, Opaque = 3 }

    public enum NodeClass
    {
        Unspecified = 0, Object = 1, Variable = 2, Method = 4, ObjectType = 8,
        VariableType = 16, ReferenceType = 32, DataType = 64, View = 128
    }

    /// <summary>The identifier of a node: namespace index plus a numeric, string, guid or opaque id.</summary>
    [Serializable]
    public class NodeId : IComparable, IFormattable
    {
        public static readonly NodeId Null = new NodeId(0u, 0);

        private readonly object m_identifier;
        private readonly ushort m_namespaceIndex;
        private readonly IdType m_idType;

        public NodeId() : this(0u, 0) { }
        public NodeId(uint value) : this(value, 0) { }
        public NodeId(uint value, ushort namespaceIndex) { m_identifier = value; m_namespaceIndex = namespaceIndex; m_idType = IdType.Numeric; }
        public NodeId(string value, ushort namespaceIndex) { m_identifier = value ?? String.Empty; m_namespaceIndex = namespaceIndex; m_idType = IdType.String; }
        public NodeId(Guid value, ushort namespaceIndex) { m_identifier = value; m_namespaceIndex = namespaceIndex; m_idType = IdType.Guid; }
        public NodeId(byte[] value, ushort namespaceIndex) { m_identifier = value ?? new byte[0]; m_namespaceIndex = namespaceIndex; m_idType = IdType.Opaque; }
        public NodeId(IdType idType, object identifier, ushort namespaceIndex)
        {
            m_idType = idType; m_namespaceIndex = namespaceIndex;
            switch (idType)
            {
                case IdType.Numeric: m_identifier = Convert.ToUInt32(identifier); break;
                case IdType.Guid: m_identifier = identifier is Guid g ? g : new Guid(identifier.ToString()); break;
                case IdType.Opaque: m_identifier = identifier as byte[] ?? new byte[0]; break;
                default: m_identifier = identifier?.ToString() ?? String.Empty; break;
            }
        }
        public NodeId(NodeId other) : this(other.m_idType, other.m_identifier, other.m_namespaceIndex) { }

        public object Identifier => m_identifier;
        public ushort NamespaceIndex => m_namespaceIndex;
        public IdType IdType => m_idType;
        public NodeId Clone() => this;

        public bool IsNullNodeId
        {
            get
            {
                switch (m_idType)
                {
                    case IdType.Numeric: return (uint)m_identifier == 0;
                    case IdType.String: return String.IsNullOrEmpty((string)m_identifier);
                    case IdType.Guid: return (Guid)m_identifier == Guid.Empty;
                    default: return ((byte[])m_identifier).Length == 0;
                }
            }
        }

        public static bool IsNull(NodeId nodeId) => (object)nodeId == null || nodeId.IsNullNodeId;
        public static bool IsNull(ExpandedNodeId nodeId) => (object)nodeId == null || nodeId.InnerNodeId.IsNullNodeId;

        public static NodeId Parse(string text)
        {
            if (String.IsNullOrEmpty(text)) return Null;
            ushort ns = 0;
            string rest = text;
            if (rest.StartsWith("ns=", StringComparison.Ordinal))
            {
                int sep = rest.IndexOf(';');
                if (sep < 0) throw new StatusException(StatusCodes.BadNodeIdInvalid, "Invalid NodeId: " + text);
                ns = UInt16.Parse(rest.Substring(3, sep - 3), CultureInfo.InvariantCulture);
                rest = rest.Substring(sep + 1);
            }
            if (rest.Length < 2 || rest[1] != '=') throw new StatusException(StatusCodes.BadNodeIdInvalid, "Invalid NodeId: " + text);
            string id = rest.Substring(2);
            switch (rest[0])
            {
                case 'i': return new NodeId(UInt32.Parse(id, CultureInfo.InvariantCulture), ns);
                case 's': return new NodeId(id, ns);
                case 'g': return new NodeId(new Guid(id), ns);
                case 'b': return new NodeId(Convert.FromBase64String(id), ns);
            }
            throw new StatusException(StatusCodes.BadNodeIdInvalid, "Invalid NodeId: " + text);
        }

        /// <summary>Resolves an expanded node id against the namespace table.</summary>
        public static NodeId ToNodeId(ExpandedNodeId nodeId, NamespaceTable namespaceTable)
        {
            if ((object)nodeId == null) return null;
            if (nodeId.NamespaceUri == null) return nodeId.InnerNodeId;
            int index = namespaceTable == null ? -1 : namespaceTable.GetIndex(nodeId.NamespaceUri);
            if (index < 0) return null;
            return new NodeId(nodeId.InnerNodeId.IdType, nodeId.InnerNodeId.Identifier, (ushort)index);
        }

        public static NodeId Create(object identifier, string namespaceUri, NamespaceTable namespaceTable)
        {
            int index = namespaceTable.GetIndex(namespaceUri);
            if (identifier is uint u) return new NodeId(u, (ushort)index);
            if (identifier is Guid g) return new NodeId(g, (ushort)index);
            if (identifier is byte[] b) return new NodeId(b, (ushort)index);
            return new NodeId(identifier?.ToString(), (ushort)index);
        }

        public override bool Equals(object obj)
        {
            if (obj is ExpandedNodeId e) { if (e.NamespaceUri != null || e.ServerIndex != 0) return false; obj = e.InnerNodeId; }
            NodeId other = obj as NodeId;
            if ((object)other == null) return false;
            if (IsNullNodeId && other.IsNullNodeId) return true;
            if (other.m_namespaceIndex != m_namespaceIndex || other.m_idType != m_idType) return false;
            if (m_idType == IdType.Opaque)
            {
                byte[] a = (byte[])m_identifier, b = (byte[])other.m_identifier;
                if (a.Length != b.Length) return false;
                for (int i = 0; i < a.Length; i++) if (a[i] != b[i]) return false;
                return true;
            }
            return m_identifier.Equals(other.m_identifier);
        }

        public override int GetHashCode()
        {
            if (IsNullNodeId) return 0;
            if (m_idType == IdType.Opaque) return m_namespaceIndex ^ Convert.ToBase64String((byte[])m_identifier).GetHashCode();
            return m_namespaceIndex ^ m_identifier.GetHashCode();
        }

        public int CompareTo(object obj) => String.CompareOrdinal(ToString(), obj?.ToString());

        public static bool operator ==(NodeId a, NodeId b) => (object)a == null ? (object)b == null : a.Equals(b);
        public static bool operator !=(NodeId a, NodeId b) => !(a == b);

        public static implicit operator NodeId(uint value) => new NodeId(value);
        public static explicit operator NodeId(string text) => Parse(text);

        public string ToString(string format, IFormatProvider provider) => ToString();

        public override string ToString()
        {
            StringBuilder buffer = new StringBuilder();
            if (m_namespaceIndex != 0) buffer.Append("ns=").Append(m_namespaceIndex.ToString(CultureInfo.InvariantCulture)).Append(';');
            switch (m_idType)
            {
                case IdType.Numeric: buffer.Append("i=").Append(((uint)m_identifier).ToString(CultureInfo.InvariantCulture)); break;
                case IdType.String: buffer.Append("s=").Append((string)m_identifier); break;
                case IdType.Guid: buffer.Append("g=").Append(((Guid)m_identifier).ToString()); break;
                default: buffer.Append("b=").Append(Convert.ToBase64String((byte[])m_identifier)); break;
            }
            return buffer.ToString();
        }
    }

    /// <summary>A NodeId that may name its namespace by URI and a server index.</summary>
    [Serializable]
    public class ExpandedNodeId : IFormattable
    {
        public static readonly ExpandedNodeId Null = new ExpandedNodeId(NodeId.Null);

        public ExpandedNodeId() : this(NodeId.Null) { }
        public ExpandedNodeId(NodeId nodeId) { InnerNodeId = nodeId ?? NodeId.Null; }
        public ExpandedNodeId(uint identifier, string namespaceUri) { InnerNodeId = new NodeId(identifier, 0); NamespaceUri = namespaceUri; }
        public ExpandedNodeId(string identifier, string namespaceUri) { InnerNodeId = new NodeId(identifier, 0); NamespaceUri = namespaceUri; }
        public ExpandedNodeId(uint identifier, ushort namespaceIndex) { InnerNodeId = new NodeId(identifier, namespaceIndex); }
        public ExpandedNodeId(string identifier, ushort namespaceIndex) { InnerNodeId = new NodeId(identifier, namespaceIndex); }
        public ExpandedNodeId(object identifier, ushort namespaceIndex, string namespaceUri, uint serverIndex)
        {
            InnerNodeId = identifier is NodeId n ? n : new NodeId(identifier is uint ? IdType.Numeric : identifier is Guid ? IdType.Guid : identifier is byte[] ? IdType.Opaque : IdType.String, identifier, namespaceIndex);
            NamespaceUri = namespaceUri; ServerIndex = serverIndex;
        }

        public NodeId InnerNodeId { get; }
        public string NamespaceUri { get; }
        public uint ServerIndex { get; }
        public object Identifier => InnerNodeId.Identifier;
        public ushort NamespaceIndex => InnerNodeId.NamespaceIndex;
        public IdType IdType => InnerNodeId.IdType;
        public bool IsAbsolute => NamespaceUri != null || ServerIndex != 0;
        public bool IsLocal => ServerIndex == 0;

        public static bool IsNull(ExpandedNodeId nodeId) => (object)nodeId == null || nodeId.InnerNodeId.IsNullNodeId;

        public static ExpandedNodeId Parse(string text)
        {
            if (String.IsNullOrEmpty(text)) return Null;
            uint server = 0;
            if (text.StartsWith("svr=", StringComparison.Ordinal))
            {
                int sep = text.IndexOf(';');
                server = UInt32.Parse(text.Substring(4, sep - 4), CultureInfo.InvariantCulture);
                text = text.Substring(sep + 1);
            }
            // The OPC UA text form of an ExpandedNodeId percent-escapes reserved characters such
            // as ';' in the namespace URI. This stub does not unescape the URI: it takes
            // everything up to the first ';' as the URI, so a URI that itself contains ';' is cut
            // at that character.
            if (text.StartsWith("nsu=", StringComparison.Ordinal))
            {
                int sep = text.IndexOf(';');
                string uri = text.Substring(4, sep - 4);
                NodeId inner = NodeId.Parse(text.Substring(sep + 1));
                return new ExpandedNodeId(inner, 0, uri, server);
            }
            return new ExpandedNodeId(NodeId.Parse(text), 0, null, server);
        }

        public static NodeId ToNodeId(ExpandedNodeId nodeId, NamespaceTable table) => NodeId.ToNodeId(nodeId, table);

        /// <summary>Parses an id whose namespace index refers to the source table and maps it to the target table.</summary>
        public static ExpandedNodeId Parse(string text, NamespaceTable sourceTable, NamespaceTable targetTable)
        {
            ExpandedNodeId parsed = Parse(text);
            if (parsed.NamespaceUri != null || sourceTable == null || targetTable == null) return parsed;
            string uri = sourceTable.GetString(parsed.NamespaceIndex);
            if (uri == null) return parsed;
            int index = targetTable.GetIndex(uri);
            if (index < 0) return new ExpandedNodeId(parsed.InnerNodeId.Identifier, 0, uri, parsed.ServerIndex);
            return new ExpandedNodeId(new NodeId(parsed.InnerNodeId.IdType, parsed.InnerNodeId.Identifier, (ushort)index));
        }
        public NodeId ToNodeId(NamespaceTable table) => NodeId.ToNodeId(this, table);

        public static implicit operator ExpandedNodeId(NodeId nodeId) => (object)nodeId == null ? null : new ExpandedNodeId(nodeId);
        public static explicit operator NodeId(ExpandedNodeId nodeId) => (object)nodeId == null ? null : nodeId.InnerNodeId;

        public override bool Equals(object obj)
        {
            if (obj is NodeId n) obj = new ExpandedNodeId(n);
            ExpandedNodeId other = obj as ExpandedNodeId;
            if ((object)other == null) return false;
            return other.NamespaceUri == NamespaceUri && other.ServerIndex == ServerIndex && InnerNodeId.Equals(other.InnerNodeId);
        }
        public override int GetHashCode() => InnerNodeId.GetHashCode() ^ (NamespaceUri?.GetHashCode() ?? 0);
        public static bool operator ==(ExpandedNodeId a, ExpandedNodeId b) => (object)a == null ? (object)b == null : a.Equals(b);
        public static bool operator !=(ExpandedNodeId a, ExpandedNodeId b) => !(a == b);

        public string ToString(string format, IFormatProvider provider) => ToString();
        public override string ToString()
        {
            string text = InnerNodeId.ToString();
            // This stub writes the namespace URI exactly as stored. The OPC UA text form
            // percent-escapes reserved characters such as ';' in that URI. A URI containing ';'
            // therefore does not read back the same through Parse.
            if (NamespaceUri != null) text = "nsu=" + NamespaceUri + ";" + text;
            if (ServerIndex != 0) text = "svr=" + ServerIndex + ";" + text;
            return text;
        }
    }

    /// <summary>A name qualified by a namespace index.</summary>
    [Serializable]
    public class QualifiedName
    {
        public static readonly QualifiedName Null = new QualifiedName(null, 0);
        public QualifiedName() { }
        public QualifiedName(string name) : this(name, 0) { }
        public QualifiedName(string name, ushort namespaceIndex) { Name = name; NamespaceIndex = namespaceIndex; }
        public string Name { get; set; }
        public ushort NamespaceIndex { get; set; }
        public static bool IsNull(QualifiedName name) => (object)name == null || String.IsNullOrEmpty(name.Name);

        public static QualifiedName Parse(string text)
        {
            if (String.IsNullOrEmpty(text)) return Null;
            int colon = text.IndexOf(':');
            if (colon > 0 && UInt16.TryParse(text.Substring(0, colon), out ushort ns)) return new QualifiedName(text.Substring(colon + 1), ns);
            return new QualifiedName(text);
        }

        public override bool Equals(object obj) => obj is QualifiedName q && q.Name == Name && q.NamespaceIndex == NamespaceIndex;
        public override int GetHashCode() => (Name?.GetHashCode() ?? 0) ^ NamespaceIndex;
        public static bool operator ==(QualifiedName a, QualifiedName b) => (object)a == null ? (object)b == null : a.Equals(b);
        public static bool operator !=(QualifiedName a, QualifiedName b) => !(a == b);
        public static implicit operator QualifiedName(string name) => new QualifiedName(name);
        public override string ToString() => NamespaceIndex == 0 ? Name ?? String.Empty : NamespaceIndex + ":" + Name;
    }

    /// <summary>A text with its locale.</summary>
    [Serializable]
    public class LocalizedText
    {
        public static readonly LocalizedText Null = new LocalizedText(null, null);
        public LocalizedText() { }
        public LocalizedText(string text) : this(null, text) { }
        public LocalizedText(string locale, string text) { Locale = locale; Text = text; }
        /// <summary>A text made from a format; the key names the text for translation.</summary>
        public LocalizedText(string key, string locale, string format, params object[] args)
        {
            Key = key; Locale = locale;
            Text = args == null || args.Length == 0 ? format : String.Format(CultureInfo.InvariantCulture, format, args);
        }
        public string Key { get; set; }
        public string Locale { get; set; }
        public string Text { get; set; }
        public static bool IsNullOrEmpty(LocalizedText text) => (object)text == null || String.IsNullOrEmpty(text.Text);
        public static implicit operator LocalizedText(string text) => new LocalizedText(text);
        public override bool Equals(object obj) => obj is LocalizedText t && t.Text == Text && t.Locale == Locale;
        public override int GetHashCode() => Text?.GetHashCode() ?? 0;
        public static bool operator ==(LocalizedText a, LocalizedText b) => (object)a == null ? (object)b == null : a.Equals(b);
        public static bool operator !=(LocalizedText a, LocalizedText b) => !(a == b);
        public object Clone() => new LocalizedText(Locale, Text);
        public override string ToString() => Text ?? String.Empty;
    }

    /// <summary>A 32 bit OPC UA status code (severity in the top two bits).</summary>
    [Serializable]
    public struct StatusCode : IFormattable
    {
        public const uint SeverityMask = 0xC0000000;
        public static readonly StatusCode Good = new StatusCode(0);
        public static readonly StatusCode Bad = new StatusCode(StatusCodes.Bad);

        private uint m_code;
        private string m_message;
        private Diagnostics m_diagnostics;

        public StatusCode(uint code) { m_code = code; m_message = null; m_diagnostics = null; }
        public StatusCode(uint code, string message) { m_code = code; m_message = message; m_diagnostics = null; }
        public StatusCode(uint code, string format, params object[] args) : this(code, String.Format(CultureInfo.InvariantCulture, format, args)) { }
        public StatusCode(uint code, Diagnostics diagnostics) { m_code = code; m_diagnostics = diagnostics; m_message = diagnostics?.AdditionalInfo; }
        public StatusCode(uint code, string symbolicId, string namespaceUri, LocalizedText localizedText, string additionalInfo, StatusCode innerStatus)
            : this(code, new Diagnostics(symbolicId, namespaceUri, localizedText, additionalInfo, innerStatus)) { }
        public StatusCode(Exception e) : this(e, StatusCodes.BadUnexpectedError) { }
        public StatusCode(Exception e, uint defaultCode) : this(e, defaultCode, null) { }
        public StatusCode(Exception e, uint defaultCode, string message)
        {
            m_diagnostics = null;
            if (e is StatusException se) { m_code = se.StatusCode.Code; m_message = se.Message; m_diagnostics = se.StatusCode.Diagnostics; }
            else { m_code = defaultCode; m_message = message ?? e?.Message; }
        }

        public Diagnostics Diagnostics => m_diagnostics;

        public uint Code { get => m_code; set => m_code = value; }
        public string Message => m_message;
        public uint CodeBits => m_code & 0xFFFF0000;
        public ushort FlagBits => (ushort)(m_code & 0xFFFF);
        public bool IsGood() => (m_code & SeverityMask) == 0;
        public bool IsBad() => (m_code & 0x80000000) != 0;
        public bool IsUncertain() => (m_code & SeverityMask) == 0x40000000;
        public bool IsNotGood() => !IsGood();
        public bool IsNotBad() => !IsBad();
        public bool IsNotUncertain() => !IsUncertain();
        public static bool IsGood(StatusCode code) => code.IsGood();
        public static bool IsBad(StatusCode code) => code.IsBad();
        public static bool IsUncertain(StatusCode code) => code.IsUncertain();
        public static bool IsNotGood(StatusCode code) => code.IsNotGood();
        public static bool IsNotBad(StatusCode code) => code.IsNotBad();
        public static bool IsNotUncertain(StatusCode code) => code.IsNotUncertain();

        public StatusCode SetCodeBits(uint code) { m_code = (code & 0xFFFF0000) | (m_code & 0xFFFF); return this; }
        public StatusCode SetFlagBits(uint bits) { m_code = (m_code & 0xFFFF0000) | (bits & 0xFFFF); return this; }

        public static bool IsGoodCode(uint code) => (code & SeverityMask) == 0;
        public static bool IsBadCode(uint code) => (code & 0x80000000) != 0;

        public static implicit operator StatusCode(uint code) => new StatusCode(code);
        public static implicit operator uint(StatusCode code) => code.m_code;
        public static bool operator ==(StatusCode a, StatusCode b) => a.m_code == b.m_code;
        public static bool operator !=(StatusCode a, StatusCode b) => a.m_code != b.m_code;
        public override bool Equals(object obj) => obj is StatusCode s ? s.m_code == m_code : obj is uint u && u == m_code;
        public override int GetHashCode() => (int)m_code;

        public string ToString(string format, IFormatProvider provider) => ToString();
        public string ToString(bool includeDetails) => includeDetails && m_message != null ? ToString() + " " + m_message : ToString();
        public override string ToString()
        {
            string name = StatusCodes.GetName(m_code & 0xFFFF0000);
            return name != null ? name : String.Format(CultureInfo.InvariantCulture, "0x{0:X8}", m_code);
        }
    }

    /// <summary>An exception carrying a StatusCode.</summary>
    [Serializable]
    public class StatusException : Exception
    {
        public StatusException(StatusCode code) : this(code, null) { }
        public StatusException(uint code) : this(new StatusCode(code), null) { }
        public StatusException(uint code, string message) : this(new StatusCode(code), message) { }
        public StatusException(StatusCode code, string message) : base(message ?? code.Message ?? code.ToString()) { StatusCode = code; }
        public StatusException(Exception e, uint code, string message) : base(message, e) { StatusCode = new StatusCode(code); }
        public StatusException(string message, uint code) : base(message) { StatusCode = new StatusCode(code); }
        protected StatusException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        { StatusCode = new StatusCode(info.GetUInt32("Code")); }
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        { base.GetObjectData(info, context); info.AddValue("Code", StatusCode.Code); }
        public StatusCode StatusCode { get; }
        public DiagnosticInfo DiagnosticInfo { get; set; }
        public string SymbolicId => StatusCode.Diagnostics?.SymbolicId;
        public string NamespaceUri => StatusCode.Diagnostics?.NamespaceUri;
        public LocalizedText LocalizedText => StatusCode.Diagnostics?.LocalizedText;
        public string AdditionalInfo => StatusCode.Diagnostics?.AdditionalInfo ?? Message;
        public StatusCode InnerStatus => StatusCode.Diagnostics != null ? StatusCode.Diagnostics.InnerStatus : new StatusCode(0);
    }

    [Flags]
    public enum DiagnosticsMasks
    {
        None = 0,
        ServiceSymbolicId = 0x01, ServiceLocalizedText = 0x02, ServiceAdditionalInfo = 0x04, ServiceInnerStatusCode = 0x08, ServiceInnerDiagnostics = 0x10,
        ServiceSymbolicIdAndText = 0x03, ServiceNoInnerStatus = 0x07, ServiceAll = 0x1F,
        OperationSymbolicId = 0x20, OperationLocalizedText = 0x40, OperationAdditionalInfo = 0x80, OperationInnerStatusCode = 0x100, OperationInnerDiagnostics = 0x200,
        OperationSymbolicIdAndText = 0x60, OperationNoInnerStatus = 0xE0, OperationAll = 0x3E0,
        SymbolicId = 0x21, LocalizedText = 0x42, AdditionalInfo = 0x84, InnerStatusCode = 0x108, InnerDiagnostics = 0x210,
        SymbolicIdAndText = 0x63, NoInnerStatus = 0xE7, All = 0x3FF
    }

    /// <summary>Diagnostic information for a result (plain text form).</summary>
    [Serializable]
    public class DiagnosticInfo
    {
        public DiagnosticInfo() { }
        public DiagnosticInfo(StatusCode error, DiagnosticsMasks masks, bool serviceLevel, StringTable stringTable)
        {
            if ((masks & (serviceLevel ? DiagnosticsMasks.ServiceAdditionalInfo : DiagnosticsMasks.OperationAdditionalInfo)) != 0) AdditionalInfo = error.Message;
            if ((masks & (serviceLevel ? DiagnosticsMasks.ServiceSymbolicId : DiagnosticsMasks.OperationSymbolicId)) != 0) SymbolicId = stringTable?.Add(error.ToString()) ?? -1;
        }
        public DiagnosticInfo(Exception e, DiagnosticsMasks masks, bool serviceLevel, StringTable stringTable) : this(new StatusCode(e), masks, serviceLevel, stringTable) { }
        public int SymbolicId { get; set; } = -1;
        public int NamespaceUri { get; set; } = -1;
        public int Locale { get; set; } = -1;
        public int LocalizedText { get; set; } = -1;
        public string AdditionalInfo { get; set; }
        public StatusCode InnerStatusCode { get; set; }
        public DiagnosticInfo InnerDiagnosticInfo { get; set; }
        public bool IsNullDiagnosticInfo => SymbolicId < 0 && LocalizedText < 0 && AdditionalInfo == null && InnerDiagnosticInfo == null;
    }

    /// <summary>A table of strings referenced by DiagnosticInfo.</summary>
    [Serializable]
    public class StringTable : List<string>
    {
        public new int Add(string value) { int index = IndexOf(value); if (index >= 0) return index; base.Add(value); return Count - 1; }
    }

    /// <summary>A structure value; in this stand-in it wraps the structure object itself.</summary>
    [Serializable]
    public class ExtensionObject
    {
        public ExtensionObject() { }
        public ExtensionObject(object body) { Body = body; if (body is IEncodeable e) TypeId = e.TypeId; }
        public ExtensionObject(ExpandedNodeId typeId, object body) { TypeId = typeId; Body = body; }
        public ExpandedNodeId TypeId { get; set; }
        public object Body { get; set; }
        public static bool IsNull(ExtensionObject e) => e == null || e.Body == null;
        public T GetObject<T>() where T : class => Body as T;
        public static T GetObject<T>(ExtensionObject e) where T : class => e?.Body as T;
        public object GetObject() => Body;
    }

    /// <summary>A structure that can travel in an ExtensionObject.</summary>
    public interface IEncodeable
    {
        ExpandedNodeId TypeId { get; }
    }

    /// <summary>A Guid value.</summary>
    [Serializable]
    public struct Uuid
    {
        private Guid m_guid;
        public Uuid(Guid guid) { m_guid = guid; }
        public static Uuid NewUuid() => new Uuid(Guid.NewGuid());
        public static readonly Uuid Empty = new Uuid(Guid.Empty);
        public static implicit operator Guid(Uuid value) => value.m_guid;
        public static implicit operator Uuid(Guid value) => new Uuid(value);
        public override string ToString() => m_guid.ToString();
    }
}
