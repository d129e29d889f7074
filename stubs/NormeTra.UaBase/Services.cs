// Stand-in for the OPC UA stack base library: service request, response and structure classes as plain data.
using System;
using System.Collections.Generic;

namespace NormeTra.UaBase
{
    [Serializable]
    public partial class RequestHeader
    {
        /// <summary>
        /// Clone here is a plain MemberwiseClone, so the copy shares every reference member with
        /// the source: AuthenticationToken, AdditionalHeader and any headers or collections. The
        /// library's generated Clone copies such members deeply. In this stub, changing a nested
        /// object or list on a clone also changes the original. The same shallow Clone is used by
        /// every class in this file that defines one.
        /// </summary>
        public object Clone() => MemberwiseClone();
        public NodeId AuthenticationToken { get; set; }
        public DateTime Timestamp { get; set; }
        public uint RequestHandle { get; set; }
        public uint ReturnDiagnostics { get; set; }
        public string AuditEntryId { get; set; }
        public uint TimeoutHint { get; set; }
        public ExtensionObject AdditionalHeader { get; set; }
    }

    [Serializable]
    public partial class ResponseHeader
    {
        public object Clone() => MemberwiseClone();
        public DateTime Timestamp { get; set; }
        public uint RequestHandle { get; set; }
        public StatusCode ServiceResult { get; set; }
        public DiagnosticInfo ServiceDiagnostics { get; set; }
        public StringCollection StringTable { get; set; } = new StringCollection();
        public ExtensionObject AdditionalHeader { get; set; }
    }

