/*
 * Models a server configuration object and routes client method calls to an implementation. The
 * copy constructor fills properties from a template or, with no template, creates only an empty
 * certificate group folder. GetMethodDispatcher hands every call to DispatchMethod. DispatchMethod
 * picks the implementation, matches the method declaration id against four standard method ids,
 * converts the positional input arguments and writes the output only when the call succeeds.
 */
using System;
using System.Collections.Generic;

using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Stores an instance of the ServerConfigurationType ObjectType.
    /// </summary>
    [UaTypeDefinitionAttribute(NodeId = 12581u, NamespaceUri = "http://opcfoundation.org/UA/")]
    public class ServerConfigurationModel : BaseObjectModel, IMethodDispatcher
    {
        #region Constructors

        /// <summary>
        /// Initializes the object with the default values.
        /// </summary>
        public ServerConfigurationModel() : this((ServerConfigurationModel)null)
        {
        }

        /// <summary>
        /// Initializes the object with the specified template.
        /// </summary>
        /// <param name="template">The template.</param>
        public ServerConfigurationModel(ServerConfigurationModel template) : base(template)
        {
            // A null template means default construction, so every property except
            // CertificateGroups keeps its type default.
            if (template == null)
            {
                CertificateGroups = new CertificateGroupFolderModel();
                return;
            }
            CertificateGroups = new CertificateGroupFolderModel(template.CertificateGroups);
            MaxTrustListSize = template.MaxTrustListSize;
            MulticastDnsEnabled = template.MulticastDnsEnabled;
            // Clone gives the copy its own array, so replacing elements in one model's array does
            // not change the other's.
            ServerCapabilities = template.ServerCapabilities == null ? null : (string[])template.ServerCapabilities.Clone();
            SupportedPrivateKeyFormats = template.SupportedPrivateKeyFormats == null ? null : (string[])template.SupportedPrivateKeyFormats.Clone();
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// A folder that contains certificate groups.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public CertificateGroupFolderModel CertificateGroups { get; set; }

        /// <summary>
        /// The maximum size of the trust list that the server can store. A value of 0 indicates no limit.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public uint MaxTrustListSize { get; set; }

        /// <summary>
        /// Specifies whether the server announces itself using mDNS.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public bool MulticastDnsEnabled { get; set; }

        /// <summary>
        /// Identifies the set of server capability identifiers implemented by the server.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public string[] ServerCapabilities { get; set; }

        /// <summary>
        /// Identifies the private key formats supported by the server.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public string[] SupportedPrivateKeyFormats { get; set; }
        #endregion

        #region IMethodDispatcher Methods
        /// <summary>
        /// Returns the method dispatcher for a method attached to the node.
        /// </summary>
        public virtual CallMethodEventHandler GetMethodDispatcher(RequestContext context, NodeId objectId, NodeId methodId)
        {
            // The same handler is returned whatever objectId and methodId are passed; choosing the
            // method happens inside DispatchMethod.
            return DispatchMethod;
        }

        /// <summary>
        /// Dispatches model defined methods.
        /// </summary>
        public virtual StatusCode DispatchMethod(
            RequestContext context,
            MethodHandle methodHandle,
            IList<Variant> inputArguments,
            List<StatusCode> inputArgumentResults,
            List<Variant> outputArguments)
        {
            // An implementation assigned to ServerConfigurationMethods takes precedence over a
            // subclass that implements IServerConfigurationMethods itself.
            IServerConfigurationMethods methods = ServerConfigurationMethods;

            if (methods == null)
            {
                methods = this as IServerConfigurationMethods;

                if (methods == null)
                {
                    // With no implementation from either source, every call fails here, before any
                    // method id is checked.
                    return StatusCodes.BadNodeIdUnknown;
                }
            }

            // Opc.Ua.ServerConfiguration.ApplyChanges (i=12734)
            if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId(12734u, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
            {

                // Each declaration id is built from the standard namespace URI and resolved
                // through context.NamespaceUris, so the match holds whatever namespace index the
                // server's table gives that URI.
                StatusCode result = methods.ApplyChanges(context, this);

                result.IsGood();

                return result;
            }

            // Opc.Ua.ServerConfiguration.CreateSigningRequest (i=12731)
            if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId(12731u, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
            {

                byte[] _CertificateRequest;

                // Inputs are read by position, so inputArguments must hold at least five entries;
                // a null variant at index 2 becomes a null string instead of going through
                // ToString.
                StatusCode result = methods.CreateSigningRequest(context, this,
                    inputArguments[0].ToNodeId(),
                    inputArguments[1].ToNodeId(),
                    (inputArguments[2].IsNull) ? null : inputArguments[2].ToString(),
                    inputArguments[3].ToBoolean(),
                    inputArguments[4].ToByteString(),
                    out _CertificateRequest);

                if (result.IsGood())
                {
                    // Output is written only on a good status; outputArguments[0] is set through
                    // the list indexer, so the caller must already have sized the list to at least
                    // one entry.
                    outputArguments[0] = new Variant((IEnumerable<byte>)_CertificateRequest);
                }

                return result;
            }

            // Opc.Ua.ServerConfiguration.GetRejectedList (i=12775)
            if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId(12775u, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
            {

                byte[][] _CertificateList;

                // GetRejectedList takes no inputs, so inputArguments is not read for this method.
                StatusCode result = methods.GetRejectedList(context, this,
                    out _CertificateList);

                if (result.IsGood())
                {
                    // The cast picks the Variant constructor for a sequence of byte arrays, so the
                    // list is stored as an array of byte strings.
                    outputArguments[0] = new Variant((IEnumerable<byte[]>)_CertificateList);
                }

                return result;
            }

            // Opc.Ua.ServerConfiguration.UpdateCertificate (i=12616)
            if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId(12616u, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
            {

                bool _ApplyChangesRequired;

                // Six inputs are read here, indices 0 to 5; a null variant at index 4 becomes a
                // null string.
                StatusCode result = methods.UpdateCertificate(context, this,
                    inputArguments[0].ToNodeId(),
                    inputArguments[1].ToNodeId(),
                    inputArguments[2].ToByteString(),
                    inputArguments[3].ToByteStringArray(),
                    (inputArguments[4].IsNull) ? null : inputArguments[4].ToString(),
                    inputArguments[5].ToByteString(),
                    out _ApplyChangesRequired);

                if (result.IsGood())
                {
                    // The flag tells the client whether ApplyChanges must be called before the new
                    // certificate takes effect.
                    outputArguments[0] = new Variant(_ApplyChangesRequired);
                }

                return result;
            }

            // Any declaration id other than the four matched above gets BadMethodInvalid, but only
            // after an implementation has been found.
            return StatusCodes.BadMethodInvalid;
        }

        /// <summary>
        /// The methods of the model being used.
        /// </summary>
        public IServerConfigurationMethods ServerConfigurationMethods { get; set; }


        #endregion
    }
}
