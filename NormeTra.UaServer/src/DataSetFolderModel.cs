namespace NormeTra.UaServer
{
	#region DataSetFolderModel Class
	#if (!OPCUA_EXCLUDE_DataSetFolderModel)
	
	/// <summary>
	/// Stores an instance of the DataSetFolderType ObjectType.
	/// </summary>
	[NormeTra.UaBase.UaTypeDefinitionAttribute(
		NodeId = NormeTra.UaServer.Opc.Ua.ObjectTypes.DataSetFolderType,
		NamespaceUri = "http://opcfoundation.org/UA/")]
	public class DataSetFolderModel : FolderModel, NormeTra.UaServer.IMethodDispatcher
	{
		#region Constructors
		/// <summary>
		/// Initializes the instance.
		/// </summary>
		public DataSetFolderModel(): this(null)
		{
		}
		
		/// <summary>
		/// Initializes the instance from a template.
		/// </summary>
		/// <param name="template">The template.</param>
		public DataSetFolderModel(DataSetFolderModel template): base(template)
		{
		}
		#endregion
		
		#region IMethodDispatcher Members
		/// <summary>
		/// The method dispatcher for the instances.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="objectId">The object id.</param>
		/// <param name="methodId">The method id.</param>
		/// <returns>The method dispatcher.</returns>
		public virtual CallMethodEventHandler GetMethodDispatcher(
			RequestContext context,
			NormeTra.UaBase.NodeId objectId,
			NormeTra.UaBase.NodeId methodId)
		{
			return DispatchMethod;
		}
		
		/// <summary>
		/// The method dispatcher for the instances in the lowest level of the type hierarchy.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="methodHandle">The method handle.</param>
		/// <param name="inputArguments">The input arguments.</param>
		/// <param name="inputArgumentResults">The input argument results.</param>
		/// <param name="outputArguments">The output arguments.</param>
		/// <returns>A status code indicating the result of the method call.</returns>
		public virtual NormeTra.UaBase.StatusCode DispatchMethod(
			RequestContext context,
			NormeTra.UaServer.MethodHandle methodHandle,
			System.Collections.Generic.IList<NormeTra.UaBase.Variant> inputArguments,
			System.Collections.Generic.List<NormeTra.UaBase.StatusCode> inputArgumentResults,
			System.Collections.Generic.List<NormeTra.UaBase.Variant> outputArguments)
		{
			IDataSetFolderMethods methodHandler = this.DataSetFolderMethods;
			
			if (methodHandler == null)
			{
				methodHandler = this as IDataSetFolderMethods;
			}

			if (methodHandler == null)
			{
				return NormeTra.UaBase.StatusCodes.BadUserAccessDenied;
			}

			#region AddDataSetFolder
			if (((object)methodHandle.MethodDeclarationId).Equals(new NormeTra.UaBase.ExpandedNodeId(NormeTra.UaServer.Opc.Ua.Methods.DataSetFolderType_AddDataSetFolder, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
			{
				NormeTra.UaBase.NodeId _dataSetFolderNodeId = null;
				
				NormeTra.UaBase.StatusCode result = methodHandler.AddDataSetFolder(
					 context,
					this,
					inputArguments[0].IsNull?null:inputArguments[0].ToString(),
					out _dataSetFolderNodeId);
				
				if (result.IsGood())
				{
					outputArguments[0] = new NormeTra.UaBase.Variant(_dataSetFolderNodeId);
				}
				
				return result;
			}
			#endregion
			
			#region AddPublishedDataItems
			if (((object)methodHandle.MethodDeclarationId).Equals(new NormeTra.UaBase.ExpandedNodeId(NormeTra.UaServer.Opc.Ua.Methods.DataSetFolderType_AddPublishedDataItems, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
			{
				NormeTra.UaBase.NodeId _dataSetNodeId = null;
				NormeTra.UaBase.ConfigurationVersionDataType _configurationVersion = null;
				NormeTra.UaBase.StatusCode[] _addResults = null;
				
				NormeTra.UaBase.StatusCode result = methodHandler.AddPublishedDataItems(
					 context,
					this,
					inputArguments[0].IsNull?null:inputArguments[0].ToString(),
					inputArguments[1].ToStringArray(),
					inputArguments[2].ToUInt16Array(),
					inputArguments[3].GetValue<NormeTra.UaBase.PublishedVariableDataType[]>(null),
					out _dataSetNodeId,
					out _configurationVersion,
					out _addResults);
				
				if (result.IsGood())
				{
					outputArguments[0] = new NormeTra.UaBase.Variant(_dataSetNodeId);
					outputArguments[1] = new NormeTra.UaBase.Variant(_configurationVersion);
					outputArguments[2] = new NormeTra.UaBase.Variant(_addResults);
				}
				
				return result;
			}
			#endregion
			
			#region AddPublishedDataItemsTemplate
			if (((object)methodHandle.MethodDeclarationId).Equals(new NormeTra.UaBase.ExpandedNodeId(NormeTra.UaServer.Opc.Ua.Methods.DataSetFolderType_AddPublishedDataItemsTemplate, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
			{
				NormeTra.UaBase.NodeId _dataSetNodeId = null;
				NormeTra.UaBase.StatusCode[] _addResults = null;
				
				NormeTra.UaBase.StatusCode result = methodHandler.AddPublishedDataItemsTemplate(
					 context,
					this,
					inputArguments[0].IsNull?null:inputArguments[0].ToString(),
					inputArguments[1].GetValue<NormeTra.UaBase.DataSetMetaDataType>(new NormeTra.UaBase.DataSetMetaDataType()),
					inputArguments[2].GetValue<NormeTra.UaBase.PublishedVariableDataType[]>(null),
					out _dataSetNodeId,
					out _addResults);
				
				if (result.IsGood())
				{
					outputArguments[0] = new NormeTra.UaBase.Variant(_dataSetNodeId);
					outputArguments[1] = new NormeTra.UaBase.Variant(_addResults);
				}
				
				return result;
			}
			#endregion
			
			#region AddPublishedEvents
			if (((object)methodHandle.MethodDeclarationId).Equals(new NormeTra.UaBase.ExpandedNodeId(NormeTra.UaServer.Opc.Ua.Methods.DataSetFolderType_AddPublishedEvents, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
			{
				NormeTra.UaBase.ConfigurationVersionDataType _configurationVersion = null;
				NormeTra.UaBase.NodeId _dataSetNodeId = null;
				
				NormeTra.UaBase.StatusCode result = methodHandler.AddPublishedEvents(
					 context,
					this,
					inputArguments[0].IsNull?null:inputArguments[0].ToString(),
					inputArguments[1].ToNodeId(),
					inputArguments[2].ToStringArray(),
					inputArguments[3].ToUInt16Array(),
					inputArguments[4].GetValue<NormeTra.UaBase.SimpleAttributeOperand[]>(null),
					inputArguments[5].GetValue<NormeTra.UaBase.ContentFilter>(new NormeTra.UaBase.ContentFilter()),
					out _configurationVersion,
					out _dataSetNodeId);
				
				if (result.IsGood())
				{
					outputArguments[0] = new NormeTra.UaBase.Variant(_configurationVersion);
					outputArguments[1] = new NormeTra.UaBase.Variant(_dataSetNodeId);
				}
				
				return result;
			}
			#endregion
			
			#region AddPublishedEventsTemplate
			if (((object)methodHandle.MethodDeclarationId).Equals(new NormeTra.UaBase.ExpandedNodeId(NormeTra.UaServer.Opc.Ua.Methods.DataSetFolderType_AddPublishedEventsTemplate, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
			{
				NormeTra.UaBase.NodeId _dataSetNodeId = null;
				
				NormeTra.UaBase.StatusCode result = methodHandler.AddPublishedEventsTemplate(
					 context,
					this,
					inputArguments[0].IsNull?null:inputArguments[0].ToString(),
					inputArguments[1].GetValue<NormeTra.UaBase.DataSetMetaDataType>(new NormeTra.UaBase.DataSetMetaDataType()),
					inputArguments[2].ToNodeId(),
					inputArguments[3].GetValue<NormeTra.UaBase.SimpleAttributeOperand[]>(null),
					inputArguments[4].GetValue<NormeTra.UaBase.ContentFilter>(new NormeTra.UaBase.ContentFilter()),
					out _dataSetNodeId);
				
				if (result.IsGood())
				{
					outputArguments[0] = new NormeTra.UaBase.Variant(_dataSetNodeId);
				}
				
				return result;
			}
			#endregion
			
			#region RemoveDataSetFolder
			if (((object)methodHandle.MethodDeclarationId).Equals(new NormeTra.UaBase.ExpandedNodeId(NormeTra.UaServer.Opc.Ua.Methods.DataSetFolderType_RemoveDataSetFolder, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
			{
				
				NormeTra.UaBase.StatusCode result = methodHandler.RemoveDataSetFolder(
					 context,
					this,
					inputArguments[0].ToNodeId());
				
				result.IsGood();
				return result;
			}
			#endregion
 
			#region RemovePublishedDataSet
			if (((object)methodHandle.MethodDeclarationId).Equals(new NormeTra.UaBase.ExpandedNodeId(NormeTra.UaServer.Opc.Ua.Methods.DataSetFolderType_RemovePublishedDataSet, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
			{
				
				NormeTra.UaBase.StatusCode result = methodHandler.RemovePublishedDataSet(
					 context,
					this,
					inputArguments[0].ToNodeId());
				
				result.IsGood();
				return result;
			}
			#endregion

			// unknown method
			return NormeTra.UaBase.StatusCodes.BadMethodInvalid;
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// An interface that provides access to method declarations of the DataSetFolderType.
		/// </summary>
		public IDataSetFolderMethods DataSetFolderMethods
		{
			get;
			set;
		}
		#endregion
	}
	#endif
	#endregion
}
