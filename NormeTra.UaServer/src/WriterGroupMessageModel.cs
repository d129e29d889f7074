namespace NormeTra.UaServer;

using NormeTra.UaBase;

///<summary>
/// Contains no public definition.
///</summary>
[UaTypeDefinition(NodeId = 17998u, NamespaceUri = "http://opcfoundation.org/UA/")]
public partial class WriterGroupMessageModel:
	BaseObjectModel
{
	#region Constructors
	/// <summary>
	/// The constructor.
	/// </summary>
	public WriterGroupMessageModel()
	: this(null)
	{
	}

	/// <summary>
	/// The copy constructor.
	/// </summary>
	public WriterGroupMessageModel(WriterGroupMessageModel template)
	: base(template)
	{
	}
	#endregion
}
