namespace NormeTra.UaServer;

using NormeTra.UaBase;

///<summary>
/// Contains no public definition.
///</summary>
[UaTypeDefinition(NodeId = 2095u, NamespaceUri = "http://opcfoundation.org/UA/")]
public partial class AuditAddReferencesEventModel:
	AuditNodeManagementEventModel
{
	#region Constructors
	/// <summary>
	/// The constructor.
	/// </summary>
	public AuditAddReferencesEventModel()
	: this(null)
	{
	}

	/// <summary>
	/// The copy constructor.
	/// </summary>
	public AuditAddReferencesEventModel(AuditAddReferencesEventModel template)
	: base(template)
	{
		// Handles are shared with the template, so the first resolved ReferencesToAdd handle
		// serves both objects.
		m_FieldHandles = (template != null)?template.m_FieldHandles:null;

		if (template != null)
		{
			// A shallow clone: the copy has its own array but shares the AddReferencesItem
			// elements.
			this.ReferencesToAdd = template.ReferencesToAdd != null?template.ReferencesToAdd.Clone() as AddReferencesItem[] : null;
		}
	}
	#endregion
	
	#region Private Fields
	private FieldHandle m_FieldHandles;
	#endregion
	
	private class FieldHandle
	{
		public int ReferencesToAdd;
	}
	
	#region Public Properties
	/// <summary>
	/// The requested AddReferences call.
	/// </summary>
	[UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
	public AddReferencesItem[] ReferencesToAdd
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
		if (m_FieldHandles.ReferencesToAdd == 0 && e.Manager != null)
		{
			m_FieldHandles.ReferencesToAdd = e.Manager.CreateFieldHandle("ReferencesToAdd");
		}

		if (e.Manager.IsSubscribed(m_FieldHandles.ReferencesToAdd)) 
		{
			// The array is wrapped in a Variant; a null array is passed on as a Variant holding
			// null.
			e.Set(m_FieldHandles.ReferencesToAdd, new Variant(this.ReferencesToAdd));
		}
	}
	#endregion
}
