namespace NormeTra.UaServer
{
	#region SecurityGroupFolderModel Class
	#if (!OPCUA_EXCLUDE_SecurityGroupFolderModel)
	
	/// <summary>
	/// Stores an instance of the SecurityGroupFolderType ObjectType.
	/// </summary>
	[NormeTra.UaBase.UaTypeDefinitionAttribute(
		NodeId = NormeTra.UaServer.Opc.Ua.ObjectTypes.SecurityGroupFolderType,
		NamespaceUri = "http://opcfoundation.org/UA/")]
	public class SecurityGroupFolderModel : FolderModel, NormeTra.UaServer.IMethodDispatcher
	{
		#region Constructors
		/// <summary>
		/// Initializes the instance.
		/// </summary>
		public SecurityGroupFolderModel(): this(null)
		{
		}
		
		/// <summary>
		/// Initializes the instance from a template.
		/// </summary>
		/// <param name="template">The template.</param>
		public SecurityGroupFolderModel(SecurityGroupFolderModel template): base(template)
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
			ISecurityGroupFolderMethods methodHandler = this.SecurityGroupFolderMethods;
			
			if (methodHandler == null)
			{
				methodHandler = this as ISecurityGroupFolderMethods;
			}

			if (methodHandler == null)
			{
				return NormeTra.UaBase.StatusCodes.BadUserAccessDenied;
			}

			#region AddSecurityGroup
			if (((object)methodHandle.MethodDeclarationId).Equals(new NormeTra.UaBase.ExpandedNodeId(NormeTra.UaServer.Opc.Ua.Methods.SecurityGroupFolderType_AddSecurityGroup, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
			{
				System.String _id = null;
				NormeTra.UaBase.NodeId _nodeId = null;
				
				NormeTra.UaBase.StatusCode result = methodHandler.AddSecurityGroup(
					 context,
					this,
					inputArguments[0].IsNull?null:inputArguments[0].ToString(),
					inputArguments[1].ToDouble(),
					inputArguments[2].IsNull?null:inputArguments[2].ToString(),
					inputArguments[3].ToUInt32(),
					inputArguments[4].ToUInt32(),
					out _id,
					out _nodeId);
				
				if (result.IsGood())
				{
					outputArguments[0] = new NormeTra.UaBase.Variant(_id);
					outputArguments[1] = new NormeTra.UaBase.Variant(_nodeId);
				}
				
				return result;
			}
			#endregion
			
			#region RemoveSecurityGroup
			if (((object)methodHandle.MethodDeclarationId).Equals(new NormeTra.UaBase.ExpandedNodeId(NormeTra.UaServer.Opc.Ua.Methods.SecurityGroupFolderType_RemoveSecurityGroup, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
			{
				
				NormeTra.UaBase.StatusCode result = methodHandler.RemoveSecurityGroup(
					 context,
					this,
					inputArguments[0].ToNodeId());
				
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
		/// An interface that provides access to method declarations of the SecurityGroupFolderType.
		/// </summary>
		public ISecurityGroupFolderMethods SecurityGroupFolderMethods
		{
			get;
			set;
		}
		#endregion
	}
	#endif
	#endregion
}
