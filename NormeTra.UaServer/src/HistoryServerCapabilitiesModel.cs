namespace NormeTra.UaServer
{
	#region HistoryServerCapabilitiesModel Class
	#if (!OPCUA_EXCLUDE_HistoryServerCapabilitiesModel)

	/// <summary>
	/// Stores an instance of the HistoryServerCapabilitiesType ObjectType.
	/// </summary>
	[NormeTra.UaBase.UaTypeDefinitionAttribute(
		NodeId = NormeTra.UaServer.Opc.Ua.ObjectTypes.HistoryServerCapabilitiesType,
		NamespaceUri = "http://opcfoundation.org/UA/")]
	public class HistoryServerCapabilitiesModel : BaseObjectModel
	{
		#region Constructors
		/// <summary>
		/// Initializes the instance.
		/// </summary>
		public HistoryServerCapabilitiesModel(): this(null)
		{
		}
		
		/// <summary>
		/// Initializes the instance from a template.
		/// </summary>
		/// <param name="template">The template.</param>
		public HistoryServerCapabilitiesModel(HistoryServerCapabilitiesModel template): base(template)
		{
			// unpack template.
			if (template == null)
			{
				AggregateFunctions = new FolderModel();
				return;
			}
			
			AccessHistoryDataCapability = template.AccessHistoryDataCapability;
			AccessHistoryEventsCapability = template.AccessHistoryEventsCapability;
			AggregateFunctions = new FolderModel(template.AggregateFunctions);
			DeleteAtTimeCapability = template.DeleteAtTimeCapability;
			DeleteEventCapability = template.DeleteEventCapability;
			DeleteRawCapability = template.DeleteRawCapability;
			InsertAnnotationCapability = template.InsertAnnotationCapability;
			InsertDataCapability = template.InsertDataCapability;
			InsertEventCapability = template.InsertEventCapability;
			MaxReturnDataValues = template.MaxReturnDataValues;
			MaxReturnEventValues = template.MaxReturnEventValues;
			ReplaceDataCapability = template.ReplaceDataCapability;
			ReplaceEventCapability = template.ReplaceEventCapability;
			ServerTimestampSupported = template.ServerTimestampSupported;
			UpdateDataCapability = template.UpdateDataCapability;
			UpdateEventCapability = template.UpdateEventCapability;
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// A description for the AccessHistoryDataCapability Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public bool AccessHistoryDataCapability
		{
			get;
			set;
		}
		
		/// <summary>
		/// A description for the AccessHistoryEventsCapability Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public bool AccessHistoryEventsCapability
		{
			get;
			set;
		}
		
		/// <summary>
		/// A description for the AggregateFunctions Object.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public FolderModel AggregateFunctions
		{
			get;
			set;
		}
		
		/// <summary>
		/// A description for the DeleteAtTimeCapability Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public bool DeleteAtTimeCapability
		{
			get;
			set;
		}
		
		/// <summary>
		/// A description for the DeleteEventCapability Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public bool DeleteEventCapability
		{
			get;
			set;
		}
		
		/// <summary>
		/// A description for the DeleteRawCapability Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public bool DeleteRawCapability
		{
			get;
			set;
		}
		
		/// <summary>
		/// A description for the InsertAnnotationCapability Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public bool InsertAnnotationCapability
		{
			get;
			set;
		}
		
		/// <summary>
		/// A description for the InsertDataCapability Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public bool InsertDataCapability
		{
			get;
			set;
		}
		
		/// <summary>
		/// A description for the InsertEventCapability Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public bool InsertEventCapability
		{
			get;
			set;
		}
		
		/// <summary>
		/// A description for the MaxReturnDataValues Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public uint MaxReturnDataValues
		{
			get;
			set;
		}
		
		/// <summary>
		/// A description for the MaxReturnEventValues Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public uint MaxReturnEventValues
		{
			get;
			set;
		}
		
		/// <summary>
		/// A description for the ReplaceDataCapability Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public bool ReplaceDataCapability
		{
			get;
			set;
		}
		
		/// <summary>
		/// A description for the ReplaceEventCapability Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public bool ReplaceEventCapability
		{
			get;
			set;
		}
		
		/// <summary>
		/// A description for the ServerTimestampSupported Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public bool ServerTimestampSupported
		{
			get;
			set;
		}
		
		/// <summary>
		/// A description for the UpdateDataCapability Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public bool UpdateDataCapability
		{
			get;
			set;
		}
		
		/// <summary>
		/// A description for the UpdateEventCapability Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public bool UpdateEventCapability
		{
			get;
			set;
		}
		#endregion
	}
	#endif
	#endregion
}
