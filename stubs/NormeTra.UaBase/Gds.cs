// Stand-in for the OPC UA stack base library: the GDS client (NormeTra.UaGds). It calls the methods of a
// global discovery server's Directory object through a client session.
using System;
using System.Collections.Generic;
using System.Linq;
using NormeTra.UaBase;
using NormeTra.UaClient;

namespace NormeTra.UaGds
{
    /// <summary>Which lists a trust list holds.</summary>
    [Flags]
    public enum TrustListMasks : uint
    {
        None = 0, TrustedCertificates = 1, TrustedCrls = 2, IssuerCertificates = 4, IssuerCrls = 8, All = 15
    }

    /// <summary>An application registered at a GDS.</summary>
    [Serializable]
    public class ApplicationRecordDataType
    {
        public NodeId ApplicationId { get; set; }
        public string ApplicationUri { get; set; }
        public ApplicationType ApplicationType { get; set; }
        public LocalizedTextCollection ApplicationNames { get; set; } = new LocalizedTextCollection();
        public string ProductUri { get; set; }
        public StringCollection DiscoveryUrls { get; set; } = new StringCollection();
        public StringCollection ServerCapabilities { get; set; } = new StringCollection();
    }

    /// <summary>The node ids of the GDS Directory object and its methods (GDS namespace).</summary>
    public static class GdsIds
    {
        public const string Namespace = "http://opcfoundation.org/UA/GDS/";
        public const uint Directory = 141, FindApplications = 143, RegisterApplication = 146, UpdateApplication = 200, GetApplication = 216,
            StartSigningRequest = 157, FinishRequest = 163, GetTrustList = 204;
    }

    /// <summary>Calls the Directory methods of a GDS through a connected session.</summary>
    public class CertificateDirectoryClient : IDisposable
    {
        private readonly Session m_session;

        public CertificateDirectoryClient(Session session)
        {
            m_session = session ?? throw new ArgumentNullException(nameof(session));
        }

        private NodeId Id(uint id)
        {
            int ns = m_session.NamespaceUris.GetIndex(GdsIds.Namespace);
            if (ns < 0) throw new StatusException(StatusCodes.BadNotSupported, "The server is no GDS.");
            return new NodeId(id, (ushort)ns);
        }

        private List<Variant> Call(uint methodId, params object[] inputs)
        {
            StatusCode result = m_session.Call(Id(GdsIds.Directory), Id(methodId), inputs.Select(i => i is IEncodeable || i is ApplicationRecordDataType ? new Variant(new ExtensionObject(i)) : new Variant(i)).ToList(),
                out List<StatusCode> inputErrors, out List<Variant> outputs);
            if (result.IsBad()) throw new StatusException(result);
            return outputs;
        }

        public ApplicationRecordDataType[] FindApplications(string applicationUri)
            => (Call(GdsIds.FindApplications, applicationUri)[0].Value as Array)?.Cast<object>().Select(o => (o as ExtensionObject)?.Body as ApplicationRecordDataType ?? o as ApplicationRecordDataType).ToArray() ?? new ApplicationRecordDataType[0];

        public NodeId RegisterApplication(ApplicationRecordDataType application) => Call(GdsIds.RegisterApplication, application)[0].ToNodeId();

        public void UpdateApplication(ApplicationRecordDataType application) => Call(GdsIds.UpdateApplication, application);

        public ApplicationRecordDataType GetApplication(NodeId applicationId)
        {
            object value = Call(GdsIds.GetApplication, applicationId)[0].Value;
            return (value as ExtensionObject)?.Body as ApplicationRecordDataType ?? value as ApplicationRecordDataType;
        }

        public TrustListDataType GetTrustList(NodeId applicationId, NodeId certificateGroupId, TrustListMasks masks)
        {
            // The Directory's GetTrustList is sent a third masks argument, and a TrustListDataType
            // body is expected back. The GDS method takes only the application and certificate
            // group. It returns the node id of a TrustList object, whose contents are then read
            // through that object's file methods.
            object value = Call(GdsIds.GetTrustList, applicationId, certificateGroupId ?? NodeId.Null, (uint)masks)[0].Value;
            return (value as ExtensionObject)?.Body as TrustListDataType ?? value as TrustListDataType;
        }

        public NodeId StartSigningRequest(NodeId applicationId, NodeId certificateGroupId, NodeId certificateTypeId, byte[] certificateRequest)
            => Call(GdsIds.StartSigningRequest, applicationId, certificateGroupId ?? NodeId.Null, certificateTypeId ?? NodeId.Null, certificateRequest)[0].ToNodeId();

        /// <summary>Fetches the certificate of a finished request (null while the GDS has not signed it).</summary>
        public ICertificate FinishRequest(NodeId applicationId, NodeId requestId, int timeout, out byte[] privateKey, out ICertificate[] issuerCertificates)
        {
            List<Variant> outputs = Call(GdsIds.FinishRequest, applicationId, requestId);
            byte[] certificate = outputs[0].ToByteString();
            privateKey = outputs.Count > 1 ? outputs[1].ToByteString() : null;
            issuerCertificates = (outputs.Count > 2 ? outputs[2].ToByteStringArray() ?? new byte[0][] : new byte[0][]).Select(b => (ICertificate)new Certificate(b)).ToArray();
            return certificate == null || certificate.Length == 0 ? null : new Certificate(certificate);
        }

        public void Dispose() { }
    }
}
