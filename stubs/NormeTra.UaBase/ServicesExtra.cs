// Stand-in for the OPC UA stack base library: behaviour of some service structures (result masks,
// user token policies, identity tokens) and the remaining information-model structures.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace NormeTra.UaBase
{
    public partial class BrowseDescription
    {
        /// <summary>Clears the fields of a reference description the result mask does not ask for.</summary>
        public void ApplyResultMask(ReferenceDescription reference)
        {
            BrowseResultMask mask = (BrowseResultMask)ResultMask;
            if ((mask & BrowseResultMask.ReferenceTypeId) == 0) reference.ReferenceTypeId = null;
            if ((mask & BrowseResultMask.BrowseName) == 0) reference.BrowseName = null;
            if ((mask & BrowseResultMask.DisplayName) == 0) reference.DisplayName = null;
            if ((mask & BrowseResultMask.NodeClass) == 0) reference.NodeClass = NodeClass.Unspecified;
            if ((mask & BrowseResultMask.TypeDefinition) == 0) reference.TypeDefinition = null;
        }
    }

    public partial class EndpointDescription
    {
        [NonSerialized] private object m_userData;
        /// <summary>Server-side data of the endpoint (an EndpointConfiguration); not sent to clients.</summary>
        public object UserData { get => m_userData; set => m_userData = value; }

        public UserTokenPolicy FindUserTokenPolicy(string policyId)
            => UserIdentityTokens?.FirstOrDefault(p => p.PolicyId == policyId);
    }

    public partial class MonitoredItemCreateRequest
    {
        [NonSerialized] private object m_userData;
        public object UserData { get => m_userData; set => m_userData = value; }
    }

    public partial class UserIdentityToken
    {
        /// <summary>Tokens are sent in plain form over the loopback transport: nothing to decrypt.</summary>
        public virtual void Decrypt(ISecurityProvider provider, ICertificate certificate, byte[] nonce, string securityPolicyUri) { }

        /// <summary>Only X509 tokens carry a signature.</summary>
        public virtual bool Verify(ISecurityProvider provider, byte[] dataToVerify, SignatureData signature, string securityPolicyUri) => true;
    }

    public partial class UserNameIdentityToken
    {
        public string DecryptedPassword { get; set; }

        public override void Decrypt(ISecurityProvider provider, ICertificate certificate, byte[] nonce, string securityPolicyUri)
        {
            // Reads Password as plain UTF-8 and ignores the provider, certificate, nonce and
            // policy arguments, unlike the OPC UA stack, which decrypts a password sent with an
            // encryption algorithm using the server's private key and checks the server nonce.
            DecryptedPassword = Password == null ? null : Encoding.UTF8.GetString(Password);
        }
    }

    public partial class X509IdentityToken
    {
        [NonSerialized] private ICertificate m_certificate;
        public ICertificate Certificate { get => m_certificate; set => m_certificate = value; }

        /// <summary>Checks the signature made with the user certificate's key.</summary>
        public override bool Verify(ISecurityProvider provider, byte[] dataToVerify, SignatureData signature, string securityPolicyUri)
        {
            ICertificate certificate = Certificate ?? SecurityUtils.LoadCertificate(CertificateData, false);
            if (certificate == null || signature?.Signature == null) return false;
            using (ICryptoProvider crypto = provider.CreateCryptoProvider(new CryptoProviderSettings { SecurityProfileUri = securityPolicyUri ?? SecurityPolicies.Basic256Sha256 }))
                return crypto.AsymmetricVerify(certificate, new ArraySegment<byte>(dataToVerify), new ArraySegment<byte>(signature.Signature));
        }
    }

    /// <summary>A server registered at a discovery server.</summary>
    [Serializable]
    public class RegisteredServer
    {
        public string ServerUri { get; set; }
        public string ProductUri { get; set; }
        public LocalizedTextCollection ServerNames { get; set; }
        public ApplicationType ServerType { get; set; }
        public string GatewayServerUri { get; set; }
        public StringCollection DiscoveryUrls { get; set; }
        public string SemaphoreFilePath { get; set; }
        public bool IsOnline { get; set; }
    }

    [Serializable]
    public class RegisterServerRequest : IServiceRequest
    {
        public ExpandedNodeId TypeId => new NodeId(435u, 0);
        public RequestHeader RequestHeader { get; set; }
        public RegisteredServer Server { get; set; }
    }

    [Serializable]
    public class RegisterServerResponse : IServiceResponse
    {
        public ExpandedNodeId TypeId => new NodeId(438u, 0);
        public ResponseHeader ResponseHeader { get; set; }
    }

    [Serializable]
    public class DataTypeSchemaHeader
    {
        public StringCollection Namespaces { get; set; }
        public object Clone() => MemberwiseClone();
    }

    [Serializable]
    public class StructureDefinitionDataType : IEncodeable
    {
        public ExpandedNodeId TypeId => DataTypeIds.StructureDefinition;
        public NodeId DefaultEncodingId { get; set; }
        public NodeId BaseDataType { get; set; }
        public StructureType StructureType { get; set; }
        public StructureFieldDataTypeCollection Fields { get; set; } = new StructureFieldDataTypeCollection();
    }

    public partial class StructureFieldDataTypeCollection { }
}

namespace NormeTra.UaBase
{
    public partial class AnonymousIdentityToken
    {
        public override ExpandedNodeId TypeId => DataTypeIds.AnonymousIdentityToken;
    }

    public partial class UserNameIdentityToken
    {
        public override ExpandedNodeId TypeId => DataTypeIds.UserNameIdentityToken;
    }

    public partial class X509IdentityToken
    {
        public override ExpandedNodeId TypeId => DataTypeIds.X509IdentityToken;
    }
}
