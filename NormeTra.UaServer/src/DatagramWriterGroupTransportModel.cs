namespace NormeTra.UaServer;

using NormeTra.UaBase;

///<summary>
/// Contains no public definition.
///</summary>
[UaTypeDefinition(NodeId = 21133u, NamespaceUri = "http://opcfoundation.org/UA/")]
public partial class DatagramWriterGroupTransportModel:
	WriterGroupTransportModel
{
	#region Constructors
	/// <summary>
	/// The constructor.
	/// </summary>
	public DatagramWriterGroupTransportModel()
	: this(null)
	{
	}

	/// <summary>
	/// The copy constructor.
	/// </summary>
	public DatagramWriterGroupTransportModel(DatagramWriterGroupTransportModel template)
	: base(template)
	{
		if (template != null)
		{
			// The nullable repeat settings are copied only when the template has them, so an unset
			// value stays null on the copy as well.
			if (template.MessageRepeatCount != null)
			{
				this.MessageRepeatCount = template.MessageRepeatCount;
			}
			if (template.MessageRepeatDelay != null)
			{
				this.MessageRepeatDelay = template.MessageRepeatDelay;
			}
		}
	}
	#endregion
		
	#region Public Properties
	/// <summary>
	/// Contains no public definition.
	/// </summary>
	[UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
	public byte? MessageRepeatCount
	{
		get;
		set;
	}

	/// <summary>
	/// Contains no public definition.
	/// </summary>
	[UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
	public double? MessageRepeatDelay
	{
		get;
		set;
	}
	#endregion
}
