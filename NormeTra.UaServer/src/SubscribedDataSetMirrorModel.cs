namespace NormeTra.UaServer;

using NormeTra.UaBase;

///<summary>
/// Contains no public definition.
///</summary>
[UaTypeDefinition(NodeId = 15127u, NamespaceUri = "http://opcfoundation.org/UA/")]
public partial class SubscribedDataSetMirrorModel:
	SubscribedDataSetModel
{
	#region Constructors
	/// <summary>
	/// The constructor.
	/// </summary>
	public SubscribedDataSetMirrorModel()
	: this(null)
	{
	}

	/// <summary>
	/// The copy constructor.
	/// </summary>
	public SubscribedDataSetMirrorModel(SubscribedDataSetMirrorModel template)
	: base(template)
	{
	}
	#endregion
}
