namespace NormeTra.UaServer;

using NormeTra.UaBase;

///<summary>
/// Contains no public definition.
///</summary>
[UaTypeDefinition(NodeId = 2033u, NamespaceUri = "http://opcfoundation.org/UA/")]
public partial class VendorServerInfoModel:
	BaseObjectModel
{
	#region Constructors
	/// <summary>
	/// The constructor.
	/// </summary>
	public VendorServerInfoModel()
	: this(null)
	{
	}

	/// <summary>
	/// The copy constructor.
	/// </summary>
	public VendorServerInfoModel(VendorServerInfoModel template)
	: base(template)
	{
	}
	#endregion
}