    [Serializable]
    public partial class ServiceFault : IServiceResponse
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(395u, 0);
        public ResponseHeader ResponseHeader { get; set; } = new ResponseHeader();
    }

    [Serializable]
    public class ApplicationDescriptionCollection : List<ApplicationDescription>
    {
        public ApplicationDescriptionCollection() { }
        public ApplicationDescriptionCollection(int capacity) : base(capacity) { }
        public ApplicationDescriptionCollection(IEnumerable<ApplicationDescription> items) : base(items) { }
    }

    [Serializable]
    public partial class ApplicationDescription : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        /// <summary>
        /// This structure type, and the other non-service structures in this file, reports
        /// NodeId.Null as its TypeId. The library's generated types return their own data type id.
        /// Code that picks a type by TypeId cannot tell these structures apart here. None of them
        /// defines Encode or Decode, unlike the library's encodeable types, so they carry data only
        /// and cannot be written or read through an encoder.
        /// </summary>
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public string ApplicationUri { get; set; }
        public string ProductUri { get; set; }
        public LocalizedText ApplicationName { get; set; }
        public ApplicationType ApplicationType { get; set; }
        public string GatewayServerUri { get; set; }
        public string DiscoveryProfileUri { get; set; }
        public StringCollection DiscoveryUrls { get; set; } = new StringCollection();
    }

    [Serializable]
    public class UserTokenPolicyCollection : List<UserTokenPolicy>
    {
        public UserTokenPolicyCollection() { }
        public UserTokenPolicyCollection(int capacity) : base(capacity) { }
        public UserTokenPolicyCollection(IEnumerable<UserTokenPolicy> items) : base(items) { }
    }

    [Serializable]
    public partial class UserTokenPolicy : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public string PolicyId { get; set; }
        public UserTokenType TokenType { get; set; }
        public string IssuedTokenType { get; set; }
        public string IssuerEndpointUrl { get; set; }
        public string SecurityPolicyUri { get; set; }
    }

    [Serializable]
    public class EndpointDescriptionCollection : List<EndpointDescription>
    {
        public EndpointDescriptionCollection() { }
        public EndpointDescriptionCollection(int capacity) : base(capacity) { }
        public EndpointDescriptionCollection(IEnumerable<EndpointDescription> items) : base(items) { }
    }

    [Serializable]
    public partial class EndpointDescription : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public string EndpointUrl { get; set; }
        public ApplicationDescription Server { get; set; } = new ApplicationDescription();
        public byte[] ServerCertificate { get; set; }
        public MessageSecurityMode SecurityMode { get; set; }
        public string SecurityPolicyUri { get; set; }
        public UserTokenPolicyCollection UserIdentityTokens { get; set; } = new UserTokenPolicyCollection();
        public string TransportProfileUri { get; set; }
        public byte SecurityLevel { get; set; }
    }

    [Serializable]
    public partial class SignatureData : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public string Algorithm { get; set; }
        public byte[] Signature { get; set; }
    }

    [Serializable]
    public class SignedSoftwareCertificateCollection : List<SignedSoftwareCertificate>
    {
        public SignedSoftwareCertificateCollection() { }
        public SignedSoftwareCertificateCollection(int capacity) : base(capacity) { }
        public SignedSoftwareCertificateCollection(IEnumerable<SignedSoftwareCertificate> items) : base(items) { }
    }

    [Serializable]
    public partial class SignedSoftwareCertificate : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public byte[] CertificateData { get; set; }
        public byte[] Signature { get; set; }
    }

    [Serializable]
    public partial class UserIdentityToken : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public string PolicyId { get; set; }
    }

    [Serializable]
    public partial class AnonymousIdentityToken : UserIdentityToken
    {
    }

    [Serializable]
    public partial class UserNameIdentityToken : UserIdentityToken
    {
        public string UserName { get; set; }
        public byte[] Password { get; set; }
        public string EncryptionAlgorithm { get; set; }
    }

    [Serializable]
    public partial class X509IdentityToken : UserIdentityToken
    {
        public byte[] CertificateData { get; set; }
    }

    [Serializable]
    public partial class IssuedIdentityToken : UserIdentityToken
    {
        public byte[] TokenData { get; set; }
        public string EncryptionAlgorithm { get; set; }
    }

    [Serializable]
    public partial class FindServersRequest : IServiceRequest
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(420u, 0);
        public RequestHeader RequestHeader { get; set; } = new RequestHeader();
        public string EndpointUrl { get; set; }
        public StringCollection LocaleIds { get; set; } = new StringCollection();
        public StringCollection ServerUris { get; set; } = new StringCollection();
    }

    [Serializable]
    public partial class FindServersResponse : IServiceResponse
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(423u, 0);
        public ResponseHeader ResponseHeader { get; set; } = new ResponseHeader();
        public ApplicationDescriptionCollection Servers { get; set; } = new ApplicationDescriptionCollection();
    }

    [Serializable]
    public partial class GetEndpointsRequest : IServiceRequest
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(426u, 0);
        public RequestHeader RequestHeader { get; set; } = new RequestHeader();
        public string EndpointUrl { get; set; }
        public StringCollection LocaleIds { get; set; } = new StringCollection();
        public StringCollection ProfileUris { get; set; } = new StringCollection();
    }

    [Serializable]
    public partial class GetEndpointsResponse : IServiceResponse
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(429u, 0);
        public ResponseHeader ResponseHeader { get; set; } = new ResponseHeader();
        public EndpointDescriptionCollection Endpoints { get; set; } = new EndpointDescriptionCollection();
    }

    [Serializable]
    public partial class CreateSessionRequest : IServiceRequest
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(459u, 0);
        public RequestHeader RequestHeader { get; set; } = new RequestHeader();
        public ApplicationDescription ClientDescription { get; set; } = new ApplicationDescription();
        public string ServerUri { get; set; }
        public string EndpointUrl { get; set; }
        public string SessionName { get; set; }
        public byte[] ClientNonce { get; set; }
        public byte[] ClientCertificate { get; set; }
        public double RequestedSessionTimeout { get; set; }
        public uint MaxResponseMessageSize { get; set; }
    }

    [Serializable]
    public partial class CreateSessionResponse : IServiceResponse
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(462u, 0);
        public ResponseHeader ResponseHeader { get; set; } = new ResponseHeader();
        public NodeId SessionId { get; set; }
        public NodeId AuthenticationToken { get; set; }
        public double RevisedSessionTimeout { get; set; }
        public byte[] ServerNonce { get; set; }
        public byte[] ServerCertificate { get; set; }
        public EndpointDescriptionCollection ServerEndpoints { get; set; } = new EndpointDescriptionCollection();
        public SignedSoftwareCertificateCollection ServerSoftwareCertificates { get; set; } = new SignedSoftwareCertificateCollection();
        public SignatureData ServerSignature { get; set; } = new SignatureData();
        public uint MaxRequestMessageSize { get; set; }
    }

    [Serializable]
    public partial class ActivateSessionRequest : IServiceRequest
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(465u, 0);
        public RequestHeader RequestHeader { get; set; } = new RequestHeader();
        public SignatureData ClientSignature { get; set; } = new SignatureData();
        public SignedSoftwareCertificateCollection ClientSoftwareCertificates { get; set; } = new SignedSoftwareCertificateCollection();
        public StringCollection LocaleIds { get; set; } = new StringCollection();
        public ExtensionObject UserIdentityToken { get; set; }
        public SignatureData UserTokenSignature { get; set; } = new SignatureData();
    }

    [Serializable]
    public partial class ActivateSessionResponse : IServiceResponse
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(468u, 0);
        public ResponseHeader ResponseHeader { get; set; } = new ResponseHeader();
        public byte[] ServerNonce { get; set; }
        public StatusCodeCollection Results { get; set; } = new StatusCodeCollection();
        /// <summary>
        /// DiagnosticInfos, like every DiagnosticInfoCollection property in this file, starts as
        /// null here. The other collection properties start as empty lists. The library's generated
        /// constructors create an empty DiagnosticInfoCollection. Code that reads Count or loops
        /// over these lists from a stub object must first allow for null.
        /// </summary>
        public DiagnosticInfoCollection DiagnosticInfos { get; set; }
    }

    [Serializable]
    public partial class CloseSessionRequest : IServiceRequest
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(471u, 0);
        public RequestHeader RequestHeader { get; set; } = new RequestHeader();
        public bool DeleteSubscriptions { get; set; }
    }

    [Serializable]
    public partial class CloseSessionResponse : IServiceResponse
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(474u, 0);
        public ResponseHeader ResponseHeader { get; set; } = new ResponseHeader();
    }

    [Serializable]
    public partial class CancelRequest : IServiceRequest
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(477u, 0);
        public RequestHeader RequestHeader { get; set; } = new RequestHeader();
        public uint RequestHandle { get; set; }
    }

    [Serializable]
    public partial class CancelResponse : IServiceResponse
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(480u, 0);
        public ResponseHeader ResponseHeader { get; set; } = new ResponseHeader();
        public uint CancelCount { get; set; }
    }

    [Serializable]
    public class AddNodesItemCollection : List<AddNodesItem>
    {
        public AddNodesItemCollection() { }
        public AddNodesItemCollection(int capacity) : base(capacity) { }
        public AddNodesItemCollection(IEnumerable<AddNodesItem> items) : base(items) { }
    }

    [Serializable]
    public partial class AddNodesItem : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public ExpandedNodeId ParentNodeId { get; set; }
        public NodeId ReferenceTypeId { get; set; }
        public ExpandedNodeId RequestedNewNodeId { get; set; }
        public QualifiedName BrowseName { get; set; }
        public NodeClass NodeClass { get; set; }
        public ExtensionObject NodeAttributes { get; set; }
        public ExpandedNodeId TypeDefinition { get; set; }
    }

    [Serializable]
    public class AddNodesResultCollection : List<AddNodesResult>
    {
        public AddNodesResultCollection() { }
        public AddNodesResultCollection(int capacity) : base(capacity) { }
        public AddNodesResultCollection(IEnumerable<AddNodesResult> items) : base(items) { }
    }

    [Serializable]
    public partial class AddNodesResult : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public StatusCode StatusCode { get; set; }
        public NodeId AddedNodeId { get; set; }
    }

    [Serializable]
    public partial class AddNodesRequest : IServiceRequest
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(486u, 0);
        public RequestHeader RequestHeader { get; set; } = new RequestHeader();
        public AddNodesItemCollection NodesToAdd { get; set; } = new AddNodesItemCollection();
    }

    [Serializable]
    public partial class AddNodesResponse : IServiceResponse
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(489u, 0);
        public ResponseHeader ResponseHeader { get; set; } = new ResponseHeader();
        public AddNodesResultCollection Results { get; set; } = new AddNodesResultCollection();
        public DiagnosticInfoCollection DiagnosticInfos { get; set; }
    }

    [Serializable]
    public class AddReferencesItemCollection : List<AddReferencesItem>
    {
        public AddReferencesItemCollection() { }
        public AddReferencesItemCollection(int capacity) : base(capacity) { }
        public AddReferencesItemCollection(IEnumerable<AddReferencesItem> items) : base(items) { }
    }

    [Serializable]
    public partial class AddReferencesItem : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public NodeId SourceNodeId { get; set; }
        public NodeId ReferenceTypeId { get; set; }
        public bool IsForward { get; set; }
        public string TargetServerUri { get; set; }
        public ExpandedNodeId TargetNodeId { get; set; }
        public NodeClass TargetNodeClass { get; set; }
    }

    [Serializable]
    public partial class AddReferencesRequest : IServiceRequest
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(492u, 0);
        public RequestHeader RequestHeader { get; set; } = new RequestHeader();
        public AddReferencesItemCollection ReferencesToAdd { get; set; } = new AddReferencesItemCollection();
    }

    [Serializable]
    public partial class AddReferencesResponse : IServiceResponse
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(495u, 0);
        public ResponseHeader ResponseHeader { get; set; } = new ResponseHeader();
        public StatusCodeCollection Results { get; set; } = new StatusCodeCollection();
        public DiagnosticInfoCollection DiagnosticInfos { get; set; }
    }

    [Serializable]
    public class DeleteNodesItemCollection : List<DeleteNodesItem>
    {
        public DeleteNodesItemCollection() { }
        public DeleteNodesItemCollection(int capacity) : base(capacity) { }
        public DeleteNodesItemCollection(IEnumerable<DeleteNodesItem> items) : base(items) { }
    }

    [Serializable]
    public partial class DeleteNodesItem : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public NodeId NodeId { get; set; }
        public bool DeleteTargetReferences { get; set; }
    }

    [Serializable]
    public partial class DeleteNodesRequest : IServiceRequest
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(498u, 0);
        public RequestHeader RequestHeader { get; set; } = new RequestHeader();
        public DeleteNodesItemCollection NodesToDelete { get; set; } = new DeleteNodesItemCollection();
    }

    [Serializable]
    public partial class DeleteNodesResponse : IServiceResponse
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(501u, 0);
        public ResponseHeader ResponseHeader { get; set; } = new ResponseHeader();
        public StatusCodeCollection Results { get; set; } = new StatusCodeCollection();
        public DiagnosticInfoCollection DiagnosticInfos { get; set; }
    }

    [Serializable]
    public class DeleteReferencesItemCollection : List<DeleteReferencesItem>
    {
        public DeleteReferencesItemCollection() { }
        public DeleteReferencesItemCollection(int capacity) : base(capacity) { }
        public DeleteReferencesItemCollection(IEnumerable<DeleteReferencesItem> items) : base(items) { }
    }

    [Serializable]
    public partial class DeleteReferencesItem : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public NodeId SourceNodeId { get; set; }
        public NodeId ReferenceTypeId { get; set; }
        public bool IsForward { get; set; }
        public ExpandedNodeId TargetNodeId { get; set; }
        public bool DeleteBidirectional { get; set; }
    }

    [Serializable]
    public partial class DeleteReferencesRequest : IServiceRequest
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(504u, 0);
        public RequestHeader RequestHeader { get; set; } = new RequestHeader();
        public DeleteReferencesItemCollection ReferencesToDelete { get; set; } = new DeleteReferencesItemCollection();
    }

    [Serializable]
    public partial class DeleteReferencesResponse : IServiceResponse
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(507u, 0);
        public ResponseHeader ResponseHeader { get; set; } = new ResponseHeader();
        public StatusCodeCollection Results { get; set; } = new StatusCodeCollection();
        public DiagnosticInfoCollection DiagnosticInfos { get; set; }
    }

    [Serializable]
    public partial class ViewDescription : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public NodeId ViewId { get; set; }
        public DateTime Timestamp { get; set; }
        public uint ViewVersion { get; set; }
    }

    [Serializable]
    public class BrowseDescriptionCollection : List<BrowseDescription>
    {
        public BrowseDescriptionCollection() { }
        public BrowseDescriptionCollection(int capacity) : base(capacity) { }
        public BrowseDescriptionCollection(IEnumerable<BrowseDescription> items) : base(items) { }
    }

    [Serializable]
    public partial class BrowseDescription : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public NodeId NodeId { get; set; }
        public BrowseDirection BrowseDirection { get; set; }
        public NodeId ReferenceTypeId { get; set; }
        public bool IncludeSubtypes { get; set; }
        public uint NodeClassMask { get; set; }
        public uint ResultMask { get; set; }
    }

    [Serializable]
    public class ReferenceDescriptionCollection : List<ReferenceDescription>
    {
        public ReferenceDescriptionCollection() { }
        public ReferenceDescriptionCollection(int capacity) : base(capacity) { }
        public ReferenceDescriptionCollection(IEnumerable<ReferenceDescription> items) : base(items) { }
    }

    [Serializable]
    public partial class ReferenceDescription : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public NodeId ReferenceTypeId { get; set; }
        public bool IsForward { get; set; }
        public ExpandedNodeId NodeId { get; set; }
        public QualifiedName BrowseName { get; set; }
        public LocalizedText DisplayName { get; set; }
        public NodeClass NodeClass { get; set; }
        public ExpandedNodeId TypeDefinition { get; set; }
    }

    [Serializable]
    public class BrowseResultCollection : List<BrowseResult>
    {
        public BrowseResultCollection() { }
        public BrowseResultCollection(int capacity) : base(capacity) { }
        public BrowseResultCollection(IEnumerable<BrowseResult> items) : base(items) { }
    }

    [Serializable]
    public partial class BrowseResult : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public StatusCode StatusCode { get; set; }
        public byte[] ContinuationPoint { get; set; }
        public ReferenceDescriptionCollection References { get; set; } = new ReferenceDescriptionCollection();
    }

    [Serializable]
    public partial class BrowseRequest : IServiceRequest
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(525u, 0);
        public RequestHeader RequestHeader { get; set; } = new RequestHeader();
        public ViewDescription View { get; set; } = new ViewDescription();
        public uint RequestedMaxReferencesPerNode { get; set; }
        public BrowseDescriptionCollection NodesToBrowse { get; set; } = new BrowseDescriptionCollection();
    }

    [Serializable]
    public partial class BrowseResponse : IServiceResponse
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(528u, 0);
        public ResponseHeader ResponseHeader { get; set; } = new ResponseHeader();
        public BrowseResultCollection Results { get; set; } = new BrowseResultCollection();
        public DiagnosticInfoCollection DiagnosticInfos { get; set; }
    }

    [Serializable]
    public partial class BrowseNextRequest : IServiceRequest
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(531u, 0);
        public RequestHeader RequestHeader { get; set; } = new RequestHeader();
        public bool ReleaseContinuationPoints { get; set; }
        public ByteStringCollection ContinuationPoints { get; set; } = new ByteStringCollection();
    }

    [Serializable]
    public partial class BrowseNextResponse : IServiceResponse
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(534u, 0);
        public ResponseHeader ResponseHeader { get; set; } = new ResponseHeader();
        public BrowseResultCollection Results { get; set; } = new BrowseResultCollection();
        public DiagnosticInfoCollection DiagnosticInfos { get; set; }
    }

    [Serializable]
    public class RelativePathElementCollection : List<RelativePathElement>
    {
        public RelativePathElementCollection() { }
        public RelativePathElementCollection(int capacity) : base(capacity) { }
        public RelativePathElementCollection(IEnumerable<RelativePathElement> items) : base(items) { }
    }

    [Serializable]
    public partial class RelativePathElement : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public NodeId ReferenceTypeId { get; set; }
        public bool IsInverse { get; set; }
        public bool IncludeSubtypes { get; set; }
        public QualifiedName TargetName { get; set; }
    }

    [Serializable]
    public partial class RelativePath : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public RelativePathElementCollection Elements { get; set; } = new RelativePathElementCollection();
    }

    [Serializable]
    public class BrowsePathCollection : List<BrowsePath>
    {
        public BrowsePathCollection() { }
        public BrowsePathCollection(int capacity) : base(capacity) { }
        public BrowsePathCollection(IEnumerable<BrowsePath> items) : base(items) { }
    }

    [Serializable]
    public partial class BrowsePath : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public NodeId StartingNode { get; set; }
        public RelativePath RelativePath { get; set; } = new RelativePath();
    }

    [Serializable]
    public class BrowsePathTargetCollection : List<BrowsePathTarget>
    {
        public BrowsePathTargetCollection() { }
        public BrowsePathTargetCollection(int capacity) : base(capacity) { }
        public BrowsePathTargetCollection(IEnumerable<BrowsePathTarget> items) : base(items) { }
    }

    [Serializable]
    public partial class BrowsePathTarget : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public ExpandedNodeId TargetId { get; set; }
        public uint RemainingPathIndex { get; set; }
    }

    [Serializable]
    public class BrowsePathResultCollection : List<BrowsePathResult>
    {
        public BrowsePathResultCollection() { }
        public BrowsePathResultCollection(int capacity) : base(capacity) { }
        public BrowsePathResultCollection(IEnumerable<BrowsePathResult> items) : base(items) { }
    }

    [Serializable]
    public partial class BrowsePathResult : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public StatusCode StatusCode { get; set; }
        public BrowsePathTargetCollection Targets { get; set; } = new BrowsePathTargetCollection();
    }

    [Serializable]
    public partial class TranslateBrowsePathsToNodeIdsRequest : IServiceRequest
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(552u, 0);
        public RequestHeader RequestHeader { get; set; } = new RequestHeader();
        public BrowsePathCollection BrowsePaths { get; set; } = new BrowsePathCollection();
    }

    [Serializable]
    public partial class TranslateBrowsePathsToNodeIdsResponse : IServiceResponse
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(555u, 0);
        public ResponseHeader ResponseHeader { get; set; } = new ResponseHeader();
        public BrowsePathResultCollection Results { get; set; } = new BrowsePathResultCollection();
        public DiagnosticInfoCollection DiagnosticInfos { get; set; }
    }

    [Serializable]
    public partial class RegisterNodesRequest : IServiceRequest
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(558u, 0);
        public RequestHeader RequestHeader { get; set; } = new RequestHeader();
        public NodeIdCollection NodesToRegister { get; set; } = new NodeIdCollection();
    }

    [Serializable]
    public partial class RegisterNodesResponse : IServiceResponse
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(561u, 0);
        public ResponseHeader ResponseHeader { get; set; } = new ResponseHeader();
        public NodeIdCollection RegisteredNodeIds { get; set; } = new NodeIdCollection();
    }

    [Serializable]
    public partial class UnregisterNodesRequest : IServiceRequest
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(564u, 0);
        public RequestHeader RequestHeader { get; set; } = new RequestHeader();
        public NodeIdCollection NodesToUnregister { get; set; } = new NodeIdCollection();
    }

    [Serializable]
    public partial class UnregisterNodesResponse : IServiceResponse
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(567u, 0);
        public ResponseHeader ResponseHeader { get; set; } = new ResponseHeader();
    }

    [Serializable]
    public class QueryDataSetCollection : List<QueryDataSet>
    {
        public QueryDataSetCollection() { }
        public QueryDataSetCollection(int capacity) : base(capacity) { }
        public QueryDataSetCollection(IEnumerable<QueryDataSet> items) : base(items) { }
    }

    [Serializable]
    public partial class QueryDataSet : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public ExpandedNodeId NodeId { get; set; }
        public ExpandedNodeId TypeDefinitionNode { get; set; }
        public VariantCollection Values { get; set; } = new VariantCollection();
    }

    [Serializable]
    public class ParsingResultCollection : List<ParsingResult>
    {
        public ParsingResultCollection() { }
        public ParsingResultCollection(int capacity) : base(capacity) { }
        public ParsingResultCollection(IEnumerable<ParsingResult> items) : base(items) { }
    }

    [Serializable]
    public partial class ParsingResult : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public StatusCode StatusCode { get; set; }
        public StatusCodeCollection DataStatusCodes { get; set; } = new StatusCodeCollection();
        public DiagnosticInfoCollection DataDiagnosticInfos { get; set; }
    }

    [Serializable]
    public class NodeTypeDescriptionCollection : List<NodeTypeDescription>
    {
        public NodeTypeDescriptionCollection() { }
        public NodeTypeDescriptionCollection(int capacity) : base(capacity) { }
        public NodeTypeDescriptionCollection(IEnumerable<NodeTypeDescription> items) : base(items) { }
    }

    [Serializable]
    public partial class NodeTypeDescription : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public ExpandedNodeId TypeDefinitionNode { get; set; }
        public bool IncludeSubTypes { get; set; }
        public QueryDataDescriptionCollection DataToReturn { get; set; } = new QueryDataDescriptionCollection();
    }

    [Serializable]
    public class QueryDataDescriptionCollection : List<QueryDataDescription>
    {
        public QueryDataDescriptionCollection() { }
        public QueryDataDescriptionCollection(int capacity) : base(capacity) { }
        public QueryDataDescriptionCollection(IEnumerable<QueryDataDescription> items) : base(items) { }
    }

    [Serializable]
    public partial class QueryDataDescription : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public RelativePath RelativePath { get; set; } = new RelativePath();
        public uint AttributeId { get; set; }
        public string IndexRange { get; set; }
    }

    [Serializable]
    public partial class QueryFirstRequest : IServiceRequest
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(613u, 0);
        public RequestHeader RequestHeader { get; set; } = new RequestHeader();
        public ViewDescription View { get; set; } = new ViewDescription();
        public NodeTypeDescriptionCollection NodeTypes { get; set; } = new NodeTypeDescriptionCollection();
        public ContentFilter Filter { get; set; } = new ContentFilter();
        public uint MaxDataSetsToReturn { get; set; }
        public uint MaxReferencesToReturn { get; set; }
    }

    [Serializable]
    public partial class QueryFirstResponse : IServiceResponse
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(616u, 0);
        public ResponseHeader ResponseHeader { get; set; } = new ResponseHeader();
        public QueryDataSetCollection QueryDataSets { get; set; } = new QueryDataSetCollection();
        public byte[] ContinuationPoint { get; set; }
        public ParsingResultCollection ParsingResults { get; set; } = new ParsingResultCollection();
        public DiagnosticInfoCollection DiagnosticInfos { get; set; }
        public ContentFilterResult FilterResult { get; set; } = new ContentFilterResult();
    }

    [Serializable]
    public partial class QueryNextRequest : IServiceRequest
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(619u, 0);
        public RequestHeader RequestHeader { get; set; } = new RequestHeader();
        public bool ReleaseContinuationPoint { get; set; }
        public byte[] ContinuationPoint { get; set; }
    }

    [Serializable]
    public partial class QueryNextResponse : IServiceResponse
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(622u, 0);
        public ResponseHeader ResponseHeader { get; set; } = new ResponseHeader();
        public QueryDataSetCollection QueryDataSets { get; set; } = new QueryDataSetCollection();
        public byte[] RevisedContinuationPoint { get; set; }
    }

    [Serializable]
    public class ReadValueIdCollection : List<ReadValueId>
    {
        public ReadValueIdCollection() { }
        public ReadValueIdCollection(int capacity) : base(capacity) { }
        public ReadValueIdCollection(IEnumerable<ReadValueId> items) : base(items) { }
    }

    [Serializable]
    public partial class ReadValueId : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public NodeId NodeId { get; set; }
        public uint AttributeId { get; set; }
        public string IndexRange { get; set; }
        public QualifiedName DataEncoding { get; set; }
    }

    [Serializable]
    public partial class ReadRequest : IServiceRequest
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(629u, 0);
        public RequestHeader RequestHeader { get; set; } = new RequestHeader();
        public double MaxAge { get; set; }
        public TimestampsToReturn TimestampsToReturn { get; set; }
        public ReadValueIdCollection NodesToRead { get; set; } = new ReadValueIdCollection();
    }

    [Serializable]
    public partial class ReadResponse : IServiceResponse
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(632u, 0);
        public ResponseHeader ResponseHeader { get; set; } = new ResponseHeader();
        public DataValueCollection Results { get; set; } = new DataValueCollection();
        public DiagnosticInfoCollection DiagnosticInfos { get; set; }
    }

    [Serializable]
    public class HistoryReadValueIdCollection : List<HistoryReadValueId>
    {
        public HistoryReadValueIdCollection() { }
        public HistoryReadValueIdCollection(int capacity) : base(capacity) { }
        public HistoryReadValueIdCollection(IEnumerable<HistoryReadValueId> items) : base(items) { }
    }

    [Serializable]
    public partial class HistoryReadValueId : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public NodeId NodeId { get; set; }
        public string IndexRange { get; set; }
        public QualifiedName DataEncoding { get; set; }
        public byte[] ContinuationPoint { get; set; }
    }

    [Serializable]
    public class HistoryReadResultCollection : List<HistoryReadResult>
    {
        public HistoryReadResultCollection() { }
        public HistoryReadResultCollection(int capacity) : base(capacity) { }
        public HistoryReadResultCollection(IEnumerable<HistoryReadResult> items) : base(items) { }
    }

    [Serializable]
    public partial class HistoryReadResult : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public StatusCode StatusCode { get; set; }
        public byte[] ContinuationPoint { get; set; }
        public ExtensionObject HistoryData { get; set; }
    }

    [Serializable]
    public partial class HistoryReadDetails : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
    }

    [Serializable]
    public partial class ReadEventDetails : HistoryReadDetails
    {
        public uint NumValuesPerNode { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public EventFilter Filter { get; set; } = new EventFilter();
    }

    [Serializable]
    public partial class ReadRawModifiedDetails : HistoryReadDetails
    {
        public bool IsReadModified { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public uint NumValuesPerNode { get; set; }
        public bool ReturnBounds { get; set; }
    }

    [Serializable]
    public partial class ReadProcessedDetails : HistoryReadDetails
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public double ProcessingInterval { get; set; }
        public NodeIdCollection AggregateType { get; set; } = new NodeIdCollection();
        public AggregateConfiguration AggregateConfiguration { get; set; } = new AggregateConfiguration();
    }

    [Serializable]
    public partial class ReadAtTimeDetails : HistoryReadDetails
    {
        public DateTimeCollection ReqTimes { get; set; } = new DateTimeCollection();
        public bool UseSimpleBounds { get; set; }
    }

    [Serializable]
    public partial class HistoryData : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public DataValueCollection DataValues { get; set; } = new DataValueCollection();
    }

    [Serializable]
    public class ModificationInfoCollection : List<ModificationInfo>
    {
        public ModificationInfoCollection() { }
        public ModificationInfoCollection(int capacity) : base(capacity) { }
        public ModificationInfoCollection(IEnumerable<ModificationInfo> items) : base(items) { }
    }

    [Serializable]
    public partial class ModificationInfo : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public DateTime ModificationTime { get; set; }
        public HistoryUpdateType UpdateType { get; set; }
        public string UserName { get; set; }
    }

    [Serializable]
    public partial class HistoryModifiedData : HistoryData
    {
        public ModificationInfoCollection ModificationInfos { get; set; } = new ModificationInfoCollection();
    }

    [Serializable]
    public partial class HistoryEvent : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public HistoryEventFieldListCollection Events { get; set; } = new HistoryEventFieldListCollection();
    }

    [Serializable]
    public class HistoryEventFieldListCollection : List<HistoryEventFieldList>
    {
        public HistoryEventFieldListCollection() { }
        public HistoryEventFieldListCollection(int capacity) : base(capacity) { }
        public HistoryEventFieldListCollection(IEnumerable<HistoryEventFieldList> items) : base(items) { }
    }

    [Serializable]
    public partial class HistoryEventFieldList : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public VariantCollection EventFields { get; set; } = new VariantCollection();
    }

    [Serializable]
    public partial class HistoryReadRequest : IServiceRequest
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(662u, 0);
        public RequestHeader RequestHeader { get; set; } = new RequestHeader();
        public ExtensionObject HistoryReadDetails { get; set; }
        public TimestampsToReturn TimestampsToReturn { get; set; }
        public bool ReleaseContinuationPoints { get; set; }
        public HistoryReadValueIdCollection NodesToRead { get; set; } = new HistoryReadValueIdCollection();
    }

    [Serializable]
    public partial class HistoryReadResponse : IServiceResponse
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(665u, 0);
        public ResponseHeader ResponseHeader { get; set; } = new ResponseHeader();
        public HistoryReadResultCollection Results { get; set; } = new HistoryReadResultCollection();
        public DiagnosticInfoCollection DiagnosticInfos { get; set; }
    }

    [Serializable]
    public class WriteValueCollection : List<WriteValue>
    {
        public WriteValueCollection() { }
        public WriteValueCollection(int capacity) : base(capacity) { }
        public WriteValueCollection(IEnumerable<WriteValue> items) : base(items) { }
    }

    [Serializable]
    public partial class WriteValue : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public NodeId NodeId { get; set; }
        public uint AttributeId { get; set; }
        public string IndexRange { get; set; }
        public DataValue Value { get; set; }
    }

    [Serializable]
    public partial class WriteRequest : IServiceRequest
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(671u, 0);
        public RequestHeader RequestHeader { get; set; } = new RequestHeader();
        public WriteValueCollection NodesToWrite { get; set; } = new WriteValueCollection();
    }

    [Serializable]
    public partial class WriteResponse : IServiceResponse
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(674u, 0);
        public ResponseHeader ResponseHeader { get; set; } = new ResponseHeader();
        public StatusCodeCollection Results { get; set; } = new StatusCodeCollection();
        public DiagnosticInfoCollection DiagnosticInfos { get; set; }
    }

    [Serializable]
    public partial class HistoryUpdateDetails : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public NodeId NodeId { get; set; }
    }

    [Serializable]
    public partial class UpdateDataDetails : HistoryUpdateDetails
    {
        public PerformUpdateType PerformInsertReplace { get; set; }
        public DataValueCollection UpdateValues { get; set; } = new DataValueCollection();
    }

    [Serializable]
    public partial class UpdateStructureDataDetails : HistoryUpdateDetails
    {
        public PerformUpdateType PerformInsertReplace { get; set; }
        public DataValueCollection UpdateValues { get; set; } = new DataValueCollection();
    }

    [Serializable]
    public partial class UpdateEventDetails : HistoryUpdateDetails
    {
        public PerformUpdateType PerformInsertReplace { get; set; }
        public EventFilter Filter { get; set; } = new EventFilter();
        public HistoryEventFieldListCollection EventData { get; set; } = new HistoryEventFieldListCollection();
    }

    [Serializable]
    public partial class DeleteRawModifiedDetails : HistoryUpdateDetails
    {
        public bool IsDeleteModified { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
    }

    [Serializable]
    public partial class DeleteAtTimeDetails : HistoryUpdateDetails
    {
        public DateTimeCollection ReqTimes { get; set; } = new DateTimeCollection();
    }

    [Serializable]
    public partial class DeleteEventDetails : HistoryUpdateDetails
    {
        public ByteStringCollection EventIds { get; set; } = new ByteStringCollection();
    }

    [Serializable]
    public class HistoryUpdateResultCollection : List<HistoryUpdateResult>
    {
        public HistoryUpdateResultCollection() { }
        public HistoryUpdateResultCollection(int capacity) : base(capacity) { }
        public HistoryUpdateResultCollection(IEnumerable<HistoryUpdateResult> items) : base(items) { }
    }

    [Serializable]
    public partial class HistoryUpdateResult : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public StatusCode StatusCode { get; set; }
        public StatusCodeCollection OperationResults { get; set; } = new StatusCodeCollection();
        public DiagnosticInfoCollection DiagnosticInfos { get; set; }
    }

    [Serializable]
    public partial class HistoryUpdateRequest : IServiceRequest
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(698u, 0);
        public RequestHeader RequestHeader { get; set; } = new RequestHeader();
        public ExtensionObjectCollection HistoryUpdateDetails { get; set; } = new ExtensionObjectCollection();
    }

    [Serializable]
    public partial class HistoryUpdateResponse : IServiceResponse
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(701u, 0);
        public ResponseHeader ResponseHeader { get; set; } = new ResponseHeader();
        public HistoryUpdateResultCollection Results { get; set; } = new HistoryUpdateResultCollection();
        public DiagnosticInfoCollection DiagnosticInfos { get; set; }
    }

    [Serializable]
    public class CallMethodRequestCollection : List<CallMethodRequest>
    {
        public CallMethodRequestCollection() { }
        public CallMethodRequestCollection(int capacity) : base(capacity) { }
        public CallMethodRequestCollection(IEnumerable<CallMethodRequest> items) : base(items) { }
    }

    [Serializable]
    public partial class CallMethodRequest : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public NodeId ObjectId { get; set; }
        public NodeId MethodId { get; set; }
        public VariantCollection InputArguments { get; set; } = new VariantCollection();
    }

    [Serializable]
    public class CallMethodResultCollection : List<CallMethodResult>
    {
        public CallMethodResultCollection() { }
        public CallMethodResultCollection(int capacity) : base(capacity) { }
        public CallMethodResultCollection(IEnumerable<CallMethodResult> items) : base(items) { }
    }

    [Serializable]
    public partial class CallMethodResult : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public StatusCode StatusCode { get; set; }
        public StatusCodeCollection InputArgumentResults { get; set; } = new StatusCodeCollection();
        public DiagnosticInfoCollection InputArgumentDiagnosticInfos { get; set; }
        public VariantCollection OutputArguments { get; set; } = new VariantCollection();
    }

    [Serializable]
    public partial class CallRequest : IServiceRequest
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(710u, 0);
        public RequestHeader RequestHeader { get; set; } = new RequestHeader();
        public CallMethodRequestCollection MethodsToCall { get; set; } = new CallMethodRequestCollection();
    }

    [Serializable]
    public partial class CallResponse : IServiceResponse
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(713u, 0);
        public ResponseHeader ResponseHeader { get; set; } = new ResponseHeader();
        public CallMethodResultCollection Results { get; set; } = new CallMethodResultCollection();
        public DiagnosticInfoCollection DiagnosticInfos { get; set; }
    }

    [Serializable]
    public partial class MonitoringFilter : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
    }

    [Serializable]
    public partial class MonitoringFilterResult : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
    }

    [Serializable]
    public partial class DataChangeFilter : MonitoringFilter
    {
        public DataChangeTrigger Trigger { get; set; }
        public uint DeadbandType { get; set; }
        public double DeadbandValue { get; set; }
    }

    [Serializable]
    public partial class AggregateConfiguration : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public bool UseServerCapabilitiesDefaults { get; set; }
        public bool TreatUncertainAsBad { get; set; }
        public byte PercentDataBad { get; set; }
        public byte PercentDataGood { get; set; }
        public bool UseSlopedExtrapolation { get; set; }
    }

    [Serializable]
    public partial class AggregateFilter : MonitoringFilter
    {
        public DateTime StartTime { get; set; }
        public NodeId AggregateType { get; set; }
        public double ProcessingInterval { get; set; }
        public AggregateConfiguration AggregateConfiguration { get; set; } = new AggregateConfiguration();
    }

    [Serializable]
    public partial class AggregateFilterResult : MonitoringFilterResult
    {
        public DateTime RevisedStartTime { get; set; }
        public double RevisedProcessingInterval { get; set; }
        public AggregateConfiguration RevisedAggregateConfiguration { get; set; } = new AggregateConfiguration();
    }

    [Serializable]
    public partial class FilterOperand : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
    }

    [Serializable]
    public partial class ElementOperand : FilterOperand
    {
        public uint Index { get; set; }
    }

    [Serializable]
    public partial class LiteralOperand : FilterOperand
    {
        public Variant Value { get; set; }
    }

    [Serializable]
    public partial class AttributeOperand : FilterOperand
    {
        public NodeId NodeId { get; set; }
        public string Alias { get; set; }
        public RelativePath BrowsePath { get; set; } = new RelativePath();
        public uint AttributeId { get; set; }
        public string IndexRange { get; set; }
    }

    [Serializable]
    public class SimpleAttributeOperandCollection : List<SimpleAttributeOperand>
    {
        public SimpleAttributeOperandCollection() { }
        public SimpleAttributeOperandCollection(int capacity) : base(capacity) { }
        public SimpleAttributeOperandCollection(IEnumerable<SimpleAttributeOperand> items) : base(items) { }
    }

    [Serializable]
    public partial class SimpleAttributeOperand : FilterOperand
    {
        public NodeId TypeDefinitionId { get; set; }
        public QualifiedNameCollection BrowsePath { get; set; } = new QualifiedNameCollection();
        public uint AttributeId { get; set; }
        public string IndexRange { get; set; }
    }

    [Serializable]
    public class ContentFilterElementCollection : List<ContentFilterElement>
    {
        public ContentFilterElementCollection() { }
        public ContentFilterElementCollection(int capacity) : base(capacity) { }
        public ContentFilterElementCollection(IEnumerable<ContentFilterElement> items) : base(items) { }
    }

    [Serializable]
    public partial class ContentFilterElement : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public FilterOperator FilterOperator { get; set; }
        public ExtensionObjectCollection FilterOperands { get; set; } = new ExtensionObjectCollection();
    }

    [Serializable]
    public partial class ContentFilter : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public ContentFilterElementCollection Elements { get; set; } = new ContentFilterElementCollection();
    }

    [Serializable]
    public class ContentFilterElementResultCollection : List<ContentFilterElementResult>
    {
        public ContentFilterElementResultCollection() { }
        public ContentFilterElementResultCollection(int capacity) : base(capacity) { }
        public ContentFilterElementResultCollection(IEnumerable<ContentFilterElementResult> items) : base(items) { }
    }

    [Serializable]
    public partial class ContentFilterElementResult : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public StatusCode StatusCode { get; set; }
        public StatusCodeCollection OperandStatusCodes { get; set; } = new StatusCodeCollection();
        public DiagnosticInfoCollection OperandDiagnosticInfos { get; set; }
    }

    [Serializable]
    public partial class ContentFilterResult : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public ContentFilterElementResultCollection ElementResults { get; set; } = new ContentFilterElementResultCollection();
        public DiagnosticInfoCollection ElementDiagnosticInfos { get; set; }
    }

    [Serializable]
    public partial class EventFilter : MonitoringFilter
    {
        public SimpleAttributeOperandCollection SelectClauses { get; set; } = new SimpleAttributeOperandCollection();
        public ContentFilter WhereClause { get; set; } = new ContentFilter();
    }

    [Serializable]
    public partial class EventFilterResult : MonitoringFilterResult
    {
        public StatusCodeCollection SelectClauseResults { get; set; } = new StatusCodeCollection();
        public DiagnosticInfoCollection SelectClauseDiagnosticInfos { get; set; }
        public ContentFilterResult WhereClauseResult { get; set; } = new ContentFilterResult();
    }

    [Serializable]
    public partial class MonitoringParameters : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public uint ClientHandle { get; set; }
        public double SamplingInterval { get; set; }
        public ExtensionObject Filter { get; set; }
        public uint QueueSize { get; set; }
        public bool DiscardOldest { get; set; }
    }

    [Serializable]
    public class MonitoredItemCreateRequestCollection : List<MonitoredItemCreateRequest>
    {
        public MonitoredItemCreateRequestCollection() { }
        public MonitoredItemCreateRequestCollection(int capacity) : base(capacity) { }
        public MonitoredItemCreateRequestCollection(IEnumerable<MonitoredItemCreateRequest> items) : base(items) { }
    }

    [Serializable]
    public partial class MonitoredItemCreateRequest : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public ReadValueId ItemToMonitor { get; set; } = new ReadValueId();
        public MonitoringMode MonitoringMode { get; set; }
        public MonitoringParameters RequestedParameters { get; set; } = new MonitoringParameters();
    }

    [Serializable]
    public class MonitoredItemCreateResultCollection : List<MonitoredItemCreateResult>
    {
        public MonitoredItemCreateResultCollection() { }
        public MonitoredItemCreateResultCollection(int capacity) : base(capacity) { }
        public MonitoredItemCreateResultCollection(IEnumerable<MonitoredItemCreateResult> items) : base(items) { }
    }

    [Serializable]
    public partial class MonitoredItemCreateResult : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public StatusCode StatusCode { get; set; }
        public uint MonitoredItemId { get; set; }
        public double RevisedSamplingInterval { get; set; }
        public uint RevisedQueueSize { get; set; }
        public ExtensionObject FilterResult { get; set; }
    }

    [Serializable]
    public partial class CreateMonitoredItemsRequest : IServiceRequest
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(749u, 0);
        public RequestHeader RequestHeader { get; set; } = new RequestHeader();
        public uint SubscriptionId { get; set; }
        public TimestampsToReturn TimestampsToReturn { get; set; }
        public MonitoredItemCreateRequestCollection ItemsToCreate { get; set; } = new MonitoredItemCreateRequestCollection();
    }

    [Serializable]
    public partial class CreateMonitoredItemsResponse : IServiceResponse
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(752u, 0);
        public ResponseHeader ResponseHeader { get; set; } = new ResponseHeader();
        public MonitoredItemCreateResultCollection Results { get; set; } = new MonitoredItemCreateResultCollection();
        public DiagnosticInfoCollection DiagnosticInfos { get; set; }
    }

    [Serializable]
    public class MonitoredItemModifyRequestCollection : List<MonitoredItemModifyRequest>
    {
        public MonitoredItemModifyRequestCollection() { }
        public MonitoredItemModifyRequestCollection(int capacity) : base(capacity) { }
        public MonitoredItemModifyRequestCollection(IEnumerable<MonitoredItemModifyRequest> items) : base(items) { }
    }

    [Serializable]
    public partial class MonitoredItemModifyRequest : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public uint MonitoredItemId { get; set; }
        public MonitoringParameters RequestedParameters { get; set; } = new MonitoringParameters();
    }

    [Serializable]
    public class MonitoredItemModifyResultCollection : List<MonitoredItemModifyResult>
    {
        public MonitoredItemModifyResultCollection() { }
        public MonitoredItemModifyResultCollection(int capacity) : base(capacity) { }
        public MonitoredItemModifyResultCollection(IEnumerable<MonitoredItemModifyResult> items) : base(items) { }
    }

    [Serializable]
    public partial class MonitoredItemModifyResult : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public StatusCode StatusCode { get; set; }
        public double RevisedSamplingInterval { get; set; }
        public uint RevisedQueueSize { get; set; }
        public ExtensionObject FilterResult { get; set; }
    }

    [Serializable]
    public partial class ModifyMonitoredItemsRequest : IServiceRequest
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(761u, 0);
        public RequestHeader RequestHeader { get; set; } = new RequestHeader();
        public uint SubscriptionId { get; set; }
        public TimestampsToReturn TimestampsToReturn { get; set; }
        public MonitoredItemModifyRequestCollection ItemsToModify { get; set; } = new MonitoredItemModifyRequestCollection();
    }

    [Serializable]
    public partial class ModifyMonitoredItemsResponse : IServiceResponse
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(764u, 0);
        public ResponseHeader ResponseHeader { get; set; } = new ResponseHeader();
        public MonitoredItemModifyResultCollection Results { get; set; } = new MonitoredItemModifyResultCollection();
        public DiagnosticInfoCollection DiagnosticInfos { get; set; }
    }

    [Serializable]
    public partial class SetMonitoringModeRequest : IServiceRequest
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(767u, 0);
        public RequestHeader RequestHeader { get; set; } = new RequestHeader();
        public uint SubscriptionId { get; set; }
        public MonitoringMode MonitoringMode { get; set; }
        public UInt32Collection MonitoredItemIds { get; set; } = new UInt32Collection();
    }

    [Serializable]
    public partial class SetMonitoringModeResponse : IServiceResponse
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(770u, 0);
        public ResponseHeader ResponseHeader { get; set; } = new ResponseHeader();
        public StatusCodeCollection Results { get; set; } = new StatusCodeCollection();
        public DiagnosticInfoCollection DiagnosticInfos { get; set; }
    }

    [Serializable]
    public partial class SetTriggeringRequest : IServiceRequest
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(773u, 0);
        public RequestHeader RequestHeader { get; set; } = new RequestHeader();
        public uint SubscriptionId { get; set; }
        public uint TriggeringItemId { get; set; }
        public UInt32Collection LinksToAdd { get; set; } = new UInt32Collection();
        public UInt32Collection LinksToRemove { get; set; } = new UInt32Collection();
    }

    [Serializable]
    public partial class SetTriggeringResponse : IServiceResponse
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(776u, 0);
        public ResponseHeader ResponseHeader { get; set; } = new ResponseHeader();
        public StatusCodeCollection AddResults { get; set; } = new StatusCodeCollection();
        public DiagnosticInfoCollection AddDiagnosticInfos { get; set; }
        public StatusCodeCollection RemoveResults { get; set; } = new StatusCodeCollection();
        public DiagnosticInfoCollection RemoveDiagnosticInfos { get; set; }
    }

    [Serializable]
    public partial class DeleteMonitoredItemsRequest : IServiceRequest
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(779u, 0);
        public RequestHeader RequestHeader { get; set; } = new RequestHeader();
        public uint SubscriptionId { get; set; }
        public UInt32Collection MonitoredItemIds { get; set; } = new UInt32Collection();
    }

    [Serializable]
    public partial class DeleteMonitoredItemsResponse : IServiceResponse
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(782u, 0);
        public ResponseHeader ResponseHeader { get; set; } = new ResponseHeader();
        public StatusCodeCollection Results { get; set; } = new StatusCodeCollection();
        public DiagnosticInfoCollection DiagnosticInfos { get; set; }
    }

    [Serializable]
    public partial class CreateSubscriptionRequest : IServiceRequest
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(785u, 0);
        public RequestHeader RequestHeader { get; set; } = new RequestHeader();
        public double RequestedPublishingInterval { get; set; }
        public uint RequestedLifetimeCount { get; set; }
        public uint RequestedMaxKeepAliveCount { get; set; }
        public uint MaxNotificationsPerPublish { get; set; }
        public bool PublishingEnabled { get; set; }
        public byte Priority { get; set; }
    }

    [Serializable]
    public partial class CreateSubscriptionResponse : IServiceResponse
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(788u, 0);
        public ResponseHeader ResponseHeader { get; set; } = new ResponseHeader();
        public uint SubscriptionId { get; set; }
        public double RevisedPublishingInterval { get; set; }
        public uint RevisedLifetimeCount { get; set; }
        public uint RevisedMaxKeepAliveCount { get; set; }
    }

    [Serializable]
    public partial class ModifySubscriptionRequest : IServiceRequest
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(791u, 0);
        public RequestHeader RequestHeader { get; set; } = new RequestHeader();
        public uint SubscriptionId { get; set; }
        public double RequestedPublishingInterval { get; set; }
        public uint RequestedLifetimeCount { get; set; }
        public uint RequestedMaxKeepAliveCount { get; set; }
        public uint MaxNotificationsPerPublish { get; set; }
        public byte Priority { get; set; }
    }

    [Serializable]
    public partial class ModifySubscriptionResponse : IServiceResponse
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(794u, 0);
        public ResponseHeader ResponseHeader { get; set; } = new ResponseHeader();
        public double RevisedPublishingInterval { get; set; }
        public uint RevisedLifetimeCount { get; set; }
        public uint RevisedMaxKeepAliveCount { get; set; }
    }

    [Serializable]
    public partial class SetPublishingModeRequest : IServiceRequest
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(797u, 0);
        public RequestHeader RequestHeader { get; set; } = new RequestHeader();
        public bool PublishingEnabled { get; set; }
        public UInt32Collection SubscriptionIds { get; set; } = new UInt32Collection();
    }

    [Serializable]
    public partial class SetPublishingModeResponse : IServiceResponse
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(800u, 0);
        public ResponseHeader ResponseHeader { get; set; } = new ResponseHeader();
        public StatusCodeCollection Results { get; set; } = new StatusCodeCollection();
        public DiagnosticInfoCollection DiagnosticInfos { get; set; }
    }

    [Serializable]
    public partial class NotificationMessage : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public uint SequenceNumber { get; set; }
        public DateTime PublishTime { get; set; }
        public ExtensionObjectCollection NotificationData { get; set; } = new ExtensionObjectCollection();
    }

    [Serializable]
    public partial class NotificationData : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
    }

    [Serializable]
    public class MonitoredItemNotificationCollection : List<MonitoredItemNotification>
    {
        public MonitoredItemNotificationCollection() { }
        public MonitoredItemNotificationCollection(int capacity) : base(capacity) { }
        public MonitoredItemNotificationCollection(IEnumerable<MonitoredItemNotification> items) : base(items) { }
    }

    [Serializable]
    public partial class MonitoredItemNotification : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public uint ClientHandle { get; set; }
        public DataValue Value { get; set; }
    }

    [Serializable]
    public partial class DataChangeNotification : NotificationData
    {
        public MonitoredItemNotificationCollection MonitoredItems { get; set; } = new MonitoredItemNotificationCollection();
        public DiagnosticInfoCollection DiagnosticInfos { get; set; }
    }

    [Serializable]
    public class EventFieldListCollection : List<EventFieldList>
    {
        public EventFieldListCollection() { }
        public EventFieldListCollection(int capacity) : base(capacity) { }
        public EventFieldListCollection(IEnumerable<EventFieldList> items) : base(items) { }
    }

    [Serializable]
    public partial class EventFieldList : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public uint ClientHandle { get; set; }
        public VariantCollection EventFields { get; set; } = new VariantCollection();
    }

    [Serializable]
    public partial class EventNotificationList : NotificationData
    {
        public EventFieldListCollection Events { get; set; } = new EventFieldListCollection();
    }

    [Serializable]
    public partial class StatusChangeNotification : NotificationData
    {
        public StatusCode Status { get; set; }
        public DiagnosticInfo DiagnosticInfo { get; set; }
    }

    [Serializable]
    public class SubscriptionAcknowledgementCollection : List<SubscriptionAcknowledgement>
    {
        public SubscriptionAcknowledgementCollection() { }
        public SubscriptionAcknowledgementCollection(int capacity) : base(capacity) { }
        public SubscriptionAcknowledgementCollection(IEnumerable<SubscriptionAcknowledgement> items) : base(items) { }
    }

    [Serializable]
    public partial class SubscriptionAcknowledgement : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public uint SubscriptionId { get; set; }
        public uint SequenceNumber { get; set; }
    }

    [Serializable]
    public partial class PublishRequest : IServiceRequest
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(824u, 0);
        public RequestHeader RequestHeader { get; set; } = new RequestHeader();
        public SubscriptionAcknowledgementCollection SubscriptionAcknowledgements { get; set; } = new SubscriptionAcknowledgementCollection();
    }

    [Serializable]
    public partial class PublishResponse : IServiceResponse
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(827u, 0);
        public ResponseHeader ResponseHeader { get; set; } = new ResponseHeader();
        public uint SubscriptionId { get; set; }
        public UInt32Collection AvailableSequenceNumbers { get; set; } = new UInt32Collection();
        public bool MoreNotifications { get; set; }
        public NotificationMessage NotificationMessage { get; set; } = new NotificationMessage();
        public StatusCodeCollection Results { get; set; } = new StatusCodeCollection();
        public DiagnosticInfoCollection DiagnosticInfos { get; set; }
    }

    [Serializable]
    public partial class RepublishRequest : IServiceRequest
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(830u, 0);
        public RequestHeader RequestHeader { get; set; } = new RequestHeader();
        public uint SubscriptionId { get; set; }
        public uint RetransmitSequenceNumber { get; set; }
    }

    [Serializable]
    public partial class RepublishResponse : IServiceResponse
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(833u, 0);
        public ResponseHeader ResponseHeader { get; set; } = new ResponseHeader();
        public NotificationMessage NotificationMessage { get; set; } = new NotificationMessage();
    }

    [Serializable]
    public class TransferResultCollection : List<TransferResult>
    {
        public TransferResultCollection() { }
        public TransferResultCollection(int capacity) : base(capacity) { }
        public TransferResultCollection(IEnumerable<TransferResult> items) : base(items) { }
    }

    [Serializable]
    public partial class TransferResult : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public StatusCode StatusCode { get; set; }
        public UInt32Collection AvailableSequenceNumbers { get; set; } = new UInt32Collection();
    }

    [Serializable]
    public partial class TransferSubscriptionsRequest : IServiceRequest
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(839u, 0);
        public RequestHeader RequestHeader { get; set; } = new RequestHeader();
        public UInt32Collection SubscriptionIds { get; set; } = new UInt32Collection();
        public bool SendInitialValues { get; set; }
    }

    [Serializable]
    public partial class TransferSubscriptionsResponse : IServiceResponse
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(842u, 0);
        public ResponseHeader ResponseHeader { get; set; } = new ResponseHeader();
        public TransferResultCollection Results { get; set; } = new TransferResultCollection();
        public DiagnosticInfoCollection DiagnosticInfos { get; set; }
    }

    [Serializable]
    public partial class DeleteSubscriptionsRequest : IServiceRequest
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(845u, 0);
        public RequestHeader RequestHeader { get; set; } = new RequestHeader();
        public UInt32Collection SubscriptionIds { get; set; } = new UInt32Collection();
    }

    [Serializable]
    public partial class DeleteSubscriptionsResponse : IServiceResponse
    {
        public object Clone() => MemberwiseClone();
        public ExpandedNodeId TypeId => new NodeId(848u, 0);
        public ResponseHeader ResponseHeader { get; set; } = new ResponseHeader();
        public StatusCodeCollection Results { get; set; } = new StatusCodeCollection();
        public DiagnosticInfoCollection DiagnosticInfos { get; set; }
    }

}

namespace NormeTra.UaBase
{
    /// <summary>The description of a method argument.</summary>
    [Serializable]
    public class Argument : IEncodeable
    {
        /// <summary>
        /// Argument defines no Clone, unlike the other encodeable classes in this file and the
        /// library's Argument.
        /// </summary>
        public ExpandedNodeId TypeId => DataTypeIds.Argument;
        public string Name { get; set; }
        public NodeId DataType { get; set; }
        public int ValueRank { get; set; } = ValueRanks.Scalar;
        public UInt32Collection ArrayDimensions { get; set; }
        public LocalizedText Description { get; set; }
    }

    [Serializable]
    public class ArgumentCollection : List<Argument>
    {
        public ArgumentCollection() { }
        public ArgumentCollection(IEnumerable<Argument> items) : base(items) { }
    }
}
