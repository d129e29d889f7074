namespace NormeTra.UaServer;

using NormeTra.UaBase;

///<summary>
/// Contains no public definition.
///</summary>
[UaTypeDefinition(NodeId = 17997u, NamespaceUri = "http://opcfoundation.org/UA/")]
public partial class WriterGroupTransportModel:
	BaseObjectModel
{
	#region Constructors
	/// <summary>
	/// The constructor.
	/// </summary>
	public WriterGroupTransportModel()
	: this(null)
	{
	}

	/// <summary>
	/// The copy constructor.
	/// </summary>
	public WriterGroupTransportModel(WriterGroupTransportModel template)
	: base(template)
	{
	}
	#endregion
}
