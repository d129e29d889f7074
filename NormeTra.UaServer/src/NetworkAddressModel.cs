using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Network Address type for UA.
    /// </summary>
    [NormeTra.UaBase.UaTypeDefinitionAttribute(NodeId=21145,  NamespaceUri= "http://opcfoundation.org/UA/")]    
    public class NetworkAddressModel : BaseObjectModel
    {	
    	#region Constructors	
		public NetworkAddressModel() : this(null)
		{
		}
		
		/// <summary>
		/// NetworkInterface is never left null: a fresh empty list is created without a template,
		/// and a copy is made from the template's list otherwise.
		/// </summary>
		public NetworkAddressModel(NetworkAddressModel template) : base(template)
		{
			if (template == null)
			{
				this.NetworkInterface = new SelectionListModel<string>();
			}
			else
			{
				// The copy constructor of SelectionListModel receives the template's list even if
				// it is null.
				this.NetworkInterface = new SelectionListModel<string>(template.NetworkInterface);
			}
		}	
		#endregion
			
		#region Properties
		/// <summary>
		/// An identifier for the network interface used by the PubSub Connection.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public SelectionListModel<string> NetworkInterface
		{
			get;
			set;
		}
		#endregion
    }
}
