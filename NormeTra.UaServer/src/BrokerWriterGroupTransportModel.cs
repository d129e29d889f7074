namespace NormeTra.UaServer;

using NormeTra.UaBase;

///<summary>
/// Contains no public definition.
///</summary>
[UaTypeDefinition(NodeId = 21136u, NamespaceUri = "http://opcfoundation.org/UA/")]
public partial class BrokerWriterGroupTransportModel:
	WriterGroupTransportModel
{
	#region Constructors
	/// <summary>
	/// The constructor.
	/// </summary>
	public BrokerWriterGroupTransportModel()
	: this(null)
	{
	}

	/// <summary>
	/// The copy constructor.
	/// </summary>
	public BrokerWriterGroupTransportModel(BrokerWriterGroupTransportModel template)
	: base(template)
	{
		if (template != null)
		{
			// The strings are cloned for uniformity; because strings are immutable, sharing the
			// reference would behave the same.
			this.AuthenticationProfileUri = template.AuthenticationProfileUri != null?template.AuthenticationProfileUri.Clone() as string : null;
			this.QueueName = template.QueueName != null?template.QueueName.Clone() as string : null;
			// The delivery guarantee is an enum and is copied by value.
			this.RequestedDeliveryGuarantee = template.RequestedDeliveryGuarantee;
			this.ResourceUri = template.ResourceUri != null?template.ResourceUri.Clone() as string : null;
		}
	}
	#endregion
		
	#region Public Properties
	/// <summary>
	/// Contains no public definition.
	/// </summary>
	[UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
	public string AuthenticationProfileUri
	{
		get;
		set;
	}

	/// <summary>
	/// Contains no public definition.
	/// </summary>
	[UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
	public string QueueName
	{
		get;
		set;
	}

	/// <summary>
	/// Contains no public definition.
	/// </summary>
	[UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
	public BrokerTransportQualityOfService RequestedDeliveryGuarantee
	{
		get;
		set;
	}

	/// <summary>
	/// Contains no public definition.
	/// </summary>
	[UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
	public string ResourceUri
	{
		get;
		set;
	}
	#endregion
}
