namespace NormeTra.UaServer;

using NormeTra.UaBase;

///<summary>
/// Contains no public definition.
///</summary>
[UaTypeDefinition(NodeId = 2310u, NamespaceUri = "http://opcfoundation.org/UA/")]
public partial class TransitionModel:
	BaseObjectModel
{
	#region Constructors
	/// <summary>
	/// The constructor.
	/// </summary>
	public TransitionModel()
	: this(null)
	{
	}

	/// <summary>
	/// The copy constructor.
	/// </summary>
	public TransitionModel(TransitionModel template)
	: base(template)
	{
		// A null template leaves TransitionNumber at zero.
		if (template != null)
		{
			this.TransitionNumber = template.TransitionNumber;
		}
	}
	#endregion
		
	#region Public Properties
	/// <summary>
	/// Contains no public definition.
	/// </summary>
	[UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
	public uint TransitionNumber
	{
		get;
		set;
	}
	#endregion
}
