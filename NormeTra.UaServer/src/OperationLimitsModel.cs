namespace NormeTra.UaServer
{
	#region OperationLimitsModel Class
	#if (!OPCUA_EXCLUDE_OperationLimitsModel)

	/// <summary>
	/// Stores an instance of the OperationLimitsType ObjectType.
	/// </summary>
	[NormeTra.UaBase.UaTypeDefinitionAttribute(
		NodeId = NormeTra.UaServer.Opc.Ua.ObjectTypes.OperationLimitsType,
		NamespaceUri = "http://opcfoundation.org/UA/")]
	public class OperationLimitsModel : FolderModel
	{
		#region Constructors
		/// <summary>
		/// Initializes the instance.
		/// </summary>
		public OperationLimitsModel(): this(null)
		{
		}
		
		/// <summary>
		/// Initializes the instance from a template.
		/// </summary>
		/// <param name="template">The template.</param>
		public OperationLimitsModel(OperationLimitsModel template): base(template)
		{
			// unpack template.
			if (template != null)
			{
				if (template.MaxMonitoredItemsPerCall != null)
				{
					MaxMonitoredItemsPerCall = template.MaxMonitoredItemsPerCall;
				}
				if (template.MaxNodesPerBrowse != null)
				{
					MaxNodesPerBrowse = template.MaxNodesPerBrowse;
				}
				if (template.MaxNodesPerHistoryReadData != null)
				{
					MaxNodesPerHistoryReadData = template.MaxNodesPerHistoryReadData;
				}
				if (template.MaxNodesPerHistoryReadEvents != null)
				{
					MaxNodesPerHistoryReadEvents = template.MaxNodesPerHistoryReadEvents;
				}
				if (template.MaxNodesPerHistoryUpdateData != null)
				{
					MaxNodesPerHistoryUpdateData = template.MaxNodesPerHistoryUpdateData;
				}
				if (template.MaxNodesPerHistoryUpdateEvents != null)
				{
					MaxNodesPerHistoryUpdateEvents = template.MaxNodesPerHistoryUpdateEvents;
				}
				if (template.MaxNodesPerMethodCall != null)
				{
					MaxNodesPerMethodCall = template.MaxNodesPerMethodCall;
				}
				if (template.MaxNodesPerNodeManagement != null)
				{
					MaxNodesPerNodeManagement = template.MaxNodesPerNodeManagement;
				}
				if (template.MaxNodesPerRead != null)
				{
					MaxNodesPerRead = template.MaxNodesPerRead;
				}
				if (template.MaxNodesPerRegisterNodes != null)
				{
					MaxNodesPerRegisterNodes = template.MaxNodesPerRegisterNodes;
				}
				if (template.MaxNodesPerTranslateBrowsePathsToNodeIds != null)
				{
					MaxNodesPerTranslateBrowsePathsToNodeIds = template.MaxNodesPerTranslateBrowsePathsToNodeIds;
				}
				if (template.MaxNodesPerWrite != null)
				{
					MaxNodesPerWrite = template.MaxNodesPerWrite;
				}
			}
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// A description for the MaxMonitoredItemsPerCall Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public uint? MaxMonitoredItemsPerCall
		{
			get;
			set;
		}

		/// <summary>
		/// A description for the MaxNodesPerBrowse Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public uint? MaxNodesPerBrowse
		{
			get;
			set;
		}

		/// <summary>
		/// A description for the MaxNodesPerHistoryReadData Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public uint? MaxNodesPerHistoryReadData
		{
			get;
			set;
		}

		/// <summary>
		/// A description for the MaxNodesPerHistoryReadEvents Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public uint? MaxNodesPerHistoryReadEvents
		{
			get;
			set;
		}

		/// <summary>
		/// A description for the MaxNodesPerHistoryUpdateData Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public uint? MaxNodesPerHistoryUpdateData
		{
			get;
			set;
		}

		/// <summary>
		/// A description for the MaxNodesPerHistoryUpdateEvents Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public uint? MaxNodesPerHistoryUpdateEvents
		{
			get;
			set;
		}

		/// <summary>
		/// A description for the MaxNodesPerMethodCall Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public uint? MaxNodesPerMethodCall
		{
			get;
			set;
		}

		/// <summary>
		/// A description for the MaxNodesPerNodeManagement Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public uint? MaxNodesPerNodeManagement
		{
			get;
			set;
		}

		/// <summary>
		/// A description for the MaxNodesPerRead Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public uint? MaxNodesPerRead
		{
			get;
			set;
		}

		/// <summary>
		/// A description for the MaxNodesPerRegisterNodes Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public uint? MaxNodesPerRegisterNodes
		{
			get;
			set;
		}

		/// <summary>
		/// A description for the MaxNodesPerTranslateBrowsePathsToNodeIds Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public uint? MaxNodesPerTranslateBrowsePathsToNodeIds
		{
			get;
			set;
		}

		/// <summary>
		/// A description for the MaxNodesPerWrite Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public uint? MaxNodesPerWrite
		{
			get;
			set;
		}
		#endregion
	}
	#endif
	#endregion
}
