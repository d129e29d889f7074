// Missing half of NormeTra.UaServer: the method interfaces that the model classes dispatch to.
using System;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Each method here takes the request's RequestContext and the model instance the call acts on,
    /// and returns its outcome as a StatusCode. Node ids, arrays and other results come back
    /// through out parameters, which C# requires an implementation to assign on every return path,
    /// Bad results included.
    /// </summary>
    public interface IWriterGroupMethods
    {
        /// <summary>
        /// The node id handed back through dataSetWriterNodeId and the one RemoveDataSetWriter
        /// takes are both plain NodeId values, so a writer is removed by node id.
        /// </summary>
        StatusCode AddDataSetWriter(RequestContext context, WriterGroupModel model, DataSetWriterDataType arg2, out NodeId dataSetWriterNodeId);
        StatusCode RemoveDataSetWriter(RequestContext context, WriterGroupModel model, NodeId arg2);
    }

    public interface ITemporaryFileTransferMethods
    {
        /// <summary>
        /// CloseAndCommit answers with a node id. GenerateFileForRead and GenerateFileForWrite take
        /// an untyped Variant, so an implementation has to check what it holds before using it.
        /// </summary>
        StatusCode CloseAndCommit(RequestContext context, TemporaryFileTransferModel model, uint arg2, out NodeId fileNodeId);
        StatusCode GenerateFileForRead(RequestContext context, TemporaryFileTransferModel model, Variant arg2, out NodeId outputFilePath, out uint statusChangeTimeout, out NodeId outputFileType);
        StatusCode GenerateFileForWrite(RequestContext context, TemporaryFileTransferModel model, Variant arg2, out NodeId outputFilePath, out uint statusChangeTimeout);
    }

    public interface ITargetVariablesMethods
    {
        /// <summary>
        /// Besides the call's own StatusCode, each method hands back an array of StatusCode values,
        /// so codes can be reported apart from the overall result.
        /// </summary>
        StatusCode AddTargetVariables(RequestContext context, TargetVariablesModel model, ConfigurationVersionDataType arg2, FieldTargetDataType[] arg3, out StatusCode[] addResults);
        StatusCode RemoveTargetVariables(RequestContext context, TargetVariablesModel model, ConfigurationVersionDataType arg2, uint[] arg3, out StatusCode[] removeResults);
    }

    public interface ISecurityGroupFolderMethods
    {
        /// <summary>
        /// AddSecurityGroup reports two results, a string id and a node id. RemoveSecurityGroup
        /// takes only a NodeId.
        /// </summary>
        StatusCode AddSecurityGroup(RequestContext context, SecurityGroupFolderModel model, string arg2, double arg3, string arg4, uint arg5, uint arg6, out System.String id, out NormeTra.UaBase.NodeId nodeId);
        StatusCode RemoveSecurityGroup(RequestContext context, SecurityGroupFolderModel model, NodeId arg2);
    }

    public interface IRoleSetMethods
    {
        /// <summary>
        /// AddRole reports the new role as a node id, and RemoveRole takes a NodeId.
        /// </summary>
        StatusCode AddRole(RequestContext context, RoleSetModel model, string arg2, string arg3, out NodeId roleNodeId);
        StatusCode RemoveRole(RequestContext context, RoleSetModel model, NodeId arg2);
    }

    public interface IRoleMethods
    {
        /// <summary>
        /// Each Remove method takes the same argument type as its Add counterpart (string,
        /// EndpointType, IdentityMappingRuleType), so entries are removed by value and not by a
        /// node id.
        /// </summary>
        StatusCode AddApplication(RequestContext context, RoleModel model, string arg2);
        StatusCode AddEndpoint(RequestContext context, RoleModel model, EndpointType arg2);
        StatusCode AddIdentity(RequestContext context, RoleModel model, IdentityMappingRuleType arg2);
        StatusCode RemoveApplication(RequestContext context, RoleModel model, string arg2);
        StatusCode RemoveEndpoint(RequestContext context, RoleModel model, EndpointType arg2);
        StatusCode RemoveIdentity(RequestContext context, RoleModel model, IdentityMappingRuleType arg2);
    }

    public interface IReaderGroupMethods
    {
        StatusCode AddDataSetReader(RequestContext context, ReaderGroupModel model, DataSetReaderDataType arg2, out NodeId dataSetReaderNodeId);
        StatusCode RemoveDataSetReader(RequestContext context, ReaderGroupModel model, NodeId arg2);
    }

    public interface IPublishedEventsMethods
    {
        /// <summary>
        /// A configuration version goes in as arg2, and one comes back out through
        /// configurationVersion.
        /// </summary>
        StatusCode ModifyFieldSelection(RequestContext context, PublishedEventsModel model, ConfigurationVersionDataType arg2, string[] arg3, bool[] arg4, SimpleAttributeOperand[] arg5, out ConfigurationVersionDataType configurationVersion);
    }

    public interface IPublishedDataItemsMethods
    {
        /// <summary>
        /// Both methods return a configuration version together with an array of StatusCode values,
        /// so all three out parameters must be set even when the call fails.
        /// </summary>
        StatusCode AddVariables(RequestContext context, PublishedDataItemsModel model, ConfigurationVersionDataType arg2, string[] arg3, bool[] arg4, PublishedVariableDataType[] arg5, out ConfigurationVersionDataType configurationVersion, out StatusCode[] addResults);
        StatusCode RemoveVariables(RequestContext context, PublishedDataItemsModel model, ConfigurationVersionDataType arg2, uint[] arg3, out ConfigurationVersionDataType configurationVersion, out StatusCode[] removeResults);
    }

    public interface IPubSubStatusMethods
    {
        /// <summary>
        /// These overloads take a PubSubStatusModel. IPublishSubscribeMethods declares Enable and
        /// Disable again with a PublishSubscribeModel, so a class implementing both interfaces has
        /// two overloads told apart only by the model parameter type.
        /// </summary>
        StatusCode Disable(RequestContext context, PubSubStatusModel model);
        StatusCode Enable(RequestContext context, PubSubStatusModel model);
    }

    public interface IPubSubKeyServiceMethods
    {
        StatusCode GetSecurityGroup(RequestContext context, PubSubKeyServiceModel model, string arg2, out NodeId securityGroupFolderNode);
        /// <summary>
        /// GetSecurityKeys has five out parameters, one of them an array of byte arrays, and an
        /// implementation must assign all of them on every return.
        /// </summary>
        StatusCode GetSecurityKeys(RequestContext context, PubSubKeyServiceModel model, string arg2, uint arg3, uint arg4, out string securityPolicyUri, out uint currentTokenId, out byte[][] futureKeys, out double duration, out double timeToNextKey);
    }

    public interface IPubSubDiagnosticsMethods
    {
        StatusCode Reset(RequestContext context, PubSubDiagnosticsModel model);
    }

    public interface IPubSubConnectionMethods
    {
        /// <summary>
        /// AddReaderGroup and AddWriterGroup each report a node id, while a single RemoveGroup
        /// takes a NodeId for either kind of group.
        /// </summary>
        StatusCode AddReaderGroup(RequestContext context, PubSubConnectionModel model, ReaderGroupDataType arg2, out NodeId nodeId);
        StatusCode AddWriterGroup(RequestContext context, PubSubConnectionModel model, WriterGroupDataType arg2, out NodeId nodeId);
        StatusCode RemoveGroup(RequestContext context, PubSubConnectionModel model, NodeId arg2);
    }

    public interface IKeyCredentialConfigurationMethods
    {
        /// <summary>
        /// DeleteCredential and UpdateCredential take no node id, so the
        /// KeyCredentialConfigurationModel passed in is all that identifies the credential acted
        /// on.
        /// </summary>
        StatusCode DeleteCredential(RequestContext context, KeyCredentialConfigurationModel model);
        StatusCode UpdateCredential(RequestContext context, KeyCredentialConfigurationModel model, string arg2, byte[] arg3, string arg4, string arg5);
    }

    public interface IKeyCredentialConfigurationFolderMethods
    {
        StatusCode CreateCredential(RequestContext context, KeyCredentialConfigurationFolderModel model, string arg2, string arg3, string[] arg4, out NormeTra.UaBase.NodeId credentialConfigurationNodeId);
    }

    /// <summary>
    /// Because it derives from IPubSubKeyServiceMethods, an implementer must also supply
    /// GetSecurityGroup and GetSecurityKeys, and those take a PubSubKeyServiceModel rather than a
    /// PublishSubscribeModel.
    /// </summary>
    public interface IPublishSubscribeMethods : IPubSubKeyServiceMethods
    {
        StatusCode AddConnection(RequestContext context, PublishSubscribeModel model, PubSubConnectionDataType arg2, out NodeId connectionNodeId);
        StatusCode RemoveConnection(RequestContext context, PublishSubscribeModel model, NodeId arg2);
        StatusCode SetSecurityKeys(RequestContext context, PublishSubscribeModel model, string arg2, string arg3, uint arg4, byte[] arg5, byte[][] arg6, double arg7, double arg8);
        StatusCode Disable(RequestContext context, PublishSubscribeModel model);
        StatusCode Enable(RequestContext context, PublishSubscribeModel model);
    }

}
