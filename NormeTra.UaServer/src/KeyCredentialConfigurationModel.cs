namespace NormeTra.UaServer
{
	#region KeyCredentialConfigurationModel Class
	#if (!OPCUA_EXCLUDE_KeyCredentialConfigurationModel)
	
	/// <summary>
	/// Stores an instance of the KeyCredentialConfigurationType ObjectType.
	/// </summary>
	[NormeTra.UaBase.UaTypeDefinitionAttribute(
		NodeId = NormeTra.UaServer.Opc.Ua.ObjectTypes.KeyCredentialConfigurationType,
		NamespaceUri = "http://opcfoundation.org/UA/")]
	public class KeyCredentialConfigurationModel : BaseObjectModel, NormeTra.UaServer.IMethodDispatcher
	{
		#region Constructors
		/// <summary>
		/// Initializes the instance.
		/// </summary>
		public KeyCredentialConfigurationModel(): this(null)
		{
		}
		
		/// <summary>
		/// Initializes the instance from a template.
		/// </summary>
		/// <param name="template">The template.</param>
		public KeyCredentialConfigurationModel(KeyCredentialConfigurationModel template): base(template)
		{
			// unpack template.
			if (template != null)
			{
				if (template.EndpointUrls != null)
				{
					EndpointUrls = template.EndpointUrls.Clone() as System.String[];
				}
				
				ProfileUri = (template.ProfileUri == null)?null:template.ProfileUri.Clone() as System.String;
				ResourceUri = (template.ResourceUri == null)?null:template.ResourceUri.Clone() as System.String;
				if (template.ServiceStatus != null)
				{
					ServiceStatus = template.ServiceStatus;
				}
			}
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// A description for the EndpointUrls Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public string[] EndpointUrls
		{
			get;
			set;
		}
		
		/// <summary>
		/// A description for the ProfileUri Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public string ProfileUri
		{
			get;
			set;
		}
		
		/// <summary>
		/// A description for the ResourceUri Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public string ResourceUri
		{
			get;
			set;
		}

		/// <summary>
		/// A description for the ServiceStatus Property.
		/// </summary>
		[NormeTra.UaBase.UaInstanceDeclarationAttribute(
			NamespaceUri = "http://opcfoundation.org/UA/")]
		public NormeTra.UaBase.StatusCode? ServiceStatus
		{
			get;
			set;
		}
		#endregion
		
		#region IMethodDispatcher Members
		/// <summary>
		/// The method dispatcher for the instances.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="objectId">The object id.</param>
		/// <param name="methodId">The method id.</param>
		/// <returns>The method dispatcher.</returns>
		public virtual CallMethodEventHandler GetMethodDispatcher(
			RequestContext context,
			NormeTra.UaBase.NodeId objectId,
			NormeTra.UaBase.NodeId methodId)
		{
			return DispatchMethod;
		}
		
		/// <summary>
		/// The method dispatcher for the instances in the lowest level of the type hierarchy.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="methodHandle">The method handle.</param>
		/// <param name="inputArguments">The input arguments.</param>
		/// <param name="inputArgumentResults">The input argument results.</param>
		/// <param name="outputArguments">The output arguments.</param>
		/// <returns>A status code indicating the result of the method call.</returns>
		public virtual NormeTra.UaBase.StatusCode DispatchMethod(
			RequestContext context,
			NormeTra.UaServer.MethodHandle methodHandle,
			System.Collections.Generic.IList<NormeTra.UaBase.Variant> inputArguments,
			System.Collections.Generic.List<NormeTra.UaBase.StatusCode> inputArgumentResults,
			System.Collections.Generic.List<NormeTra.UaBase.Variant> outputArguments)
		{
			IKeyCredentialConfigurationMethods methodHandler = this.KeyCredentialConfigurationMethods;
			
			if (methodHandler == null)
			{
				methodHandler = this as IKeyCredentialConfigurationMethods;
			}

			if (methodHandler == null)
			{
				return NormeTra.UaBase.StatusCodes.BadUserAccessDenied;
			}

			#region DeleteCredential
			if (((object)methodHandle.MethodDeclarationId).Equals(new NormeTra.UaBase.ExpandedNodeId(NormeTra.UaServer.Opc.Ua.Methods.KeyCredentialConfigurationType_DeleteCredential, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
			{
				
				NormeTra.UaBase.StatusCode result = methodHandler.DeleteCredential(
					 context,
					this);
				
				result.IsGood();
				return result;
			}
			#endregion
			
			#region UpdateCredential
			if (((object)methodHandle.MethodDeclarationId).Equals(new NormeTra.UaBase.ExpandedNodeId(NormeTra.UaServer.Opc.Ua.Methods.KeyCredentialConfigurationType_UpdateCredential, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
			{
				
				NormeTra.UaBase.StatusCode result = methodHandler.UpdateCredential(
					 context,
					this,
					inputArguments[0].IsNull?null:inputArguments[0].ToString(),
					inputArguments[1].ToByteString(),
					inputArguments[2].IsNull?null:inputArguments[2].ToString(),
					inputArguments[3].IsNull?null:inputArguments[3].ToString());
				
				result.IsGood();
				return result;
			}
			#endregion

			// unknown method
			return NormeTra.UaBase.StatusCodes.BadMethodInvalid;
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// An interface that provides access to method declarations of the KeyCredentialConfigurationType.
		/// </summary>
		public IKeyCredentialConfigurationMethods KeyCredentialConfigurationMethods
		{
			get;
			set;
		}
		#endregion
	}
	#endif
	#endregion
}
