using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Network Address based on an URL type.
    /// </summary>
    [NormeTra.UaBase.UaTypeDefinitionAttribute(NodeId=21147,  NamespaceUri= "http://opcfoundation.org/UA/")]    
    public class NetworkAddressUrlModel : NetworkAddressModel
    {	
    	#region Constructors	
		public NetworkAddressUrlModel() : this(null)
		{
		}
		
		/// <summary>
		/// The base constructor copies NetworkInterface first, then Url is copied here.
		/// </summary>
		public NetworkAddressUrlModel(NetworkAddressUrlModel template) : base(template)
		{
			if (template != null)
			{
				// Strings are immutable, so the shared reference returned by Clone is enough.
				this.Url = template.Url == null ? null : template.Url.Clone() as string;
			}
		}	
		#endregion
			
		#region Properties
		/// <summary>
		/// A URL which identifies both the network interface and the physical address of the network peer.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(NamespaceUri= "http://opcfoundation.org/UA/")]
		public string Url
		{
			get;
			set;
		}
		#endregion
    }
}
