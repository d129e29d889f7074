using System;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// A collection of all metadata about the namespace.
    /// </summary>
    [NormeTra.UaBase.UaTypeDefinitionAttribute(NodeId=11616,  NamespaceUri= "http://opcfoundation.org/UA/")]    
    public class NamespaceMetadataModel : BaseObjectModel
    {	
    	#region Constructors	
		/// <summary>
		/// Delegates to the copy constructor with no template, so a default instance gets the same
		/// defaults as a copy of nothing.
		/// </summary>
		public NamespaceMetadataModel() : this(null)
		{
		}
		
		/// <summary>
		/// With a null template only the base class is initialized and every property here keeps
		/// its type default.
		/// </summary>
		public NamespaceMetadataModel(NamespaceMetadataModel template) : base(template)
		{
			if (template != null)
			{
   				// A template without a value leaves the property null rather than copying an empty
   				// value.
   				if (template.DefaultAccessRestrictions.HasValue)
   				{
   					this.DefaultAccessRestrictions = template.DefaultAccessRestrictions;
   				}
   				if (template.DefaultRolePermissions != null)
   				{
   					// Array.Clone is shallow, so the new array is separate but its
   					// RolePermissionType elements are shared with the template.
   					this.DefaultRolePermissions = template.DefaultRolePermissions.Clone() as RolePermissionType[];
   				}
   				if (template.DefaultUserRolePermissions != null)
   				{
   					// Shallow copy, as for DefaultRolePermissions: the array is new, the elements
   					// are shared.
   					this.DefaultUserRolePermissions = template.DefaultUserRolePermissions.Clone() as RolePermissionType[];
   				}
				this.IsNamespaceSubset = template.IsNamespaceSubset;
   				// A null NamespaceFile stays null; otherwise the copy constructor builds a
   				// separate file model from the template's.
   				if (template.NamespaceFile != null)
   				{
   					this.NamespaceFile = new AddressSpaceFileModel(template.NamespaceFile);
   				}
				// DateTime is a value type, so the assignment copies it.
				this.NamespacePublicationDate = template.NamespacePublicationDate;
				// string.Clone returns the same instance, so this shares the string; strings are
				// immutable, so that is harmless.
				this.NamespaceUri = template.NamespaceUri == null ? null : template.NamespaceUri.Clone() as string;
				this.NamespaceVersion = template.NamespaceVersion == null ? null : template.NamespaceVersion.Clone() as string;
				// The arrays are new, so resizing or replacing entries on the copy does not touch
				// the template.
				this.StaticNodeIdTypes = template.StaticNodeIdTypes == null ? null : template.StaticNodeIdTypes.Clone() as IdType[];
				this.StaticNumericNodeIdRange = template.StaticNumericNodeIdRange == null ? null : template.StaticNumericNodeIdRange.Clone() as string[];
				this.StaticStringNodeIdPattern = template.StaticStringNodeIdPattern == null ? null : template.StaticStringNodeIdPattern.Clone() as string;
			}
		}	
		#endregion
			
		#region Properties
		/// <summary>
		/// A flag that indicates whether the access to the Nodes in the Namespace is restricted to authenticated users.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public System.Nullable<uint> DefaultAccessRestrictions
		{
			get;
			set;
		}

		/// <summary>
		/// The default permissions which apply for a Node for each Role if the Node does not specify any permissions.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public RolePermissionType[] DefaultRolePermissions
		{
			get;
			set;
		}

		/// <summary>
		/// The default permissions which apply for a Node for each User if the Node does not specify any permissions.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public RolePermissionType[] DefaultUserRolePermissions
		{
			get;
			set;
		}

		/// <summary>
		/// A flag that indicates whether the server intends to use only a subset of the complete namespace.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public bool IsNamespaceSubset
		{
			get;
			set;
		}

		/// <summary>
		/// The file containing the definitions for the node ids identified by the prefix.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public AddressSpaceFileModel NamespaceFile
		{
			get;
			set;
		}

		/// <summary>
		/// The data when the file containing the definitions for the namespace was published.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public System.DateTime NamespacePublicationDate
		{
			get;
			set;
		}

		/// <summary>
		/// The URI for the NamespaceMetadata.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public string NamespaceUri
		{
			get;
			set;
		}

		/// <summary>
		/// The version of the namespace.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public string NamespaceVersion
		{
			get;
			set;
		}

		/// <summary>
		/// The type of identifier used wit the first 63 ids in the namespace.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public IdType[] StaticNodeIdTypes
		{
			get;
			set;
		}

		/// <summary>
		/// The range of numeric identifiers in the namespace that are fixed (i.e. never change).
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public string[] StaticNumericNodeIdRange
		{
			get;
			set;
		}

		/// <summary>
		/// The pattern applied to static string node ids.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public string StaticStringNodeIdPattern
		{
			get;
			set;
		}
		#endregion
    }
}
