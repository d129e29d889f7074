namespace NormeTra.UaServer;

using NormeTra.UaBase;

///<summary>
/// Contains no public definition.
///</summary>
[UaTypeDefinition(NodeId = 21105u, NamespaceUri = "http://opcfoundation.org/UA/")]
public partial class UadpWriterGroupMessageModel:
	WriterGroupMessageModel
{
	#region Constructors
	/// <summary>
	/// The constructor.
	/// </summary>
	public UadpWriterGroupMessageModel()
	: this(null)
	{
	}

	/// <summary>
	/// The copy constructor.
	/// </summary>
	public UadpWriterGroupMessageModel(UadpWriterGroupMessageModel template)
	: base(template)
	{
		if (template != null)
		{
			this.DataSetOrdering = template.DataSetOrdering;
			this.GroupVersion = template.GroupVersion;
			this.NetworkMessageContentMask = template.NetworkMessageContentMask;
			// The offset array is cloned so later edits to either object's array do not affect the
			// other.
			this.PublishingOffset = template.PublishingOffset != null?template.PublishingOffset.Clone() as double[] : null;
			// A null SamplingOffset in the template is not copied, which leaves this property at
			// whatever it already holds.
			if (template.SamplingOffset != null)
			{
				this.SamplingOffset = template.SamplingOffset;
			}
		}
	}
	#endregion
		
	#region Public Properties
	/// <summary>
	/// Contains no public definition.
	/// </summary>
	[UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
	public DataSetOrderingType DataSetOrdering
	{
		get;
		set;
	}

	/// <summary>
	/// The version of the group's configuration.
	/// </summary>
	[UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
	public uint GroupVersion
	{
		get;
		set;
	}

	/// <summary>
	/// Contains no public definition.
	/// </summary>
	[UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
	public uint NetworkMessageContentMask
	{
		get;
		set;
	}

	/// <summary>
	/// Contains no public definition.
	/// </summary>
	[UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
	public double[] PublishingOffset
	{
		get;
		set;
	}

	/// <summary>
	/// Contains no public definition.
	/// </summary>
	[UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
	public double? SamplingOffset
	{
		get;
		set;
	}
	#endregion
}
