namespace NormeTra.UaServer;

using NormeTra.UaBase;

///<summary>
/// Contains no public definition.
///</summary>
[UaTypeDefinition(NodeId = 2093u, NamespaceUri = "http://opcfoundation.org/UA/")]
public partial class AuditDeleteNodesEventModel:
	AuditNodeManagementEventModel
{
	#region Constructors
	/// <summary>
	/// The constructor.
	/// </summary>
	public AuditDeleteNodesEventModel()
	: this(null)
	{
	}

	/// <summary>
	/// The copy constructor.
	/// </summary>
	public AuditDeleteNodesEventModel(AuditDeleteNodesEventModel template)
	: base(template)
	{
		// Handles are shared with the template, so the first resolved NodesToDelete handle serves
		// both objects.
		m_FieldHandles = (template != null)?template.m_FieldHandles:null;

		if (template != null)
		{
			// A shallow clone: the copy has its own array but shares the DeleteNodesItem elements.
			this.NodesToDelete = template.NodesToDelete != null?template.NodesToDelete.Clone() as DeleteNodesItem[] : null;
		}
	}
	#endregion
	
	#region Private Fields
	private FieldHandle m_FieldHandles;
	#endregion
	
	private class FieldHandle
	{
		public int NodesToDelete;
	}
	
	#region Public Properties
	/// <summary>
	/// The requested DeleteNodes call.
	/// </summary>
	[UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
	public DeleteNodesItem[] NodesToDelete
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
		if (m_FieldHandles.NodesToDelete == 0 && e.Manager != null)
		{
			m_FieldHandles.NodesToDelete = e.Manager.CreateFieldHandle("NodesToDelete");
		}

		if (e.Manager.IsSubscribed(m_FieldHandles.NodesToDelete)) 
		{
			// The array is wrapped in a Variant; a null array is passed on as a Variant holding
			// null.
			e.Set(m_FieldHandles.NodesToDelete, new Variant(this.NodesToDelete));
		}
	}
	#endregion
}
