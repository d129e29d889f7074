using System;

using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Stores an instance of the ServerCapabilitiesType ObjectType.
    /// </summary>
    [UaTypeDefinitionAttribute(NodeId = 2013u, NamespaceUri = "http://opcfoundation.org/UA/")]
    public class ServerCapabilitiesModel : BaseObjectModel
    {
        #region Constructors

        /// <summary>
        /// Initializes the object with the default values.
        /// </summary>
        public ServerCapabilitiesModel() : this((ServerCapabilitiesModel)null)
        {
        }

        /// <summary>
        /// Initializes the object with the specified template.
        /// </summary>
        /// <param name="template">The template.</param>
        public ServerCapabilitiesModel(ServerCapabilitiesModel template) : base(template)
        {
            // Both folders are always created, even without a template, so AggregateFunctions and
            // ModellingRules are never null after construction. OperationLimits and RoleSet may
            // still be null.
            if (template == null)
            {
                AggregateFunctions = new FolderModel();
                ModellingRules = new FolderModel();
                return;
            }
            // A new folder is built from the template's folder rather than shared with it. A
            // template with null folders still produces empty folders.
            AggregateFunctions = new FolderModel(template.AggregateFunctions);
            LocaleIdArray = template.LocaleIdArray == null ? null : (string[])template.LocaleIdArray.Clone();
            // The three nullable limits are copied only when the template has a value. A null in
            // the template leaves the default here.
            if (template.MaxArrayLength != null)
            {
                MaxArrayLength = template.MaxArrayLength;
            }
            MaxBrowseContinuationPoints = template.MaxBrowseContinuationPoints;
            if (template.MaxByteStringLength != null)
            {
                MaxByteStringLength = template.MaxByteStringLength;
            }
            MaxHistoryContinuationPoints = template.MaxHistoryContinuationPoints;
            MaxQueryContinuationPoints = template.MaxQueryContinuationPoints;
            if (template.MaxStringLength != null)
            {
                MaxStringLength = template.MaxStringLength;
            }
            MinSupportedSampleRate = template.MinSupportedSampleRate;
            ModellingRules = new FolderModel(template.ModellingRules);
            if (template.OperationLimits != null)
            {
                // A deep copy through the child's template constructor. A null in the template
                // leaves this property null.
                OperationLimits = new OperationLimitsModel(template.OperationLimits);
            }
            if (template.RoleSet != null)
            {
                RoleSet = new RoleSetModel(template.RoleSet);
            }
            // These are shallow clones: the arrays are new, but the certificate objects are shared
            // with the template.
            ServerProfileArray = template.ServerProfileArray == null ? null : (string[])template.ServerProfileArray.Clone();
            SoftwareCertificates = template.SoftwareCertificates == null ? null : (SignedSoftwareCertificate[])template.SoftwareCertificates.Clone();
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// A grouping of aggregate functions.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public FolderModel AggregateFunctions { get; set; }

        /// <summary>
        /// The list of locales supported by the server.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public string[] LocaleIdArray { get; set; }

        /// <summary>
        /// The maximum size of an array value that can be passed to the server.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public Nullable<uint> MaxArrayLength { get; set; }

        /// <summary>
        /// The maximum number of continuation points for Browse operations.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public ushort MaxBrowseContinuationPoints { get; set; }

        /// <summary>
        /// The maximum size of a byte string value that can be passed to the server.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public Nullable<uint> MaxByteStringLength { get; set; }

        /// <summary>
        /// The maximum number of continuation points for HistoryRead operations.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public ushort MaxHistoryContinuationPoints { get; set; }

        /// <summary>
        /// The maximum number of continuation points for Query operations.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public ushort MaxQueryContinuationPoints { get; set; }

        /// <summary>
        /// The maximum size of a string value that can be passed to the server.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public Nullable<uint> MaxStringLength { get; set; }

        /// <summary>
        /// The smallest sampling interval supported by the server for all MonitoredItems.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public double MinSupportedSampleRate { get; set; }

        /// <summary>
        /// A grouping of modelling rules.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public FolderModel ModellingRules { get; set; }

        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public OperationLimitsModel OperationLimits { get; set; }

        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public RoleSetModel RoleSet { get; set; }

        /// <summary>
        /// The profiles supported by the UA server.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public string[] ServerProfileArray { get; set; }

        /// <summary>
        /// A list of software certificates which apply to the server.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
        public SignedSoftwareCertificate[] SoftwareCertificates { get; set; }
        #endregion
    }
}
