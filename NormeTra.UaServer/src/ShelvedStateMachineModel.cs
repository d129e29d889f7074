namespace NormeTra.UaServer;

using System;
using System.Collections.Generic;
using NormeTra.UaBase;

///<summary>
/// Contains no public definition.
///</summary>
[UaTypeDefinition(NodeId = 2929u, NamespaceUri = "http://opcfoundation.org/UA/")]
public partial class ShelvedStateMachineModel:
	FiniteStateMachineModel,
	IMethodDispatcher
{
	#region Constructors
	/// <summary>
	/// The constructor.
	/// </summary>
	public ShelvedStateMachineModel()
	: this(null)
	{
	}

	/// <summary>
	/// The copy constructor.
	/// </summary>
	public ShelvedStateMachineModel(ShelvedStateMachineModel template)
	: base(template)
	{
		// A null template leaves UnshelveTime at its default of zero.
		if (template != null)
		{
			this.UnshelveTime = template.UnshelveTime;
		}
	}
	#endregion
		
	#region Public Properties
	/// <summary>
	/// Contains no public definition.
	/// </summary>
	[UaInstanceDeclaration(NamespaceUri = "http://opcfoundation.org/UA/")]
	public double UnshelveTime
	{
		get;
		set;
	}
	#endregion
		
	#region IMethodDispatcher Members

	/// <summary>
	/// Returns the method dispatcher with the specified method identifier.
	/// </summary>
	/// <param name="context">The context.</param>
	/// <param name="objectId">The object identifier.</param>
	/// <param name="methodId">The method identifier.</param>
	/// <returns>The dispatcher.</returns>
	public virtual CallMethodEventHandler GetMethodDispatcher(RequestContext context, NodeId objectId, NodeId methodId)
	{
		return this.DispatchMethod;
	}
	
	/// <summary>
	/// Dispatches calls to the object.
	/// </summary>
	/// <param name="context">The context for the request.</param>
	/// <param name="methodHandle">The method being invoked.</param>
	/// <param name="inputArguments">The input arguments.</param>
	/// <param name="inputArgumentResults">Status codes for each input arguments.</param>
	/// <param name="outputArguments">The output arguments</param>
	/// <returns>Any error.</returns>
	public virtual StatusCode DispatchMethod(
		RequestContext context,
		MethodHandle methodHandle,
		IList<Variant> inputArguments,
		List<StatusCode> inputArgumentResults,
		List<Variant> outputArguments)
	{
		// An explicitly assigned handler takes precedence; a subclass that implements
		// IShelvedStateMachineMethods itself is used only when none is set.
		IShelvedStateMachineMethods methods = this.ShelvedStateMachineMethods;
		
		if (methods == null)
		{
			methods = this as IShelvedStateMachineMethods;
		}
		
		// With neither a handler nor the interface on this object, every call is refused as access
		// denied, before the method id is even checked.
		if (methods == null)
		{
			return StatusCodes.BadUserAccessDenied;
		}

		#region OneShotShelve

		// The declaration id is resolved against the request's namespace table on each call, so
		// the comparison holds whatever index the standard namespace has in this session.
		if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId(2948u, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
		{
			StatusCode error = methods.OneShotShelve(
				context,
				this);

			return error;
		}
		#endregion
		
		#region TimedShelve

		if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId(2949u, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
		{
			// Only the first input argument is read and converted to double; a call with no
			// arguments would fail on the index rather than return a status.
			StatusCode error = methods.TimedShelve(
				context,
				this,
				inputArguments[0].ToDouble());

			return error;
		}
		#endregion
		
		#region Unshelve

		if (methodHandle.MethodDeclarationId.Equals(new ExpandedNodeId(2947u, "http://opcfoundation.org/UA/").ToNodeId(context.NamespaceUris)))
		{
			StatusCode error = methods.Unshelve(
				context,
				this);

			return error;
		}
		#endregion

		// Any method id not matched above is reported as an invalid method.
		return StatusCodes.BadMethodInvalid;
	}
	#endregion
	
	#region Public Fields
	/// <summary>
	/// The external method provider.
	/// </summary>
	public IShelvedStateMachineMethods ShelvedStateMachineMethods { get; set; }

	#endregion
}
