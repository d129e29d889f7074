namespace NormeTra.UaServer;

using System;
using NormeTra.UaBase;

///<summary>
/// Contains no public definition.
///</summary>
[UaTypeDefinition(NodeId = 2052u, NamespaceUri = "http://opcfoundation.org/UA/")]
public partial class AuditEventModel:
	BaseEventModel
{
	#region Constructors
	/// <summary>
	/// The constructor.
	/// </summary>
	public AuditEventModel()
	: this(null)
	{
	}

	/// <summary>
	/// The copy constructor.
	/// </summary>
	public AuditEventModel(AuditEventModel template)
	: base(template)
	{
		// Field handles are shared with the template, not copied, so handles resolved by either
		// object serve both.
		m_FieldHandles = (template != null)?template.m_FieldHandles:null;

		if (template != null)
		{
			this.ActionTimeStamp = template.ActionTimeStamp;
			this.ClientAuditEntryId = template.ClientAuditEntryId != null?template.ClientAuditEntryId.Clone() as string : null;
			this.ClientUserId = template.ClientUserId != null?template.ClientUserId.Clone() as string : null;
			this.ServerId = template.ServerId != null?template.ServerId.Clone() as string : null;
			this.Status = template.Status;
		}
	}
	#endregion
	
	#region Private Fields
	private FieldHandle m_FieldHandles;
	#endregion
	
	/// <summary>
	/// Each member caches a field handle from the event manager; zero means not yet resolved.
	/// </summary>
	private class FieldHandle
	{
		public int ActionTimeStamp;
		public int ClientAuditEntryId;
		public int ClientUserId;
		public int ServerId;
		public int Status;
	}
	
	#region Public Properties
	/// <summary>
	/// The time when the action occurred.
	/// </summary>
	[UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
	public DateTime ActionTimeStamp
	{
		get;
		set;
	}

	/// <summary>
	/// This field is set to a server unique id for each operation.
	/// </summary>
	[UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
	public string ClientAuditEntryId
	{
		get;
		set;
	}

	/// <summary>
	/// The identifier for the user specified by the client when it establishes the session.
	/// </summary>
	[UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
	public string ClientUserId
	{
		get;
		set;
	}

	/// <summary>
	/// The logical identifier for the server which reports the event.
	/// </summary>
	[UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
	public string ServerId
	{
		get;
		set;
	}

	/// <summary>
	/// The status of the operation.
	/// </summary>
	[UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
	public bool Status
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
		// Base fields are filled first so this class adds only the audit fields.
		base.UpdateEvent(e);
		
		if (m_FieldHandles == null) 
		{  
			m_FieldHandles = new FieldHandle();              
		}

		// A handle is resolved once by name and then reused; a manager that returned zero would
		// cause a lookup on every update.
		if (m_FieldHandles.ActionTimeStamp == 0)
		{
			m_FieldHandles.ActionTimeStamp = e.Manager.CreateFieldHandle("ActionTimeStamp");
		}

		// A field is set only when some subscriber asked for it, which avoids work for unused
		// fields.
		if (e.Manager.IsSubscribed(m_FieldHandles.ActionTimeStamp)) 
		{
			e.Set(m_FieldHandles.ActionTimeStamp, this.ActionTimeStamp);
		}

		if (m_FieldHandles.ClientAuditEntryId == 0)
		{
			m_FieldHandles.ClientAuditEntryId = e.Manager.CreateFieldHandle("ClientAuditEntryId");
		}

		if (e.Manager.IsSubscribed(m_FieldHandles.ClientAuditEntryId)) 
		{
			e.Set(m_FieldHandles.ClientAuditEntryId, this.ClientAuditEntryId);
		}

		if (m_FieldHandles.ClientUserId == 0)
		{
			m_FieldHandles.ClientUserId = e.Manager.CreateFieldHandle("ClientUserId");
		}

		if (e.Manager.IsSubscribed(m_FieldHandles.ClientUserId)) 
		{
			e.Set(m_FieldHandles.ClientUserId, this.ClientUserId);
		}

		if (m_FieldHandles.ServerId == 0)
		{
			m_FieldHandles.ServerId = e.Manager.CreateFieldHandle("ServerId");
		}

		if (e.Manager.IsSubscribed(m_FieldHandles.ServerId)) 
		{
			e.Set(m_FieldHandles.ServerId, this.ServerId);
		}

		if (m_FieldHandles.Status == 0)
		{
			m_FieldHandles.Status = e.Manager.CreateFieldHandle("Status");
		}

		if (e.Manager.IsSubscribed(m_FieldHandles.Status)) 
		{
			e.Set(m_FieldHandles.Status, this.Status);
		}
	}
	#endregion
}
