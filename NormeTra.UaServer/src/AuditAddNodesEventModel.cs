namespace NormeTra.UaServer;

using NormeTra.UaBase;

///<summary>
/// Contains no public definition.
///</summary>
[UaTypeDefinition(NodeId = 2091u, NamespaceUri = "http://opcfoundation.org/UA/")]
public partial class AuditAddNodesEventModel:
	AuditNodeManagementEventModel
{
	#region Constructors
	/// <summary>
	/// The constructor.
	/// </summary>
	public AuditAddNodesEventModel()
	: this(null)
	{
	}

	/// <summary>
	/// The copy constructor.
	/// </summary>
	public AuditAddNodesEventModel(AuditAddNodesEventModel template)
	: base(template)
	{
		// Handles are shared with the template, so the first resolved NodesToAdd handle serves
		// both objects.
		m_FieldHandles = (template != null)?template.m_FieldHandles:null;

		if (template != null)
		{
			// A shallow clone: the copy has its own array but shares the AddNodesItem elements.
			this.NodesToAdd = template.NodesToAdd != null?template.NodesToAdd.Clone() as AddNodesItem[] : null;
		}
	}
	#endregion
	
	#region Private Fields
	private FieldHandle m_FieldHandles;
	#endregion
	
	private class FieldHandle
	{
		public int NodesToAdd;
	}
	
	#region Public Properties
	/// <summary>
	/// The requested AddNodes call.
	/// </summary>
	[UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
	public AddNodesItem[] NodesToAdd
	{
		get;
		set;
	}
	#endregion
	
	#region Overridden Methods
	/// <summary>
	/// Update the fields that represent the Event.
	/// </summary>
	/// <param name="e">The event to update.</param>
	public override void UpdateEvent(GenericEvent e)
	{
		base.UpdateEvent(e);
		
		if (m_FieldHandles == null) 
		{  
			m_FieldHandles = new FieldHandle();              
		}

		// The handle is resolved only when a manager exists; the subscription check below still
		// dereferences e.Manager unconditionally.
		if (m_FieldHandles.NodesToAdd == 0 && e.Manager != null)
		{
			m_FieldHandles.NodesToAdd = e.Manager.CreateFieldHandle("NodesToAdd");
		}

		if (e.Manager.IsSubscribed(m_FieldHandles.NodesToAdd)) 
		{
			// The array is wrapped in a Variant before being set; a null array yields a Variant
			// holding null.
			e.Set(m_FieldHandles.NodesToAdd, new Variant(this.NodesToAdd));
		}
	}
	#endregion
}
