using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// A collection of mappings between locally unique namespace index and UA namespace uri.
    /// </summary>
    [NormeTra.UaBase.UaTypeDefinitionAttribute(NodeId=11645,  NamespaceUri= "http://opcfoundation.org/UA/")]    
    public class NamespacesModel : BaseObjectModel
    {	
    	#region Constructors	
		public NamespacesModel() : this(null)
		{
		}
		
		/// <summary>
		/// Only the base state is copied; this type adds no members of its own.
		/// </summary>
		public NamespacesModel(NamespacesModel template) : base(template)
		{
		}	
		#endregion
    }
}
