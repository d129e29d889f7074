namespace NormeTra.UaServer
{
	#region KeyCredentialConfigurationFolderModel Class
	#if (!OPCUA_EXCLUDE_KeyCredentialConfigurationFolderModel)
	
	/// <summary>
	/// Stores an instance of the KeyCredentialConfigurationFolderType ObjectType.
	/// </summary>
	[NormeTra.UaBase.UaTypeDefinitionAttribute(
		NodeId = NormeTra.UaServer.Opc.Ua.ObjectTypes.KeyCredentialConfigurationFolderType,
		NamespaceUri = "http://opcfoundation.org/UA/")]
	public class KeyCredentialConfigurationFolderModel : FolderModel, NormeTra.UaServer.IMethodDispatcher
	{
		#region Constructors
		/// <summary>
		/// Initializes the instance.
		/// </summary>
		public KeyCredentialConfigurationFolderModel(): this(null)
		{
		}
		
		/// <summary>
		/// Initializes the instance from a template.
		/// </summary>
		/// <param name="template">The template.</param>
		public KeyCredentialConfigurationFolderModel(KeyCredentialConfigurationFolderModel template): base(template)
		{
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
			IKeyCredentialConfigurationFolderMethods methodHandler = this.KeyCredentialConfigurationFolderMethods;
			
			if (methodHandler == null)
			{
				methodHandler = this as IKeyCredentialConfigurationFolderMethods;
			}

			if (methodHandler == null)
			{
				return NormeTra.UaBase.StatusCodes.BadUserAccessDenied;
			}

			#region CreateCredential
			if (((object)methodHandle.MethodDeclarationId).Equals(new NormeTra.UaBase.ExpandedNodeId(NormeTra.UaServer.Opc.Ua.Methods.KeyCredentialConfigurationFolderType_CreateCredential, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
			{
				NormeTra.UaBase.NodeId _credentialConfigurationNodeId = null;
				
				NormeTra.UaBase.StatusCode result = methodHandler.CreateCredential(
					 context,
					this,
					inputArguments[0].IsNull?null:inputArguments[0].ToString(),
					inputArguments[1].IsNull?null:inputArguments[1].ToString(),
					inputArguments[2].ToStringArray(),
					out _credentialConfigurationNodeId);
				
				if (result.IsGood())
				{
					outputArguments[0] = new NormeTra.UaBase.Variant(_credentialConfigurationNodeId);
				}
				
				return result;
			}
			#endregion

			// unknown method
			return NormeTra.UaBase.StatusCodes.BadMethodInvalid;
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// An interface that provides access to method declarations of the KeyCredentialConfigurationFolderType.
		/// </summary>
		public IKeyCredentialConfigurationFolderMethods KeyCredentialConfigurationFolderMethods
		{
			get;
			set;
		}
		#endregion
	}
	#endif
	#endregion
}
