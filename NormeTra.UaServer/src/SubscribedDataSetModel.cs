namespace NormeTra.UaServer;

using NormeTra.UaBase;

///<summary>
/// Contains no public definition.
///</summary>
[UaTypeDefinition(NodeId = 15108u, NamespaceUri = "http://opcfoundation.org/UA/")]
public partial class SubscribedDataSetModel:
	BaseObjectModel
{
	#region Constructors
	/// <summary>
	/// The constructor.
	/// </summary>
	public SubscribedDataSetModel()
	: this(null)
	{
	}

	/// <summary>
	/// The copy constructor.
	/// </summary>
	public SubscribedDataSetModel(SubscribedDataSetModel template)
	: base(template)
	{
	}
	#endregion
}
