namespace NormeTra.UaServer
{
	#region HistoricalDataConfigurationModel Class
	#if (!OPCUA_EXCLUDE_HistoricalDataConfigurationModel)
	
	/// <summary>
	/// Stores an instance of the HistoricalDataConfigurationType ObjectType.
	/// </summary>
	[NormeTra.UaBase.UaTypeDefinitionAttribute(
		NodeId = NormeTra.UaServer.Opc.Ua.ObjectTypes.HistoricalDataConfigurationType,
		NamespaceUri = "http://opcfoundation.org/UA/")]
	public class HistoricalDataConfigurationModel : BaseObjectModel
	{
		#region Constructors
		/// <summary>
		/// Initializes the instance.
		/// </summary>
		public HistoricalDataConfigurationModel(): this(null)
		{
		}
		
		/// <summary>
		/// Initializes the instance from a template.
		/// </summary>
		/// <param name="template">The template.</param>
		public HistoricalDataConfigurationModel(HistoricalDataConfigurationModel template): base(template)
		{
			// unpack template.
			if (template == null)
			{
				AggregateConfiguration = new AggregateConfigurationModel();
				return;
			}
			
			AggregateConfiguration = new AggregateConfigurationModel(template.AggregateConfiguration);
			
			if (template.AggregateFunctions != null)
			{
				AggregateFunctions = new FolderModel(template.AggregateFunctions);
			}
			
			if (template.Definition != null)
			{
				Definition = template.Definition.Clone() as System.String;
			}
			
			if (template.ExceptionDeviation != null)
			{
				ExceptionDeviation = template.ExceptionDeviation;
			}
			
			if (template.ExceptionDeviationFormat != null)
			{
				ExceptionDeviationFormat = template.ExceptionDeviationFormat;
			}
			
			if (template.MaxTimeInterval != null)
			{
				MaxTimeInterval = template.MaxTimeInterval;
			}
			
			if (template.MinTimeInterval != null)
			{
				MinTimeInterval = template.MinTimeInterval;
			}
			
			if (template.ServerTimestampSupported != null)
			{
				ServerTimestampSupported = template.ServerTimestampSupported;
			}
			
			if (template.StartOfArchive != null)
			{
				StartOfArchive = template.StartOfArchive;
			}
			
			if (template.StartOfOnlineArchive != null)
			{
				StartOfOnlineArchive = template.StartOfOnlineArchive;
			}
			
			Stepped = template.Stepped;
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// A description for the AggregateConfiguration Object.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public AggregateConfigurationModel AggregateConfiguration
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
		/// A description for the Definition Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public string Definition
		{
			get;
			set;
		}

		/// <summary>
		/// A description for the ExceptionDeviation Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public double? ExceptionDeviation
		{
			get;
			set;
		}

		/// <summary>
		/// A description for the ExceptionDeviationFormat Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public NormeTra.UaBase.ExceptionDeviationFormat? ExceptionDeviationFormat
		{
			get;
			set;
		}

		/// <summary>
		/// A description for the MaxTimeInterval Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public double? MaxTimeInterval
		{
			get;
			set;
		}

		/// <summary>
		/// A description for the MinTimeInterval Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public double? MinTimeInterval
		{
			get;
			set;
		}

		/// <summary>
		/// A description for the ServerTimestampSupported Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public bool? ServerTimestampSupported
		{
			get;
			set;
		}

		/// <summary>
		/// A description for the StartOfArchive Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public System.DateTime? StartOfArchive
		{
			get;
			set;
		}

		/// <summary>
		/// A description for the StartOfOnlineArchive Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public System.DateTime? StartOfOnlineArchive
		{
			get;
			set;
		}

		/// <summary>
		/// A description for the Stepped Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public bool Stepped
		{
			get;
			set;
		}
		#endregion
	}
	#endif
	#endregion
}
