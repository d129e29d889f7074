using System;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// A Object that defines the order of a list of Objects.
    /// </summary>
    [NormeTra.UaBase.UaTypeDefinitionAttribute(NodeId=23518,  NamespaceUri= "http://opcfoundation.org/UA/")]    
    public class OrderedListModel : BaseObjectModel
    {	
    	#region Constructors	
		public OrderedListModel() : this(null)
		{
		}
		
		public OrderedListModel(OrderedListModel template) : base(template)
		{
			// NodeVersion stays null when there is no template or the template has none.
			if (template != null && template.NodeVersion != null)
			{
				this.NodeVersion = template.NodeVersion.Clone() as string;
			}
		}	
		#endregion
			
		#region Properties
		/// <summary>
		/// A version used to detect changes in the ordered lists.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public string NodeVersion
		{
			get;
			set;
		}
		#endregion
    }
}
