namespace NormeTra.UaServer;

using NormeTra.UaBase;

///<summary>
/// Contains no public definition.
///</summary>
[UaTypeDefinition(NodeId = 15109u, NamespaceUri = "http://opcfoundation.org/UA/")]
public partial class ChoiceStateModel:
	StateModel
{
	#region Constructors
	/// <summary>
	/// The constructor.
	/// </summary>
	public ChoiceStateModel()
	: this(null)
	{
	}

	/// <summary>
	/// The copy constructor.
	/// </summary>
	public ChoiceStateModel(ChoiceStateModel template)
	: base(template)
	{
	}
	#endregion
}
