namespace NormeTra.UaServer;

using NormeTra.UaBase;

///<summary>
/// Contains no public definition.
///</summary>
[UaTypeDefinition(NodeId = 2090u, NamespaceUri = "http://opcfoundation.org/UA/")]
public partial class AuditNodeManagementEventModel:
	AuditEventModel
{
	#region Constructors
	/// <summary>
	/// The constructor.
	/// </summary>
	public AuditNodeManagementEventModel()
	: this(null)
	{
	}

	/// <summary>
	/// The copy constructor.
	/// </summary>
	public AuditNodeManagementEventModel(AuditNodeManagementEventModel template)
	: base(template)
	{
		// This class keeps its own handle cache separate from the base class's private one, shared
		// with the template in the same way.
		m_FieldHandles = (template != null)?template.m_FieldHandles:null;
	}
	#endregion
	
	#region Private Fields
	private FieldHandle m_FieldHandles;
	#endregion
	
	/// <summary>
	/// Empty because this type adds no event fields; the cache is kept for symmetry with the types
	/// derived from it.
	/// </summary>
	private class FieldHandle
	{
	}
	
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
	}
	#endregion
}
