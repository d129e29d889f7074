// Missing half of NormeTra.UaServer: the model base classes, the model-to-node mapping and the
// model classes of the server object, its diagnostics and its certificate configuration.
using System;
using System.Collections.Generic;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>The base of all model classes; holds the link to the nodes the model is mapped to.</summary>
    public class ModelControllerBase
    {
        public ModelHandle ModelHandle { get; set; }
        /// <summary>
        /// No code in this file reads or writes UserData.
        /// </summary>
        public object UserData { get; set; }
    }

    /// <summary>The result of LinkModelToNode; lets the caller unlink the model again.</summary>
    public class ModelHandle
    {
        /// <summary>
        /// All three values are fixed at construction through private setters, so a handle keeps
        /// the same node manager, root and instance; only the MappedNodes list can change.
        /// </summary>
        public ModelHandle(INodeManager nodeManager, NodeId rootId, object instance)
        {
            NodeManager = nodeManager;
            RootId = rootId;
            Instance = instance;
        }

        public INodeManager NodeManager { get; private set; }
        public NodeId RootId { get; private set; }
        public object Instance { get; private set; }
        /// <summary>
        /// The property cannot be replaced, but the list itself is mutable: callers add node ids to
        /// it, and it starts empty.
        /// </summary>
        public List<NodeId> MappedNodes { get; } = new List<NodeId>();
    }

    /// <summary>Where the value of a mapped node comes from: a property path on a model instance.</summary>
    public class ModelMapping
    {
        public object Instance { get; set; }
        /// <summary>
        /// Properties are applied in order starting from Instance. For example, the path
        /// ServerStatus then State on a ServerModel instance addresses model.ServerStatus.State.
        /// </summary>
        public List<System.Reflection.PropertyInfo> Path { get; } = new List<System.Reflection.PropertyInfo>();
        /// <summary>
        /// DefaultModelMapper reads neither StatusCode nor DataType.
        /// </summary>
        public StatusCode StatusCode { get; set; }
        public NodeId DataType { get; set; }
    }

    /// <summary>Reads and writes the values of mapped nodes.</summary>
    public interface IModelMapper
    {
        DataValue GetValue(RequestContext context, ModelMapping mapping);
        StatusCode SetValue(RequestContext context, ModelMapping mapping, DataValue value);
    }

    /// <summary>The configuration of a node whose value is mapped to a model property.</summary>
    public class MappedNode
    {
        public Node Node { get; set; }
        public object Lock { get; set; }
        public ModelMapping Mapping { get; set; }
        public IModelMapper Mapper { get; set; }
    }

    /// <summary>Maps node values to model properties by reflection.</summary>
    public class DefaultModelMapper : IModelMapper
    {
        /// <summary>
        /// DefaultModelMapper keeps no fields, so this one shared instance can serve every mapping.
        /// </summary>
        public static readonly DefaultModelMapper Instance = new DefaultModelMapper();

        public DataValue GetValue(RequestContext context, ModelMapping mapping)
        {
            // An empty Path returns Instance itself. A null link stops the walk, so with
            // ServerStatus null the path ServerStatus, State yields a Good value holding null
            // instead of throwing.
            object value = mapping.Instance;
            foreach (System.Reflection.PropertyInfo property in mapping.Path)
            {
                if (value == null) break;
                value = property.GetValue(value, null);
            }
            // A stored DataValue is returned unchanged, keeping its own status and timestamps. A
            // Variant gets Good and two current UTC timestamps.
            if (value is DataValue dv) return dv;
            if (value is Variant v) return new DataValue(v, StatusCodes.Good, DateTime.UtcNow, DateTime.UtcNow);
            // Values implementing IEncodeable are wrapped in an ExtensionObject before going into
            // the Variant; any other value, null included, is wrapped directly.
            if (value is IEncodeable) value = new ExtensionObject(value);
            return new DataValue(new Variant(value), StatusCodes.Good, DateTime.UtcNow, DateTime.UtcNow);
        }

        public StatusCode SetValue(RequestContext context, ModelMapping mapping, DataValue value)
        {
            object target = mapping.Instance;
            // Walks every property except the last to reach the object that owns the target
            // property. For the path ServerStatus, State, the loop reads model.ServerStatus and
            // the setter is then called on that object. A null owner ends the write with
            // BadNotWritable.
            for (int ii = 0; ii < mapping.Path.Count - 1; ii++)
            {
                target = mapping.Path[ii].GetValue(target, null);
                if (target == null) return StatusCodes.BadNotWritable;
            }
            System.Reflection.PropertyInfo last = mapping.Path[mapping.Path.Count - 1];
            // Properties with only a getter, such as ServerModel.NamespaceArray, are refused here
            // with BadNotWritable.
            if (!last.CanWrite) return StatusCodes.BadNotWritable;
            // A null DataValue or a null value gives null input, which skips conversion and goes
            // straight to the setter. An ExtensionObject is unwrapped, so its Body is the thing
            // matched against the property type.
            object input = value?.Value;
            if (input is ExtensionObject e) input = e.Body;
            try
            {
                if (input != null && !last.PropertyType.IsInstanceOfType(input))
                {
                    // Conversion runs only when the input is not already an instance of the
                    // property type. Nullable<T> converts to T. Enums use Enum.ToObject, so an int
                    // 2 becomes the member with value 2. Anything else goes through
                    // Convert.ChangeType with the invariant culture, so the string "1.5" becomes
                    // 1.5 on a double property in any locale.
                    Type type = Nullable.GetUnderlyingType(last.PropertyType) ?? last.PropertyType;
                    input = type.IsEnum ? Enum.ToObject(type, input) : Convert.ChangeType(input, type, System.Globalization.CultureInfo.InvariantCulture);
                }
                last.SetValue(target, input, null);
            }
            catch (Exception ex) when (ex is InvalidCastException || ex is FormatException || ex is OverflowException)
            {
                // Only cast, format and overflow failures map to BadTypeMismatch; for example, a
                // uint 300 written to a byte property overflows. Other exception types are not
                // caught here.
                return StatusCodes.BadTypeMismatch;
            }
            return StatusCodes.Good;
        }
    }

    /// <summary>The base of all variable models.</summary>
    public class BaseVariableModel : ModelControllerBase
    {
        public BaseVariableModel() { }
        public BaseVariableModel(BaseVariableModel template)
        {
            // A null template leaves Value null. Otherwise the reference is shared with the
            // template, so a mutable object held in Value is seen by both models.
            if (template != null) Value = template.Value;
        }

        /// <summary>The value of the variable (the derived models read it as their typed value).</summary>
        public object Value { get; set; }
    }

    /// <summary>The base of data variable models.</summary>
    [UaTypeDefinition(NodeId = 63u, NamespaceUri = Namespaces.OpcUa)]
    public class BaseDataVariableModel : BaseVariableModel
    {
        /// <summary>
        /// Each parameterless constructor in these models chains to its template constructor with
        /// null, so the template constructor is the one place where fields get their starting
        /// values.
        /// </summary>
        public BaseDataVariableModel() : this(null) { }
        public BaseDataVariableModel(BaseDataVariableModel template) : base(template) { }
    }

    /// <summary>A variable holding one of a list of values.</summary>
    public class SelectionListModel<T> : BaseDataVariableModel
    {
        public SelectionListModel() : this(null) { }
        public SelectionListModel(SelectionListModel<T> template) : base(template)
        {
            // Selections is shared as the same array reference. SelectionDescriptions is not
            // copied and stays null on the new instance.
            if (template != null) { Selections = template.Selections; RestrictToList = template.RestrictToList; }
        }

        public T[] Selections { get; set; }
        public LocalizedText[] SelectionDescriptions { get; set; }
        public bool RestrictToList { get; set; }
    }

    /// <summary>A discrete item variable.</summary>
    [UaTypeDefinition(NodeId = 2372u, NamespaceUri = Namespaces.OpcUa)]
    public class DiscreteItemModel : BaseDataVariableModel
    {
        public DiscreteItemModel() : this(null) { }
        public DiscreteItemModel(DiscreteItemModel template) : base(template) { }
    }

    /// <summary>A state variable of a state machine.</summary>
    [UaTypeDefinition(NodeId = 2755u, NamespaceUri = Namespaces.OpcUa)]
    public class StateVariableModel : BaseDataVariableModel
    {
        public StateVariableModel() : this(null) { }
        public StateVariableModel(StateVariableModel template) : base(template)
        {
            // The base constructor copies Value; this copies the four state fields. With a null
            // template, Id and Name stay null and Number stays 0.
            if (template != null) { Id = template.Id; Name = template.Name; Number = template.Number; EffectiveDisplayName = template.EffectiveDisplayName; }
        }

        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public NodeId Id { get; set; }
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public QualifiedName Name { get; set; }
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public uint Number { get; set; }
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public LocalizedText EffectiveDisplayName { get; set; }
    }

    /// <summary>A transition variable of a state machine.</summary>
    [UaTypeDefinition(NodeId = 2762u, NamespaceUri = Namespaces.OpcUa)]
    public class TransitionVariableModel : BaseDataVariableModel
    {
        public TransitionVariableModel() : this(null) { }
        public TransitionVariableModel(TransitionVariableModel template) : base(template)
        {
            // With a null template, TransitionTime stays DateTime.MinValue and Number stays 0.
            if (template != null) { Id = template.Id; Name = template.Name; Number = template.Number; TransitionTime = template.TransitionTime; }
        }

        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public NodeId Id { get; set; }
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public QualifiedName Name { get; set; }
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public uint Number { get; set; }
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public DateTime TransitionTime { get; set; }
    }

    /// <summary>
    /// Adds only its own type definition attribute to StateVariableModel; construction and copying
    /// go entirely through the base.
    /// </summary>
    [UaTypeDefinition(NodeId = 2760u, NamespaceUri = Namespaces.OpcUa)]
    public class FiniteStateVariableModel : StateVariableModel
    {
        public FiniteStateVariableModel() : this(null) { }
        public FiniteStateVariableModel(FiniteStateVariableModel template) : base(template) { }
    }

    /// <summary>
    /// Adds only its own type definition attribute; copying is done by TransitionVariableModel.
    /// </summary>
    [UaTypeDefinition(NodeId = 2767u, NamespaceUri = Namespaces.OpcUa)]
    public class FiniteTransitionVariableModel : TransitionVariableModel
    {
        public FiniteTransitionVariableModel() : this(null) { }
        public FiniteTransitionVariableModel(FiniteTransitionVariableModel template) : base(template) { }
    }

    /// <summary>An alarm rate variable of the alarm metrics.</summary>
    [UaTypeDefinition(NodeId = 17277u, NamespaceUri = Namespaces.OpcUa)]
    public class AlarmRateVariableModel : BaseDataVariableModel
    {
        public AlarmRateVariableModel() : this(null) { }
        public AlarmRateVariableModel(AlarmRateVariableModel template) : base(template)
        {
            // Only Rate is copied here; the base copies Value.
            if (template != null) Rate = template.Rate;
        }

        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public ushort Rate { get; set; }
    }

    /// <summary>The server status variable of the Server object.</summary>
    [UaTypeDefinition(NodeId = 2138u, NamespaceUri = Namespaces.OpcUa)]
    public class ServerModel : BaseObjectModel
    {
        /// <summary>
        /// A new server model starts with an empty BuildInfo and State Running. ServiceLevel is 0,
        /// Auditing is false and EstimatedReturnTime is DateTime.MinValue until they are set.
        /// </summary>
        public ServerModel(ServerManager server)
        {
            Server = server;
            ServerStatus = new ServerStatusDataType { BuildInfo = new BuildInfo(), State = ServerState.Running };
            ServerCapabilities = new ServerCapabilitiesModel();
        }

        public ServerManager Server { get; private set; }
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public ServerStatusDataType ServerStatus { get; set; }
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public byte ServiceLevel { get; set; }
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public bool Auditing { get; set; }
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public DateTime EstimatedReturnTime { get; set; }
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public ServerCapabilitiesModel ServerCapabilities { get; set; }
        /// <summary>
        /// Computed from Server.NamespaceUris on each read. Because it has no setter, a mapped
        /// write is refused by DefaultModelMapper.SetValue.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public string[] NamespaceArray { get { return Server.NamespaceUris.ToArray(); } }
        /// <summary>The methods of the Server object (GetMonitoredItems, ResendData, ...).</summary>
        public IServerMethods ServerMethods { get; set; }
    }

    /// <summary>The ServerDiagnostics object of the Server object.</summary>
    public class ServerDiagnosticsModel : BaseObjectModel
    {
        /// <summary>
        /// Only the summary object is created here; EnabledFlag starts false.
        /// </summary>
        public ServerDiagnosticsModel(ServerManager server)
        {
            Server = server;
            ServerDiagnosticsSummary = new ServerDiagnosticsSummaryDataType();
        }

        public ServerManager Server { get; private set; }
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public ServerDiagnosticsSummaryDataType ServerDiagnosticsSummary { get; set; }
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public bool EnabledFlag { get; set; }
    }

    /// <summary>The diagnostics object of one session.</summary>
    public class SessionDiagnosticsObjectModel : BaseObjectModel
    {
        /// <summary>
        /// Both diagnostics objects are created up front, so a mapping path that walks into them
        /// finds non-null owners.
        /// </summary>
        public SessionDiagnosticsObjectModel(ServerManager server)
        {
            Server = server;
            SessionDiagnostics = new SessionDiagnosticsDataType();
            SessionSecurityDiagnostics = new SessionSecurityDiagnosticsDataType();
        }

        public ServerManager Server { get; private set; }
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public SessionDiagnosticsDataType SessionDiagnostics { get; set; }
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public SessionSecurityDiagnosticsDataType SessionSecurityDiagnostics { get; set; }
    }

    /// <summary>The diagnostics variable of one subscription.</summary>
    public class SubscriptionDiagnosticsModel : SubscriptionDiagnosticsDataType
    {
        /// <summary>
        /// It derives from the data type rather than ModelControllerBase, so it declares its own
        /// ModelHandle.
        /// </summary>
        public SubscriptionDiagnosticsModel(ServerManager server) { Server = server; }
        public ServerManager Server { get; private set; }
        public ModelHandle ModelHandle { get; set; }
    }

    /// <summary>A file object.</summary>
    [UaTypeDefinition(NodeId = 11575u, NamespaceUri = Namespaces.OpcUa)]
    public class FileModel : BaseObjectModel, IMethodDispatcher
    {
        public FileModel() : this(null) { }
        public FileModel(FileModel template) : base(template)
        {
            // The copy includes OpenCount, so a copy starts out reporting the template's open
            // count.
            if (template != null) { Size = template.Size; Writable = template.Writable; UserWritable = template.UserWritable; OpenCount = template.OpenCount; MimeType = template.MimeType; }
        }

        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public ulong Size { get; set; }
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public bool Writable { get; set; }
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public bool UserWritable { get; set; }
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public ushort OpenCount { get; set; }
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public string MimeType { get; set; }
        public IFileMethods FileMethods { get; set; }

        /// <summary>
        /// Every method on the object gets the same dispatcher. objectId and methodId are ignored,
        /// and DispatchMethod chooses by the method declaration id.
        /// </summary>
        public virtual CallMethodEventHandler GetMethodDispatcher(RequestContext context, NodeId objectId, NodeId methodId) => DispatchMethod;

        /// <summary>Dispatches Open, Close, Read, Write, GetPosition and SetPosition (ids 11580-11593).</summary>
        public virtual StatusCode DispatchMethod(RequestContext context, MethodHandle methodHandle, IList<Variant> inputArguments, List<StatusCode> inputArgumentResults, List<Variant> outputArguments)
        {
            // FileMethods wins when set; otherwise the model itself is used if it implements
            // IFileMethods, as TrustListModel does. With neither, every call returns
            // BadUserAccessDenied.
            IFileMethods methods = FileMethods ?? this as IFileMethods;
            if (methods == null) return StatusCodes.BadUserAccessDenied;
            NodeId id = methodHandle.MethodDeclarationId;
            // Ids are compared in namespace 0. Arguments are read by position, so inputArguments
            // must hold every input the method uses. outputArguments must already have a slot 0,
            // because it is assigned by index rather than added.
            if (id == new NodeId(11580u, 0))
            {
                StatusCode result = methods.Open(context, this, inputArguments[0].ToByte(), out uint fileHandle);
                // The output slot is filled only on a Good result; a Bad result leaves it as the
                // caller provided it.
                if (result.IsGood()) outputArguments[0] = new Variant(fileHandle);
                return result;
            }
            if (id == new NodeId(11583u, 0)) return methods.Close(context, this, inputArguments[0].ToUInt32());
            if (id == new NodeId(11585u, 0))
            {
                StatusCode result = methods.Read(context, this, inputArguments[0].ToUInt32(), inputArguments[1].ToInt32(), out byte[] data);
                if (result.IsGood()) outputArguments[0] = new Variant(data);
                return result;
            }
            if (id == new NodeId(11588u, 0)) return methods.Write(context, this, inputArguments[0].ToUInt32(), inputArguments[1].ToByteString());
            if (id == new NodeId(11590u, 0))
            {
                StatusCode result = methods.GetPosition(context, this, inputArguments[0].ToUInt32(), out ulong position);
                if (result.IsGood()) outputArguments[0] = new Variant(position);
                return result;
            }
            if (id == new NodeId(11593u, 0)) return methods.SetPosition(context, this, inputArguments[0].ToUInt32(), inputArguments[1].ToUInt64());
            // Any other declaration id, including the same number in another namespace, gets
            // BadMethodInvalid.
            return StatusCodes.BadMethodInvalid;
        }
    }

    /// <summary>A file directory object.</summary>
    [UaTypeDefinition(NodeId = 13353u, NamespaceUri = Namespaces.OpcUa)]
    public class FileDirectoryModel : FolderModel
    {
        public FileDirectoryModel() : this(null) { }
        public FileDirectoryModel(FileDirectoryModel template) : base(template) { }
    }

    /// <summary>Arguments of TrustListModel.ReadTrustListRequested.</summary>
    public class ReadTrustListEventArgs : EventArgs
    {
        public RequestContext Context { get; set; }
        public uint Masks { get; set; }
        public TrustListDataType TrustList { get; set; }
        public StatusCode StatusCode { get; set; }
    }

    /// <summary>Arguments of TrustListModel.WriteTrustListRequested.</summary>
    public class WriteTrustListEventArgs : EventArgs
    {
        public RequestContext Context { get; set; }
        public TrustListDataType TrustList { get; set; }
        /// <summary>
        /// Result and StatusCode read and write one value, so a handler may set either.
        /// </summary>
        public StatusCode Result { get => StatusCode; set => StatusCode = value; }
        public StatusCode StatusCode { get; set; }
        /// <summary>
        /// TrustListModel.WriteTrustList does not read RestartRequired; it returns only Result.
        /// </summary>
        public bool RestartRequired { get; set; }
    }

    /// <summary>Arguments of TrustListModel.AddCertificateRequested.</summary>
    public class CertificateAddedEventArgs : EventArgs
    {
        public RequestContext Context { get; set; }
        public ICertificate Certificate { get; set; }
        public bool IsTrusted { get; set; }
        /// <summary>
        /// IsTrustedCertificate is a second name for IsTrusted; TrustListModel fills it through
        /// this alias.
        /// </summary>
        public bool IsTrustedCertificate { get => IsTrusted; set => IsTrusted = value; }
        public StatusCode Result { get => StatusCode; set => StatusCode = value; }
        public StatusCode StatusCode { get; set; }
    }

    /// <summary>Arguments of TrustListModel.RemoveCertificateRequested.</summary>
    public class RemoveCertificateEventArgs : EventArgs
    {
        public RequestContext Context { get; set; }
        public string Thumbprint { get; set; }
        public bool IsTrusted { get; set; }
        public bool IsTrustedCertificate { get => IsTrusted; set => IsTrusted = value; }
        public StatusCode Result { get => StatusCode; set => StatusCode = value; }
        public StatusCode StatusCode { get; set; }
    }

    /// <summary>The trust list of a certificate group.</summary>
    [UaTypeDefinition(NodeId = 12522u, NamespaceUri = Namespaces.OpcUa)]
    public class TrustListModel : FileModel, IFileMethods
    {
        /// <summary>
        /// Maps each open handle to its in-memory file. m_writing holds the mode for the same
        /// handles, and both dictionaries are changed together under the lock on m_open.
        /// </summary>
        private readonly Dictionary<uint, System.IO.MemoryStream> m_open = new Dictionary<uint, System.IO.MemoryStream>();
        private readonly Dictionary<uint, bool> m_writing = new Dictionary<uint, bool>();
        /// <summary>
        /// Pre-incremented in Open, so the first handle is 1 and 0 is not handed out before the
        /// counter wraps. 0 is also what Open leaves in fileHandle when it refuses.
        /// </summary>
        private uint m_nextHandle;

        public TrustListModel() : this(null) { }
        public TrustListModel(TrustListModel template) : base(template) { }

        /// <summary>Opens the trust list as a file: for reading (mode bit 1) it holds the serialized trust list.</summary>
        public StatusCode Open(RequestContext context, FileModel model, byte mode, out uint fileHandle)
        {
            fileHandle = 0;
            // Only the bit with value 2 selects writing: mode 1 opens for reading, and mode 2 or 3
            // opens for writing. Writing needs Writable; UserWritable is not checked here.
            bool write = (mode & 2) != 0;
            if (write && !Writable) return StatusCodes.BadNotWritable;
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            // A read handle gets the whole trust list serialized up front and rewound to 0, so
            // later Reads page through those fixed bytes. A write handle starts with an empty
            // stream.
            if (!write)
            {
                TrustListDataType list = ReadTrustList(context, 0x0F);
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(stream, list);
                stream.Position = 0;
            }
            lock (m_open)
            {
                // Handle allocation and both dictionaries change inside one lock, so concurrent
                // Opens never share a handle. Size comes from the stream just opened, so it is 0
                // after opening for writing.
                fileHandle = ++m_nextHandle;
                m_open[fileHandle] = stream;
                m_writing[fileHandle] = write;
                OpenCount = (ushort)m_open.Count;
                Size = (ulong)stream.Length;
            }
            return StatusCodes.Good;
        }

        private System.IO.MemoryStream Get(uint fileHandle)
        {
            // Only the lookup is locked. An unknown or closed handle gives null, which the callers
            // turn into BadInvalidArgument.
            lock (m_open) return m_open.TryGetValue(fileHandle, out System.IO.MemoryStream stream) ? stream : null;
        }

        public StatusCode Read(RequestContext context, FileModel model, uint fileHandle, int length, out byte[] data)
        {
            data = null;
            System.IO.MemoryStream stream = Get(fileHandle);
            if (stream == null) return StatusCodes.BadInvalidArgument;
            // The request is clamped to the bytes left. A 100 byte stream at position 90 asked for
            // 50 returns 10 bytes, a negative length returns none, and at the end a Good empty
            // array comes back.
            byte[] buffer = new byte[Math.Max(0, Math.Min(length, (int)(stream.Length - stream.Position)))];
            stream.Read(buffer, 0, buffer.Length);
            data = buffer;
            return StatusCodes.Good;
        }

        public StatusCode Write(RequestContext context, FileModel model, uint fileHandle, byte[] data)
        {
            System.IO.MemoryStream stream = Get(fileHandle);
            if (stream == null) return StatusCodes.BadInvalidArgument;
            // A handle opened for reading is refused with BadInvalidState. Bytes go at the current
            // position, so after SetPosition earlier bytes are overwritten; null data writes
            // nothing.
            lock (m_open) if (!m_writing[fileHandle]) return StatusCodes.BadInvalidState;
            stream.Write(data ?? new byte[0], 0, data?.Length ?? 0);
            return StatusCodes.Good;
        }

        public StatusCode GetPosition(RequestContext context, FileModel model, uint fileHandle, out ulong position)
        {
            System.IO.MemoryStream stream = Get(fileHandle);
            // An unknown handle reports position 0 together with BadInvalidArgument.
            position = stream == null ? 0 : (ulong)stream.Position;
            return stream == null ? (StatusCode)StatusCodes.BadInvalidArgument : (StatusCode)StatusCodes.Good;
        }

        public StatusCode SetPosition(RequestContext context, FileModel model, uint fileHandle, ulong position)
        {
            System.IO.MemoryStream stream = Get(fileHandle);
            if (stream == null) return StatusCodes.BadInvalidArgument;
            // Positions past the end are clamped, so 500 on a 120 byte stream becomes 120 and
            // SetPosition never grows the stream.
            stream.Position = (long)Math.Min(position, (ulong)stream.Length);
            return StatusCodes.Good;
        }

        /// <summary>Closes the file; a written trust list is handed to WriteTrustListRequested.</summary>
        public StatusCode Close(RequestContext context, FileModel model, uint fileHandle)
        {
            System.IO.MemoryStream stream;
            bool write;
            lock (m_open)
            {
                // The handle is removed under the lock before any decoding, so a second Close with
                // the same handle gets BadInvalidArgument and the decoding runs outside the lock.
                if (!m_open.TryGetValue(fileHandle, out stream)) return StatusCodes.BadInvalidArgument;
                write = m_writing[fileHandle];
                m_open.Remove(fileHandle);
                m_writing.Remove(fileHandle);
                OpenCount = (ushort)m_open.Count;
            }
            // Read handles, and write handles that received no bytes, close as Good without
            // raising WriteTrustListRequested.
            if (!write || stream.Length == 0) return StatusCodes.Good;
            stream.Position = 0;
            TrustListDataType list;
            // Decoding starts at position 0 wherever the last Write ended, and expects a
            // BinaryFormatter-serialized TrustListDataType like the bytes Open produces for
            // reading.
            try { list = (TrustListDataType)new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Deserialize(stream); }
            catch (System.Runtime.Serialization.SerializationException) { return StatusCodes.BadDecodingError; }
            StatusCode result = WriteTrustList(context, list);
            // LastUpdateTime moves only when the handler reports a Good result.
            if (result.IsGood()) LastUpdateTime = DateTime.UtcNow;
            return result;
        }

        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public DateTime LastUpdateTime { get; set; }
        public event EventHandler<ReadTrustListEventArgs> ReadTrustListRequested;
        public event EventHandler<WriteTrustListEventArgs> WriteTrustListRequested;
        public event EventHandler<CertificateAddedEventArgs> AddCertificateRequested;
        public event EventHandler<RemoveCertificateEventArgs> RemoveCertificateRequested;

        /// <summary>Raises ReadTrustListRequested and returns the trust list the handler filled.</summary>
        public TrustListDataType ReadTrustList(RequestContext context, uint masks)
        {
            // The args carry a list already marked with the requested masks, so with no subscriber
            // the caller gets that empty list back. A handler may fill it or replace e.TrustList.
            ReadTrustListEventArgs e = new ReadTrustListEventArgs { Context = context, Masks = masks, TrustList = new TrustListDataType { SpecifiedLists = masks } };
            ReadTrustListRequested?.Invoke(this, e);
            return e.TrustList;
        }

        public StatusCode WriteTrustList(RequestContext context, TrustListDataType trustList)
        {
            // The default result is BadNotSupported, so without a subscriber the write fails.
            // Several subscribers share one args object, and whichever sets Result last decides
            // the outcome.
            WriteTrustListEventArgs e = new WriteTrustListEventArgs { Context = context, TrustList = trustList, Result = StatusCodes.BadNotSupported };
            WriteTrustListRequested?.Invoke(this, e);
            return e.Result;
        }

        public StatusCode AddCertificate(RequestContext context, ICertificate certificate, bool isTrusted)
        {
            // Same pattern as WriteTrustList: BadNotSupported unless some handler sets Result.
            CertificateAddedEventArgs e = new CertificateAddedEventArgs { Context = context, Certificate = certificate, IsTrustedCertificate = isTrusted, Result = StatusCodes.BadNotSupported };
            AddCertificateRequested?.Invoke(this, e);
            return e.Result;
        }

        public StatusCode RemoveCertificate(RequestContext context, string thumbprint, bool isTrusted)
        {
            // Also BadNotSupported unless a handler sets Result; the certificate is named by
            // thumbprint only.
            RemoveCertificateEventArgs e = new RemoveCertificateEventArgs { Context = context, Thumbprint = thumbprint, IsTrustedCertificate = isTrusted, Result = StatusCodes.BadNotSupported };
            RemoveCertificateRequested?.Invoke(this, e);
            return e.Result;
        }
    }

    /// <summary>A certificate group of the server configuration.</summary>
    [UaTypeDefinition(NodeId = 12555u, NamespaceUri = Namespaces.OpcUa)]
    public class CertificateGroupModel : BaseObjectModel
    {
        public CertificateGroupModel() : this(null) { }
        public CertificateGroupModel(CertificateGroupModel template) : base(template)
        {
            // The constructor always creates a trust list. From a template it builds a new
            // TrustListModel that copies only the FileModel fields, so event subscriptions and
            // open handles stay with the template's list. A template whose TrustList is null gives
            // a default list.
            TrustList = template != null ? new TrustListModel(template.TrustList) : new TrustListModel();
            // CertificateTypes is shared as the same array, and Group as the same object.
            if (template != null) { CertificateTypes = template.CertificateTypes; Group = template.Group; }
        }

        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public TrustListModel TrustList { get; set; }
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public NodeId[] CertificateTypes { get; set; }
        /// <summary>The application's certificate group this model shows.</summary>
        public CertificateGroup Group { get; set; }
    }

    /// <summary>The base of all event models.</summary>
    [UaTypeDefinition(NodeId = 2041u, NamespaceUri = Namespaces.OpcUa)]
    public class BaseEventModel : BaseObjectModel
    {
        public BaseEventModel() : this(null) { }
        public BaseEventModel(BaseEventModel template) : base(template)
        {
            // EventId is not copied, so a copy starts with a null EventId.
            if (template == null) return;
            EventType = template.EventType; SourceNode = template.SourceNode; SourceName = template.SourceName; Time = template.Time;
            ReceiveTime = template.ReceiveTime; Message = template.Message; Severity = template.Severity;
        }

        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public byte[] EventId { get; set; }
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public NodeId EventType { get; set; }
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public NodeId SourceNode { get; set; }
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public string SourceName { get; set; }
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public DateTime Time { get; set; }
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public DateTime ReceiveTime { get; set; }
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public LocalizedText Message { get; set; }
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public ushort Severity { get; set; }

        /// <summary>Copies the fields into the event (only those some subscriber selects).</summary>
        public virtual void UpdateEvent(GenericEvent e)
        {
            // EventId and EventType overwrite the event only when set; the remaining fields are
            // always written, even when null.
            if (EventId != null) e.EventId = EventId;
            if (!NodeId.IsNull(EventType)) e.EventType = EventType;
            e.SourceNode = SourceNode;
            e.SourceName = SourceName;
            // An unset time, DateTime.MinValue, is replaced by the current UTC time, so a model
            // built without times still produces timestamped events.
            e.Time = Time == DateTime.MinValue ? DateTime.UtcNow : Time;
            e.ReceiveTime = ReceiveTime == DateTime.MinValue ? DateTime.UtcNow : ReceiveTime;
            e.Message = Message;
            e.Severity = Severity;
        }

        /// <summary>Creates the GenericEvent for this model.</summary>
        public GenericEvent CreateEvent(FilterManager manager, bool useModelEventId)
        {
            GenericEvent e = new GenericEvent(manager);
            // Without useModelEventId, a null id goes to Initialize, and a null EventType falls
            // back to BaseEventType. Severity is cast to EventSeverity as its raw number.
            // UpdateEvent then copies the model fields onto the event.
            e.Initialize(useModelEventId ? EventId : null, EventType ?? ObjectTypeIds.BaseEventType, SourceNode, SourceName, (EventSeverity)Severity, Message);
            UpdateEvent(e);
            return e;
        }
    }

    /// <summary>A condition event.</summary>
    [UaTypeDefinition(NodeId = 2782u, NamespaceUri = Namespaces.OpcUa)]
    public class ConditionModel : BaseEventModel
    {
        public ConditionModel() : this(null) { }
        /// <summary>
        /// ConditionName, Retain and ConditionMethods are not copied from the template; only the
        /// BaseEventModel fields are.
        /// </summary>
        public ConditionModel(ConditionModel template) : base(template) { }
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public string ConditionName { get; set; }
        [UaInstanceDeclaration(NamespaceUri = Namespaces.OpcUa)] public bool Retain { get; set; }
        public IConditionMethods ConditionMethods { get; set; }
    }

    /// <summary>
    /// Adds only its type definition attribute to ConditionModel.
    /// </summary>
    [UaTypeDefinition(NodeId = 2881u, NamespaceUri = Namespaces.OpcUa)]
    public class AcknowledgeableConditionModel : ConditionModel
    {
        public AcknowledgeableConditionModel() : this(null) { }
        public AcknowledgeableConditionModel(AcknowledgeableConditionModel template) : base(template) { }
    }

    [UaTypeDefinition(NodeId = 2915u, NamespaceUri = Namespaces.OpcUa)]
    public class AlarmConditionModel : AcknowledgeableConditionModel
    {
        public AlarmConditionModel() : this(null) { }
        public AlarmConditionModel(AlarmConditionModel template) : base(template) { }
    }

    [UaTypeDefinition(NodeId = 2830u, NamespaceUri = Namespaces.OpcUa)]
    public class DialogConditionModel : AcknowledgeableConditionModel
    {
        public DialogConditionModel() : this(null) { }
        public DialogConditionModel(DialogConditionModel template) : base(template) { }
    }
}
