namespace NormeTra.UaServer;

using NormeTra.UaBase;

///<summary>
/// Contains no public definition.
///</summary>
[UaTypeDefinition(NodeId = 2309u, NamespaceUri = "http://opcfoundation.org/UA/")]
public partial class InitialStateModel:
	StateModel
{
	#region Constructors
	/// <summary>
	/// The constructor.
	/// </summary>
	public InitialStateModel()
	: this(null)
	{
	}

	/// <summary>
	/// The copy constructor.
	/// </summary>
	public InitialStateModel(InitialStateModel template)
	: base(template)
	{
	}
	#endregion
}
