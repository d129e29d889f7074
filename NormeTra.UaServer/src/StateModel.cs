namespace NormeTra.UaServer;

using NormeTra.UaBase;

///<summary>
/// Contains no public definition.
///</summary>
[UaTypeDefinition(NodeId = 2307u, NamespaceUri = "http://opcfoundation.org/UA/")]
public partial class StateModel:
	BaseObjectModel
{
	#region Constructors
	/// <summary>
	/// The constructor.
	/// </summary>
	public StateModel()
	: this(null)
	{
	}

	/// <summary>
	/// The copy constructor.
	/// </summary>
	public StateModel(StateModel template)
	: base(template)
	{
		// A null template leaves StateNumber at zero.
		if (template != null)
		{
			this.StateNumber = template.StateNumber;
		}
	}
	#endregion
		
	#region Public Properties
	/// <summary>
	/// Contains no public definition.
	/// </summary>
	[UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
	public uint StateNumber
	{
		get;
		set;
	}
	#endregion
}
