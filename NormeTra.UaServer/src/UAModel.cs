using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using NormeTra.UaBase;
using NormeTra.UaServer;

namespace NormeTra.UaServer
{
#region Type PubSubDiagnosticsRootModel Class
#if (!OPCUA_EXCLUDE_PubSubDiagnosticsRootModel)
    
    /// <summary>
    /// Stores an instance of the PubSubDiagnosticsRootType ObjectType.
    /// </summary>
    [UaTypeDefinition(NodeId = 19732u, NamespaceUri = "http://opcfoundation.org/UA/")]
    public class PubSubDiagnosticsRootModel : PubSubDiagnosticsModel
    {
        #region Constructors
        /// <summary>
        /// Initializes the instance.
        /// </summary>
        public PubSubDiagnosticsRootModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes the instance from a template.
        /// </summary>
        /// <param name="template">The template.</param>
        public PubSubDiagnosticsRootModel(PubSubDiagnosticsRootModel template) : base(template)
        {
            if (template != null)
            {
                LiveValues = new BaseObjectModel(template.LiveValues);
            }
            else
            {
                LiveValues = new BaseObjectModel();
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// The LiveValues object.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/"/*Ns*/)]
        public new BaseObjectModel LiveValues
        { 
                    get
                    {
                        return base.LiveValues;
                    }
                    set
                    {
                        base.LiveValues = value;
                    }
        }
        #endregion
    }
#endif
#endregion
#region Type PubSubDiagnosticsWriterGroupModel Class
#if (!OPCUA_EXCLUDE_PubSubDiagnosticsWriterGroupModel)
    
    /// <summary>
    /// Stores an instance of the PubSubDiagnosticsWriterGroupType ObjectType.
    /// </summary>
    [UaTypeDefinition(NodeId = 19834u, NamespaceUri = "http://opcfoundation.org/UA/")]
    public class PubSubDiagnosticsWriterGroupModel : PubSubDiagnosticsModel
    {
        #region Constructors
        /// <summary>
        /// Initializes the instance.
        /// </summary>
        public PubSubDiagnosticsWriterGroupModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes the instance from a template.
        /// </summary>
        /// <param name="template">The template.</param>
        public PubSubDiagnosticsWriterGroupModel(PubSubDiagnosticsWriterGroupModel template) : base(template)
        {
            if (template != null)
            {
                Counters = new BaseObjectModel(template.Counters);
                LiveValues = new BaseObjectModel(template.LiveValues);
            }
            else
            {
                Counters = new BaseObjectModel();
                LiveValues = new BaseObjectModel();
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// The Counters object.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/"/*Ns*/)]
        public new BaseObjectModel Counters
        { 
                    get
                    {
                        return base.Counters;
                    }
                    set
                    {
                        base.Counters = value;
                    }
        }

        /// <summary>
        /// The LiveValues object.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/"/*Ns*/)]
        public new BaseObjectModel LiveValues
        { 
                    get
                    {
                        return base.LiveValues;
                    }
                    set
                    {
                        base.LiveValues = value;
                    }
        }
        #endregion
    }
#endif
#endregion
#region Type PubSubGroupModel Class
#if (!OPCUA_EXCLUDE_PubSubGroupModel)
    
    /// <summary>
    /// Stores an instance of the PubSubGroupType ObjectType.
    /// </summary>
    [UaTypeDefinition(NodeId = 14232u, NamespaceUri = "http://opcfoundation.org/UA/")]
    public class PubSubGroupModel : BaseObjectModel
    {
        #region Constructors
        /// <summary>
        /// Initializes the instance.
        /// </summary>
        public PubSubGroupModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes the instance from a template.
        /// </summary>
        /// <param name="template">The template.</param>
        public PubSubGroupModel(PubSubGroupModel template) : base(template)
        {
            if (template != null)
            {
                if (template.GroupProperties != null) {GroupProperties = template.GroupProperties.Clone() as KeyValuePair[];}
                MaxNetworkMessageSize = template.MaxNetworkMessageSize;
                if (template.SecurityGroupId != null) {SecurityGroupId = template.SecurityGroupId.Clone() as System.String;}
                if (template.SecurityKeyServices != null) {SecurityKeyServices = template.SecurityKeyServices.Clone() as EndpointDescription[];}
                SecurityMode = template.SecurityMode;
                Status = new PubSubStatusModel(template.Status);
            }
            else
            {
                Status = new PubSubStatusModel();
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// The GroupProperties property.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/"/*Ns*/)]
        public KeyValuePair[] GroupProperties { get; set; }

        /// <summary>
        /// The MaxNetworkMessageSize property.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/"/*Ns*/)]
        public uint MaxNetworkMessageSize { get; set; }

        /// <summary>
        /// The SecurityGroupId property.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/"/*Ns*/)]
        public System.String SecurityGroupId { get; set; }

        /// <summary>
        /// The SecurityKeyServices property.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/"/*Ns*/)]
        public EndpointDescription[] SecurityKeyServices { get; set; }

        /// <summary>
        /// The SecurityMode property.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/"/*Ns*/)]
        public MessageSecurityMode SecurityMode { get; set; }

        /// <summary>
        /// The Status object.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/"/*Ns*/)]
        public PubSubStatusModel Status { get; set; }
        #endregion
    }
#endif
#endregion
#region Type ReaderGroupModel Class
#if (!OPCUA_EXCLUDE_ReaderGroupModel)
    
    /// <summary>
    /// Stores an instance of the ReaderGroupType ObjectType.
    /// </summary>
    [UaTypeDefinition(NodeId = 17999u, NamespaceUri = "http://opcfoundation.org/UA/")]
    public class ReaderGroupModel : PubSubGroupModel, IMethodDispatcher
    {
        #region Constructors
        /// <summary>
        /// Initializes the instance.
        /// </summary>
        public ReaderGroupModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes the instance from a template.
        /// </summary>
        /// <param name="template">The template.</param>
        public ReaderGroupModel(ReaderGroupModel template) : base(template)
        {
            if (template != null)
            {
                if (template.Diagnostics != null) {Diagnostics = new PubSubDiagnosticsReaderGroupModel(template.Diagnostics);}
                if (template.MessageSettings != null) {MessageSettings = new ReaderGroupMessageModel(template.MessageSettings);}
                if (template.TransportSettings != null) {TransportSettings = new ReaderGroupTransportModel(template.TransportSettings);}
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// The Diagnostics object.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/"/*Ns*/)]
        public PubSubDiagnosticsReaderGroupModel Diagnostics { get; set; }

        /// <summary>
        /// The MessageSettings object.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/"/*Ns*/)]
        public ReaderGroupMessageModel MessageSettings { get; set; }

        /// <summary>
        /// The TransportSettings object.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/"/*Ns*/)]
        public ReaderGroupTransportModel TransportSettings { get; set; }
        #endregion

        #region Method Call Handling
        #if (!UABSDOTNET_1_0_MODE36_NET)
        /// <summary>
        /// Returns the dispatcher for the specified method.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="objectId">The object id.</param>
        /// <param name="methodId">The method id.</param>
        /// <returns>CallMethodEventHandler</returns>
        public virtual CallMethodEventHandler GetMethodDispatcher(RequestContext context, NodeId objectId, NodeId methodId)
        {
            return new CallMethodEventHandler(this.DispatchMethod);
        }

        /// <summary>
        /// Dispatches a method call.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="methodHandle">The method handle.</param>
        /// <param name="inputArguments">The input arguments.</param>
        /// <param name="inputArgumentResults">The input argument results.</param>
        /// <param name="outputArguments">The output arguments.</param>
        /// <returns>StatusCode</returns>
        public virtual StatusCode DispatchMethod(RequestContext context, MethodHandle methodHandle, IList<Variant> inputArguments, List<StatusCode> inputArgumentResults, List<Variant> outputArguments)
        {
            #region Dispatch to Method Object
            IReaderGroupMethods impl = this.ReaderGroupMethods;

            if (impl == null)
            {
                impl = this as IReaderGroupMethods;
            }

            if (impl == null)
            {
                return StatusCodes.BadUserAccessDenied;
            }
            #endregion

            #region Dispatch to AddDataSetReader Method
            if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId((uint)21082, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
            {
                StatusCode result;
                NodeId dataSetReaderNodeId = NodeId.Null;
                result = impl.AddDataSetReader(
                            context,
                            this,
                            inputArguments[0].GetValue<DataSetReaderDataType>(new DataSetReaderDataType()),
                            out dataSetReaderNodeId);

                if (result.IsGood())
                {
                    outputArguments[0] = new Variant(dataSetReaderNodeId);
                }
                return result;
            }
            #endregion

            #region Dispatch to RemoveDataSetReader Method
            if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId((uint)21085, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
            {
                StatusCode result;
                result = impl.RemoveDataSetReader(
                            context,
                            this,
                            inputArguments[0].ToNodeId());

                result.IsGood();

                return result;
            }
            #endregion
            return StatusCodes.BadMethodInvalid;
        }
        #endif
        #endregion

        #region Public Properties
        /// <summary>
        /// The object providing methods for this object.
        /// </summary>
        public IReaderGroupMethods ReaderGroupMethods { get; set; }
        #endregion
    }
#endif
#endregion
#region Type WriterGroupModel Class
#if (!OPCUA_EXCLUDE_WriterGroupModel)
    
    /// <summary>
    /// Stores an instance of the WriterGroupType ObjectType.
    /// </summary>
    [UaTypeDefinition(NodeId = 17725u, NamespaceUri = "http://opcfoundation.org/UA/")]
    public class WriterGroupModel : PubSubGroupModel, IMethodDispatcher
    {
        #region Constructors
        /// <summary>
        /// Initializes the instance.
        /// </summary>
        public WriterGroupModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes the instance from a template.
        /// </summary>
        /// <param name="template">The template.</param>
        public WriterGroupModel(WriterGroupModel template) : base(template)
        {
            if (template != null)
            {
                if (template.Diagnostics != null) {Diagnostics = new PubSubDiagnosticsWriterGroupModel(template.Diagnostics);}
                if (template.HeaderLayoutUri != null) {HeaderLayoutUri = template.HeaderLayoutUri.Clone() as System.String;}
                KeepAliveTime = template.KeepAliveTime;
                if (template.LocaleIds != null) {LocaleIds = template.LocaleIds.Clone() as System.String[];}
                if (template.MessageSettings != null) {MessageSettings = new WriterGroupMessageModel(template.MessageSettings);}
                Priority = template.Priority;
                PublishingInterval = template.PublishingInterval;
                if (template.TransportSettings != null) {TransportSettings = new WriterGroupTransportModel(template.TransportSettings);}
                WriterGroupId = template.WriterGroupId;
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// The Diagnostics object.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/"/*Ns*/)]
        public PubSubDiagnosticsWriterGroupModel Diagnostics { get; set; }

        /// <summary>
        /// The HeaderLayoutUri property.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/"/*Ns*/)]
        public System.String HeaderLayoutUri { get; set; }

        /// <summary>
        /// The KeepAliveTime property.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/"/*Ns*/)]
        public double KeepAliveTime { get; set; }

        /// <summary>
        /// The LocaleIds property.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/"/*Ns*/)]
        public System.String[] LocaleIds { get; set; }

        /// <summary>
        /// The MessageSettings object.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/"/*Ns*/)]
        public WriterGroupMessageModel MessageSettings { get; set; }

        /// <summary>
        /// The Priority property.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/"/*Ns*/)]
        public byte Priority { get; set; }

        /// <summary>
        /// The PublishingInterval property.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/"/*Ns*/)]
        public double PublishingInterval { get; set; }

        /// <summary>
        /// The TransportSettings object.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/"/*Ns*/)]
        public WriterGroupTransportModel TransportSettings { get; set; }

        /// <summary>
        /// The WriterGroupId property.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/"/*Ns*/)]
        public ushort WriterGroupId { get; set; }
        #endregion

        #region Method Call Handling
        #if (!UABSDOTNET_1_0_MODE36_NET)
        /// <summary>
        /// Returns the dispatcher for the specified method.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="objectId">The object id.</param>
        /// <param name="methodId">The method id.</param>
        /// <returns>CallMethodEventHandler</returns>
        public virtual CallMethodEventHandler GetMethodDispatcher(RequestContext context, NodeId objectId, NodeId methodId)
        {
            return new CallMethodEventHandler(this.DispatchMethod);
        }

        /// <summary>
        /// Dispatches a method call.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="methodHandle">The method handle.</param>
        /// <param name="inputArguments">The input arguments.</param>
        /// <param name="inputArgumentResults">The input argument results.</param>
        /// <param name="outputArguments">The output arguments.</param>
        /// <returns>StatusCode</returns>
        public virtual StatusCode DispatchMethod(RequestContext context, MethodHandle methodHandle, IList<Variant> inputArguments, List<StatusCode> inputArgumentResults, List<Variant> outputArguments)
        {
            #region Dispatch to Method Object
            IWriterGroupMethods impl = this.WriterGroupMethods;

            if (impl == null)
            {
                impl = this as IWriterGroupMethods;
            }

            if (impl == null)
            {
                return StatusCodes.BadUserAccessDenied;
            }
            #endregion

            #region Dispatch to AddDataSetWriter Method
            if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId((uint)17969, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
            {
                StatusCode result;
                NodeId dataSetWriterNodeId = NodeId.Null;
                result = impl.AddDataSetWriter(
                            context,
                            this,
                            inputArguments[0].GetValue<DataSetWriterDataType>(new DataSetWriterDataType()),
                            out dataSetWriterNodeId);

                if (result.IsGood())
                {
                    outputArguments[0] = new Variant(dataSetWriterNodeId);
                }
                return result;
            }
            #endregion

            #region Dispatch to RemoveDataSetWriter Method
            if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId((uint)17992, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
            {
                StatusCode result;
                result = impl.RemoveDataSetWriter(
                            context,
                            this,
                            inputArguments[0].ToNodeId());

                result.IsGood();

                return result;
            }
            #endregion
            return StatusCodes.BadMethodInvalid;
        }
        #endif
        #endregion

        #region Public Properties
        /// <summary>
        /// The object providing methods for this object.
        /// </summary>
        public IWriterGroupMethods WriterGroupMethods { get; set; }
        #endregion
    }
#endif
#endregion
#region Type PubSubKeyServiceModel Class
#if (!OPCUA_EXCLUDE_PubSubKeyServiceModel)
    
    /// <summary>
    /// Stores an instance of the PubSubKeyServiceType ObjectType.
    /// </summary>
    [UaTypeDefinition(NodeId = 15906u, NamespaceUri = "http://opcfoundation.org/UA/")]
    public class PubSubKeyServiceModel : BaseObjectModel, IMethodDispatcher
    {
        #region Constructors
        /// <summary>
        /// Initializes the instance.
        /// </summary>
        public PubSubKeyServiceModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes the instance from a template.
        /// </summary>
        /// <param name="template">The template.</param>
        public PubSubKeyServiceModel(PubSubKeyServiceModel template) : base(template)
        {
            if (template != null)
            {
                if (template.SecurityGroups != null) {SecurityGroups = new SecurityGroupFolderModel(template.SecurityGroups);}
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// The SecurityGroups object.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/"/*Ns*/)]
        public SecurityGroupFolderModel SecurityGroups { get; set; }
        #endregion

        #region Method Call Handling
        #if (!UABSDOTNET_1_0_MODE36_NET)
        /// <summary>
        /// Returns the dispatcher for the specified method.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="objectId">The object id.</param>
        /// <param name="methodId">The method id.</param>
        /// <returns>CallMethodEventHandler</returns>
        public virtual CallMethodEventHandler GetMethodDispatcher(RequestContext context, NodeId objectId, NodeId methodId)
        {
            return new CallMethodEventHandler(this.DispatchMethod);
        }

        /// <summary>
        /// Dispatches a method call.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="methodHandle">The method handle.</param>
        /// <param name="inputArguments">The input arguments.</param>
        /// <param name="inputArgumentResults">The input argument results.</param>
        /// <param name="outputArguments">The output arguments.</param>
        /// <returns>StatusCode</returns>
        public virtual StatusCode DispatchMethod(RequestContext context, MethodHandle methodHandle, IList<Variant> inputArguments, List<StatusCode> inputArgumentResults, List<Variant> outputArguments)
        {
            #region Dispatch to Method Object
            IPubSubKeyServiceMethods impl = this.PubSubKeyServiceMethods;

            if (impl == null)
            {
                impl = this as IPubSubKeyServiceMethods;
            }

            if (impl == null)
            {
                return StatusCodes.BadUserAccessDenied;
            }
            #endregion

            #region Dispatch to GetSecurityGroup Method
            if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId((uint)15910, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
            {
                StatusCode result;
                NodeId securityGroupFolderNode = NodeId.Null;
                result = impl.GetSecurityGroup(
                            context,
                            this,
                            inputArguments[0].IsNull?null:inputArguments[0].ToString(),
                            out securityGroupFolderNode);

                if (result.IsGood())
                {
                    outputArguments[0] = new Variant(securityGroupFolderNode);
                }
                return result;
            }
            #endregion

            #region Dispatch to GetSecurityKeys Method
            if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId((uint)15907, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
            {
                StatusCode result;
                string securityPolicyUri = null;
                uint currentTokenId = 0;
                byte[][] futureKeys = null;
                double duration = 0;
                double timeToNextKey = 0;
                result = impl.GetSecurityKeys(
                            context,
                            this,
                            inputArguments[0].IsNull?null:inputArguments[0].ToString(),
                            inputArguments[1].ToUInt32(),
                            inputArguments[2].ToUInt32(),
                            out securityPolicyUri,
                            out currentTokenId,
                            out futureKeys,
                            out duration,
                            out timeToNextKey);

                if (result.IsGood())
                {
                    outputArguments[0] = new Variant(securityPolicyUri);
                    outputArguments[1] = new Variant(currentTokenId);
                    outputArguments[2] = new Variant((IEnumerable<byte[]>)futureKeys);
                    outputArguments[3] = new Variant(duration);
                    outputArguments[4] = new Variant(timeToNextKey);
                }
                return result;
            }
            #endregion
            return StatusCodes.BadMethodInvalid;
        }
        #endif
        #endregion

        #region Public Properties
        /// <summary>
        /// The object providing methods for this object.
        /// </summary>
        public IPubSubKeyServiceMethods PubSubKeyServiceMethods { get; set; }
        #endregion
    }
#endif
#endregion
#region Type PublishSubscribeModel Class
#if (!OPCUA_EXCLUDE_PublishSubscribeModel)
    
    /// <summary>
    /// Stores an instance of the PublishSubscribeType ObjectType.
    /// </summary>
    [UaTypeDefinition(NodeId = 14416u, NamespaceUri = "http://opcfoundation.org/UA/")]
    public class PublishSubscribeModel : PubSubKeyServiceModel, IMethodDispatcher
    {
        #region Constructors
        /// <summary>
        /// Initializes the instance.
        /// </summary>
        public PublishSubscribeModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes the instance from a template.
        /// </summary>
        /// <param name="template">The template.</param>
        public PublishSubscribeModel(PublishSubscribeModel template) : base(template)
        {
            if (template != null)
            {
                if (template.Diagnostics != null) {Diagnostics = new PubSubDiagnosticsRootModel(template.Diagnostics);}
                PublishedDataSets = new DataSetFolderModel(template.PublishedDataSets);
                Status = new PubSubStatusModel(template.Status);
                if (template.SupportedTransportProfiles != null) {SupportedTransportProfiles = template.SupportedTransportProfiles.Clone() as System.String[];}
            }
            else
            {
                PublishedDataSets = new DataSetFolderModel();
                Status = new PubSubStatusModel();
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// The Diagnostics object.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/"/*Ns*/)]
        public PubSubDiagnosticsRootModel Diagnostics { get; set; }

        /// <summary>
        /// The PublishedDataSets object.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/"/*Ns*/)]
        public DataSetFolderModel PublishedDataSets { get; set; }

        /// <summary>
        /// The Status object.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/"/*Ns*/)]
        public PubSubStatusModel Status { get; set; }

        /// <summary>
        /// The SupportedTransportProfiles property.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/"/*Ns*/)]
        public System.String[] SupportedTransportProfiles { get; set; }
        #endregion

        #region Method Call Handling
        #if (!UABSDOTNET_1_0_MODE36_NET)
        /// <summary>
        /// Returns the dispatcher for the specified method.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="objectId">The object id.</param>
        /// <param name="methodId">The method id.</param>
        /// <returns>CallMethodEventHandler</returns>
        public override CallMethodEventHandler GetMethodDispatcher(RequestContext context, NodeId objectId, NodeId methodId)
        {
            return new CallMethodEventHandler(this.DispatchMethod);
        }

        /// <summary>
        /// Dispatches a method call.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="methodHandle">The method handle.</param>
        /// <param name="inputArguments">The input arguments.</param>
        /// <param name="inputArgumentResults">The input argument results.</param>
        /// <param name="outputArguments">The output arguments.</param>
        /// <returns>StatusCode</returns>
        public override StatusCode DispatchMethod(RequestContext context, MethodHandle methodHandle, IList<Variant> inputArguments, List<StatusCode> inputArgumentResults, List<Variant> outputArguments)
        {
            #region Dispatch to Method Object
            IPublishSubscribeMethods impl = (IPublishSubscribeMethods)this.PubSubKeyServiceMethods;

            if (impl == null)
            {
                impl = this as IPublishSubscribeMethods;
            }

            if (impl == null)
            {
                return StatusCodes.BadUserAccessDenied;
            }
            #endregion

            #region Dispatch to AddConnection Method
            if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId((uint)16598, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
            {
                StatusCode result;
                NodeId connectionNodeId = NodeId.Null;
                result = impl.AddConnection(
                            context,
                            this,
                            inputArguments[0].GetValue<PubSubConnectionDataType>(new PubSubConnectionDataType()),
                            out connectionNodeId);

                if (result.IsGood())
                {
                    outputArguments[0] = new Variant(connectionNodeId);
                }
                return result;
            }
            #endregion

            #region Dispatch to RemoveConnection Method
            if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId((uint)14432, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
            {
                StatusCode result;
                result = impl.RemoveConnection(
                            context,
                            this,
                            inputArguments[0].ToNodeId());

                result.IsGood();

                return result;
            }
            #endregion

            #region Dispatch to SetSecurityKeys Method
            if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId((uint)17296, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
            {
                StatusCode result;
                result = impl.SetSecurityKeys(
                            context,
                            this,
                            inputArguments[0].IsNull?null:inputArguments[0].ToString(),
                            inputArguments[1].IsNull?null:inputArguments[1].ToString(),
                            inputArguments[2].ToUInt32(),
                            inputArguments[3].ToByteString(),
                            inputArguments[4].ToByteStringArray(),
                            inputArguments[5].ToDouble(),
                            inputArguments[6].ToDouble());

                result.IsGood();

                return result;
            }
            #endregion

            return base.DispatchMethod(context, methodHandle, inputArguments, inputArgumentResults, outputArguments);
        }
        #endif
        #endregion
    }
#endif
#endregion
#region Type PubSubStatusModel Class
#if (!OPCUA_EXCLUDE_PubSubStatusModel)
    
    /// <summary>
    /// Stores an instance of the PubSubStatusType ObjectType.
    /// </summary>
    [UaTypeDefinition(NodeId = 14643u, NamespaceUri = "http://opcfoundation.org/UA/")]
    public class PubSubStatusModel : BaseObjectModel, IMethodDispatcher
    {
        #region Constructors
        /// <summary>
        /// Initializes the instance.
        /// </summary>
        public PubSubStatusModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes the instance from a template.
        /// </summary>
        /// <param name="template">The template.</param>
        public PubSubStatusModel(PubSubStatusModel template) : base(template)
        {
            if (template != null)
            {
                State = template.State;
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// The State property.
        /// </summary>
        [UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/"/*Ns*/)]
        public PubSubState State { get; set; }
        #endregion

        #region Method Call Handling
        #if (!UABSDOTNET_1_0_MODE36_NET)
        /// <summary>
        /// Returns the dispatcher for the specified method.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="objectId">The object id.</param>
        /// <param name="methodId">The method id.</param>
        /// <returns>CallMethodEventHandler</returns>
        public virtual CallMethodEventHandler GetMethodDispatcher(RequestContext context, NodeId objectId, NodeId methodId)
        {
            return new CallMethodEventHandler(this.DispatchMethod);
        }

        /// <summary>
        /// Dispatches a method call.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="methodHandle">The method handle.</param>
        /// <param name="inputArguments">The input arguments.</param>
        /// <param name="inputArgumentResults">The input argument results.</param>
        /// <param name="outputArguments">The output arguments.</param>
        /// <returns>StatusCode</returns>
        public virtual StatusCode DispatchMethod(RequestContext context, MethodHandle methodHandle, IList<Variant> inputArguments, List<StatusCode> inputArgumentResults, List<Variant> outputArguments)
        {
            #region Dispatch to Method Object
            IPubSubStatusMethods impl = this.PubSubStatusMethods;

            if (impl == null)
            {
                impl = this as IPubSubStatusMethods;
            }

            if (impl == null)
            {
                return StatusCodes.BadUserAccessDenied;
            }
            #endregion

            #region Dispatch to Disable Method
            if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId((uint)14646, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
            {
                StatusCode result;
                result = impl.Disable(
                            context,
                            this);

                result.IsGood();

                return result;
            }
            #endregion

            #region Dispatch to Enable Method
            if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId((uint)14645, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
            {
                StatusCode result;
                result = impl.Enable(
                            context,
                            this);

                result.IsGood();

                return result;
            }
            #endregion
            return StatusCodes.BadMethodInvalid;
        }
        #endif
        #endregion

        #region Public Properties
        /// <summary>
        /// The object providing methods for this object.
        /// </summary>
        public IPubSubStatusMethods PubSubStatusMethods { get; set; }
        #endregion
    }
#endif
#endregion
#region Type ReaderGroupMessageModel Class
#if (!OPCUA_EXCLUDE_ReaderGroupMessageModel)
    
    /// <summary>
    /// Stores an instance of the ReaderGroupMessageType ObjectType.
    /// </summary>
    [UaTypeDefinition(NodeId = 21091u, NamespaceUri = "http://opcfoundation.org/UA/")]
    public class ReaderGroupMessageModel : BaseObjectModel
    {
        #region Constructors
        /// <summary>
        /// Initializes the instance.
        /// </summary>
        public ReaderGroupMessageModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes the instance from a template.
        /// </summary>
        /// <param name="template">The template.</param>
        public ReaderGroupMessageModel(ReaderGroupMessageModel template) : base(template)
        {
        }
        #endregion
    }
#endif
#endregion
#region Type ReaderGroupTransportModel Class
#if (!OPCUA_EXCLUDE_ReaderGroupTransportModel)
    
    /// <summary>
    /// Stores an instance of the ReaderGroupTransportType ObjectType.
    /// </summary>
    [UaTypeDefinition(NodeId = 21090u, NamespaceUri = "http://opcfoundation.org/UA/")]
    public class ReaderGroupTransportModel : BaseObjectModel
    {
        #region Constructors
        /// <summary>
        /// Initializes the instance.
        /// </summary>
        public ReaderGroupTransportModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes the instance from a template.
        /// </summary>
        /// <param name="template">The template.</param>
        public ReaderGroupTransportModel(ReaderGroupTransportModel template) : base(template)
        {
        }
        #endregion
    }
#endif
#endregion
#region Type RoleSetModel Class
#if (!OPCUA_EXCLUDE_RoleSetModel)
    
    /// <summary>
    /// Stores an instance of the RoleSetType ObjectType.
    /// </summary>
    [UaTypeDefinition(NodeId = 15607u, NamespaceUri = "http://opcfoundation.org/UA/")]
    public class RoleSetModel : BaseObjectModel, IMethodDispatcher
    {
        #region Constructors
        /// <summary>
        /// Initializes the instance.
        /// </summary>
        public RoleSetModel() : this(null)
        {
        }

        /// <summary>
        /// Initializes the instance from a template.
        /// </summary>
        /// <param name="template">The template.</param>
        public RoleSetModel(RoleSetModel template) : base(template)
        {
        }
        #endregion

        #region Method Call Handling
        #if (!UABSDOTNET_1_0_MODE36_NET)
        /// <summary>
        /// Returns the dispatcher for the specified method.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="objectId">The object id.</param>
        /// <param name="methodId">The method id.</param>
        /// <returns>CallMethodEventHandler</returns>
        public virtual CallMethodEventHandler GetMethodDispatcher(RequestContext context, NodeId objectId, NodeId methodId)
        {
            return new CallMethodEventHandler(this.DispatchMethod);
        }

        /// <summary>
        /// Dispatches a method call.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="methodHandle">The method handle.</param>
        /// <param name="inputArguments">The input arguments.</param>
        /// <param name="inputArgumentResults">The input argument results.</param>
        /// <param name="outputArguments">The output arguments.</param>
        /// <returns>StatusCode</returns>
        public virtual StatusCode DispatchMethod(RequestContext context, MethodHandle methodHandle, IList<Variant> inputArguments, List<StatusCode> inputArgumentResults, List<Variant> outputArguments)
        {
            #region Dispatch to Method Object
            IRoleSetMethods impl = this.RoleSetMethods;

            if (impl == null)
            {
                impl = this as IRoleSetMethods;
            }

            if (impl == null)
            {
                return StatusCodes.BadUserAccessDenied;
            }
            #endregion

            #region Dispatch to AddRole Method
            if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId((uint)15997, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
            {
                StatusCode result;
                NodeId roleNodeId = NodeId.Null;
                result = impl.AddRole(
                            context,
                            this,
                            inputArguments[0].IsNull?null:inputArguments[0].ToString(),
                            inputArguments[1].IsNull?null:inputArguments[1].ToString(),
                            out roleNodeId);

                if (result.IsGood())
                {
                    outputArguments[0] = new Variant(roleNodeId);
                }
                return result;
            }
            #endregion

            #region Dispatch to RemoveRole Method
            if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId((uint)16000, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
            {
                StatusCode result;
                result = impl.RemoveRole(
                            context,
                            this,
                            inputArguments[0].ToNodeId());

                result.IsGood();

                return result;
            }
            #endregion
            return StatusCodes.BadMethodInvalid;
        }
        #endif
        #endregion

        #region Public Properties
        /// <summary>
        /// The object providing methods for this object.
        /// </summary>
        public IRoleSetMethods RoleSetMethods { get; set; }
        #endregion
    }
#endif
#endregion
}
