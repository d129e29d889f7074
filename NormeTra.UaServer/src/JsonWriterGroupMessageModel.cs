namespace NormeTra.UaServer;

using NormeTra.UaBase;

///<summary>
/// Contains no public definition.
///</summary>
[UaTypeDefinition(NodeId = 21126u, NamespaceUri = "http://opcfoundation.org/UA/")]
public partial class JsonWriterGroupMessageModel:
	WriterGroupMessageModel
{
	#region Constructors
	/// <summary>
	/// The constructor.
	/// </summary>
	public JsonWriterGroupMessageModel()
	: this(null)
	{
	}

	/// <summary>
	/// The copy constructor.
	/// </summary>
	public JsonWriterGroupMessageModel(JsonWriterGroupMessageModel template)
	: base(template)
	{
		// A null template leaves NetworkMessageContentMask at zero, so no content bits are set.
		if (template != null)
		{
			this.NetworkMessageContentMask = template.NetworkMessageContentMask;
		}
	}
	#endregion
		
	#region Public Properties
	/// <summary>
	/// Contains no public definition.
	/// </summary>
	[UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
	public uint NetworkMessageContentMask
	{
		get;
		set;
	}
	#endregion
}
